using System;
using System.Windows.Forms;

namespace VALREVEX
{
    #region ViewAtStart - The type of view to show immediatly after connecting to a system

    /// <summary>
    /// Type of view to show immediatly after connecting a system.
    /// </summary>
    public enum ViewAtStartType : int
    {
        /// <summary>
        /// Default view
        /// </summary>
        NetworkView = 0,
        /// <summary>
        /// Map of the system
        /// </summary>
        MapView = 1,
        /// <summary>
        /// Alarm enumeration
        /// </summary>
        AlarmsView = 2
    }

    #endregion

    #region ErrorHandlers

    /// <summary>
    /// Error handler for an exception
    /// </summary>
    /// <param name="ex">Exception to be shown</param>
    public delegate void ErrorHandler(Exception ex);
    /// <summary>
    /// Error handler for an exception with a comment
    /// </summary>
    /// <param name="ex">Exception to be shown</param>
    /// <param name="comment">Additional comment text for this exception</param>
    public delegate void ErrorWithCommentHandler(Exception ex, string comment);

    /// <summary>
    /// Error handler used to pass an error on to the client
    /// </summary>
    /// <param name="ex">Exception to be shown</param>
    /// <param name="Comment">Additional comment text for this exception</param>
    public delegate void PassErrorHandler(Exception ex, string Comment);
    /// <summary>
    /// Error handler for an error message
    /// </summary>
    /// <param name="ErrorMessage">Error message to be shown</param>
    public delegate void ErrorMsgHandler(string ErrorMessage);

    #endregion
}
