using System;

namespace VALREVEX.Service.CommEvent
{
    /// <summary>
    /// Handles the modem change event so we can determine the state of the connection
    /// </summary>
    public delegate void ModemStateChangedEventHandler(Int32 ConnectionID, Int32 ConnectionState, Int32 error);

    /// <summary>
    /// Handles the event where our service to system has failed for some reason
    /// </summary>
    public delegate void ServiceFailedEventHandler(String error);

    /// <summary>
    /// Used to indicate to the client that the the UI format that is communicated through the serial port has changed 
    /// since the last access.
    /// </summary>
    public delegate void SignatureChangedEventHandler();

    /// <summary>
    /// Called for an out-going text to be sent to port
    /// </summary>
    /// <param name="ch">character, each is called individually</param>
    public delegate void TextToConsoleEventHandler(string ch);
}
