using System;
using System.Windows.Forms;

namespace VALREVEX
{
    /// <summary>
    /// UI methods
    /// </summary>
    public interface IClientForm
    {
        /// <summary>
        /// Turns the client's alarm sound on or off.
        /// </summary>
        void SetAlarmSound(bool On);

        /// <summary>
        /// Shows a user message
        /// </summary>
        void UserMessage(string message);
        /// <summary>
        /// Shows an error message
        /// </summary>
        /// <param name="Error"></param>
        void ShowError(String Error);

        /// <summary>
        /// Gets if Application is Disposed or in the process of being Disposed.
        /// </summary>
        bool Disposed { get; }
    }
}
