using System;
using System.Threading;

namespace OutlookHost
{
    /// <summary>
    /// The start: plays Outlook 2007 with the add-in loaded. Usage: OutlookHost.exe [STOREFILE].
    /// Reads commands from stdin (items, contact, mail, distlist, delete, select, toolbar, click, type,
    /// open, windows, ribbon, press, menu, pick, combo, close, forms, button, fill, menus, choose, quit) and prints
    /// what a user would see.
    /// </summary>
    public static class Program
    {
        /// <summary>Runs the message loop on the main thread and the command reader on another.</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            HostSession session = new HostSession(args.Length > 0 ? args[0] : null);
            Thread reader = new Thread(() =>
            {
                Console.WriteLine(session.StartMessage);
                string line;
                while (!session.Exited && (line = Console.ReadLine()) != null)
                {
                    Console.WriteLine(session.Execute(line));
                }
                if (!session.Exited)
                {
                    session.Execute("quit");
                }
            });
            reader.IsBackground = true;
            reader.Start();
            session.Run();
        }
    }
}
