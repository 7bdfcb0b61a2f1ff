using System.Windows.Forms;
using VALREVEX.Service.Data;

namespace VALREVEX
{
    /// <summary>
    /// The contract for a full view such as the network, map or alarms view. The client calls
    /// Activate and Deactivate as the view is shown and hidden.
    /// </summary>
    public interface IViewControl
    {
        /// <summary>
        /// Signals the control to activate itself since it is being displayed
        /// </summary>
        void Activate();
        /// <summary>
        /// The user is navigating else where and this view is no longer visible
        /// </summary>
        void Deactivate();
        /// <summary>
        /// Provides to the control an class that to obtain data where ever it is
        /// </summary>
        IServer H7System { set; }
        #region Print and Save Support
        /// <summary>
        /// Gets a inication if this control can supply printable data
        /// </summary>
        bool CanPrint { get; }
        /// <summary>
        /// Command the control to print
        /// </summary>
        void Print();
        /// <summary>
        /// Gets a value indicating if this control can save a file
        /// </summary>
        bool CanStore { get; }
        /// <summary>
        /// Command the control to save
        /// </summary>
        void Save();
        #endregion
    }
}
