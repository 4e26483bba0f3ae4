// Stand-in for the PBX's CTI server: the command-line start of Server.
using System;
using System.Linq;
using System.Threading;

namespace PbxServer
{
    /// <summary>
    /// Starts the stand-in PBX server: PbxServer.exe PORT EXT:NAME:PASSWORD ...
    /// Reads console commands from stdin; after the end of stdin it serves until killed.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point.
        /// </summary>
        /// <param name="args">PORT followed by the extensions as EXT:NAME:PASSWORD</param>
        public static void Main(string[] args)
        {
            Server server = new Server(int.Parse(args[0]), args.Skip(1));
            server.Log = Console.Out;
            server.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = server.Execute(line);
                if (output.Length > 0)
                {
                    Console.Out.WriteLine(output);
                    Console.Out.Flush();
                }

                if (!server.IsRunning)
                {
                    return;
                }
            }

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
