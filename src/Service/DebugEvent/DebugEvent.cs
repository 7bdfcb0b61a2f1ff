using System.Collections.Generic;
using System.Diagnostics;

namespace VALREVEX.Service.DebugEvent
{
    /// <summary>
    /// Debug event delegate type
    /// </summary>
    /// <param name="Category">Category</param>
    /// <param name="Trace">Debug Stack Trace</param>
    /// <param name="Data">Data</param>
    public delegate void DebugEventHandler(string Category, StackTrace Trace, object Data);
}
