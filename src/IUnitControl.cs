using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALREVEX.Service.Data;

namespace VALREVEX
{
    public delegate void NavigateHandler();
    public delegate void ValueChangeHandler();
    
    /// <summary>
    /// The contract between a unit's custom front-panel control and the client. It covers
    /// configure, undo, copy and paste, sleep and wake, print and debug info.
    /// </summary>
    public interface IUnitCustomControl
    {
        /// <summary>
        /// Gets or sets the unit associated with this custom control
        /// </summary>
        IUnit Unit { get; set; }
        /// <summary>
        /// Returns the other unit if RTM unit or null.
        /// </summary>
        IUnit UnitCompanion { get; set; }
        /// <summary>
        /// Gets or sets the H7 System object for accessing units data
        /// </summary>
        IServer H7System { get; set; }
        /// <summary>
        /// Read-only property. Determines if the custom control has data that can be configured to more than one unit of the same type
        /// </summary>
        bool CanConfigureBothSides { get; }        
        /// <summary>
        /// Read-only property. Determines if this unit has data ready to be configured
        /// </summary>
        bool CanConfigure { get; }        
        /// <summary>
        /// Read-only property. Determines if the user can undo a change made before a configure
        /// </summary>
        bool CanUndo { get; }
        /// <summary>
        /// Determines if the current data can be pasted into the unit type specified
        /// </summary>
        /// <param name="UnitType">Id code for the unit type to check</param>
        /// <param name="UnitOption">Unit specific options, like fiber count (BTM-8) or station family(T1 Mux)</param>
        /// <returns>True if can be pasted, false otherwise</returns>
        bool CanPaste(byte UnitType, byte UnitOption);
        /// <summary>
        /// Refresh the Edit Grids
        /// </summary>
        void RefreshGroup();
        /// <summary>
        /// A session activity changed event event notifies us that the current session activity status has changed
        /// </summary>
        /// <param name="Changed">If true, then the the current session state is actice</param>
        void SessionActivityChanged(bool Changed, bool IsActive);
        /// <summary>
        /// Indicates if the current session type is Admin
        /// </summary>
        bool HasAdminSession{ get;}

        #region Configure, Undo, Saving
        /// <summary>
        /// Called before Configure; setting Cancel to true stops the configure.
        /// </summary>
        void ConfigureValidate(ref bool Cancel, ref bool UpdatePhysLocation);
        /// <summary>
        /// Return the modified data to the Client to be written to the Client.
        /// </summary>
		/// <param name="BothSides">Configure all units in this system of the same type</param>
		/// <param name="IndicesArray">Database indices</param>
		/// <param name="ValuesArray">Data to be configured</param>
        void Configure(Boolean BothSides, ref System.Array IndicesArray, ref System.Array ValuesArray);
        /// <summary>
        /// The client calls configure done to indicate if the untiy was updated successfully
        /// </summary>
        /// <param name="Result">Indicates the result of the Configure. Complete success, partial, or failure</param>
        void ConfigureDone(ConfigureResult Result);

        /// <summary>
        /// The client calls undo to undo the changes made to the control front panel. The client then
        /// will reload data to the control.
        /// </summary>
        /// <param name="IndicesArray">Datapoints indices</param>
        /// <param name="ValuesArray">Datapoints values</param>
        void Undo(ref System.Array IndicesArray, ref System.Array ValuesArray);

        /// <summary>
        /// Orderly shutdown of the control
        ///  * This might be a general save of any unit interface information that may be used the next time this
        ///    unit type is displayed. For example, the T1-XC-Pic unit returns current frame ID so the next time
        ///    the unit type is displayed it can also be configured to have the same frame ID. Additional examples
        ///    include reports on the last tributary type or data file information.
        /// </summary>
        void Cancel();
        #endregion

        #region Sleep and Awake
        /// <summary>
        /// The unit may not be visible for a time, but we want to leave the control in a resting state
        /// wheen our navigation does not interfere. This is called before sleep may be called as a wind
        /// down
        /// </summary>
        void Sleep();
		/// <summary>
		/// Give the control a chance to wake up when it is time to update the screen
		/// </summary>
        void Awake(); 
        #endregion

        #region Copy and Paste
        /// <summary>
        /// Copies configurable data to a list ready to use by another unit interface.
        /// </summary>
        /// <param name="Data">Where configurable data is copied into</param>
        void Copy(ref IList<InventoryItem> Data);
        /// <summary>
        /// Paste configurable data from another unit into this unit.
        /// </summary>
        /// <param name="Idbyte">The Idbyte of the unit being pasted into</param>
        /// <param name="Opt">The Options of the unit being pasted into</param>
        /// <param name="Data">Data to be pasted</param>
        void Paste(Int32 Idbyte, Int32 Opt, IList<InventoryItem> Data);
        #endregion

        #region Print
        /// <summary>
        /// Initiates a print request
        /// </summary>
        void Print();
        #endregion

        #region Debug Info
        /// <summary>
        /// Indicates implmented if a unit implements the debug info methods
        /// </summary>
        /// <param name="category">Category index used in GetDebugInfoCategories</param>
        /// <returns>Debug information as a csv string</returns>
        string GetDebugInfo(string category);
        /// <summary>
        /// Must retuen at least 3 categories! Use these suggestions:
        /// 1. "View" (view queries)
        /// 2. "Head" (Applicable configuration headends/groups)
        /// 3. adjacents (Applicable configuration adjacent datapoints)
        /// </summary>
        /// <returns>A list of debug info categories</returns>
        IList<string> GetDebugInfoCategories();
        #endregion

        #region Events
        /// <summary>
        /// Indicates to the client that a control value has changed since last configure
        /// </summary>
        event ValueChangeHandler OnValueChanged;
        /// <summary>
        /// Event passed from the control to the client indicating an error has occured
        /// </summary>
        event PassErrorHandler OnError;
        /// <summary>
        /// The user wishes to navigate to the other unit window
        /// </summary>
        event NavigateHandler OnNavigate;
        #endregion
    }
}
