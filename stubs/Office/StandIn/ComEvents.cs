// Stand-in for Outlook 2007 / Office: raises events the way a COM event source does.
using System;
using System.Reflection;

namespace OfficeStandIn
{
    /// <summary>
    /// Calls every handler of an event one by one. An exception thrown by a handler is written to
    /// stderr and the next handler still runs, as with a COM connection point.
    /// </summary>
    internal static class ComEvents
    {
        /// <summary>Raises the event; returns the arguments, so ref arguments (Cancel) can be read back.</summary>
        public static object[] Fire(Delegate handlers, params object[] args)
        {
            if (handlers != null)
            {
                foreach (Delegate handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler.DynamicInvoke(args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Console.Error.WriteLine("Event handler " + handler.Method.DeclaringType + "." + handler.Method.Name + " failed: " + ex.InnerException);
                    }
                }
            }
            return args;
        }
    }
}
