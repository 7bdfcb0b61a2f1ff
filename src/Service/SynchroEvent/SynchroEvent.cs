namespace VALREVEX.Service.SynchroEvent
{
    /// <summary>
    /// Monitor message event delegate type
    /// </summary>
    /// <param name="Msg">Message</param>
    public delegate void AlertEventHandler(string Msg);
}
