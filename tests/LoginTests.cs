/*
 * Checks that the call features follow the login state, with the Call History button's enabled
 * flag as the sign of being logged in. Each test restores the right password and restarts in a
 * finally block, then waits for the button to be enabled, so the shared fixture is left logged in.
 */
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    [Collection("AddIn")]
    public class LoginTests
    {
        /// <summary>
        /// A toolbar line prefix that tests complete with true or false.
        /// </summary>
        private const string CallHistory = "button CA_exp_CallHistory caption=\"Call History\" visible=true enabled=";

        private readonly AddInFixture fixture;

        public LoginTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void WrongPasswordLeavesTheCallFeaturesDisabledAndTheRightOneEnablesThem()
        {
            try
            {
                // Writing the wrong password and restarting inside the action lets the log be
                // watched from before the login attempt until the refusal.
                this.fixture.ServerLog(() =>
                {
                    this.fixture.WriteSettings("wrong");
                    this.fixture.Restart();
                }, "LOGIN NG wrong password");
                Assert.Contains(CallHistory + "false", this.fixture.Run("toolbar"));
            }
            finally
            {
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
    }
}
