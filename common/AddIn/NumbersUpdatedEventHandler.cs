using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Handles a change of a stored number list, oldest number first.
    /// </summary>
    /// <param name="numbers">A copy of the new list</param>
    public delegate void NumbersUpdatedEventHandler(List<string> numbers);
}
