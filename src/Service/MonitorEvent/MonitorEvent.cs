using Lextm.SharpSnmpLib;
using VALREVEX.Service.Enums;

namespace VALREVEX.Service.MonitorEvent
{
    /// <summary>
    /// Monitor message event delegate type
    /// </summary>
    /// <param name="N"></param>
    public delegate void MessageHandler(int N);

    /// <summary>
    /// Read endpoint data event delegate type
    /// </summary>
    /// <param name="Address">Address string</param>
    /// <param name="Data">Data string</param>
    public delegate void ReadEndpointHandler(string Address, string Data);

    /// <summary>
    /// Write endpoint data event delegate type
    /// </summary>
    /// <param name="Address">Address string</param>
    /// <param name="Data">Data string</param>
    public delegate void WriteEndpointHandler(string Address, string Data);
}
