using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    [Collection("AddIn")]
    public class LoginTests
    {
        private const string CallHistory = "button CA_exp_CallHistory caption=\"Call History\" visible=true enabled=";

        private readonly AddInFixture fixture;

        public LoginTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void WrongPasswordLeavesTheCallFeaturesDisabledAndTheRightOneEnablesThem()
        {
            StringWriter text = new StringWriter();
            TextWriter log = TextWriter.Synchronized(text);
            TextWriter before = this.fixture.Pbx.Log;
            this.fixture.Pbx.Log = log;
            try
            {
                this.fixture.WriteSettings("wrong");
                this.fixture.Restart();
                Stopwatch watch = Stopwatch.StartNew();
                while (!this.Logged(log, text, "LOGIN NG wrong password") && watch.ElapsedMilliseconds < 5000)
                {
                    Thread.Sleep(50);
                }
                Assert.Contains(CallHistory + "false", this.fixture.Run("toolbar"));
            }
            finally
            {
                this.fixture.Pbx.Log = before;
                this.fixture.WriteSettings("pw201");
                this.fixture.Restart();
            }
            this.fixture.WaitFor("toolbar", CallHistory + "true");
        }

        [Fact]
        public void ServerGoingAwayLogsOut()
        {
            this.fixture.WaitFor("toolbar", CallHistory + "true");
            this.fixture.Pbx.Stop();
            try
            {
                this.fixture.WaitFor("toolbar", CallHistory + "false");
            }
            finally
            {
                this.fixture.Pbx.Start();
                this.fixture.WriteSettings("pw201");
                this.fixture.Restart();
            }
            this.fixture.WaitFor("toolbar", CallHistory + "true");
        }

        private bool Logged(TextWriter log, StringWriter text, string line)
        {
            lock (log)
            {
                return text.ToString().Contains(line);
            }
        }
    }
}
