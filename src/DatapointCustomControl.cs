using System;

namespace VALREVEX
{
    /// <summary>
    /// Handles a change of the help description shown for a control
    /// </summary>
    /// <param name="HelpDesc">New help description</param>
    public delegate void HelpChangeHandler(string HelpDesc);

    /// <summary>
    /// Base interface for custom controls
    /// </summary>
    public interface valrevexCustomControl
    {
        /// <summary>
        /// Raised when the help description of the control changes
        /// </summary>
        event HelpChangeHandler OnHelpDescriptionChange;
        /// <summary>
        /// Raised when the control has an error to pass on
        /// </summary>
        event PassErrorHandler OnError;
        /// <summary>
        /// Gets the type of this control
        /// </summary>
        DatapointCustomControlTypes ControlType { get; }
        /// <summary>
        /// Initializes the control with its unit and data
        /// </summary>
        void Init(object Unit, System.Array Data);
        /// <summary>
        /// Resets the control
        /// </summary>
        void Reset();
        /// <summary>
        /// Resets the data of the control
        /// </summary>
        void ResetData();
    }

    /// <summary>
    /// Custom control that edits one or more datapoints
    /// </summary>
    public interface DatapointCustomControl : valrevexCustomControl
    {
        /// <summary>
        /// Editable datapoint control; Configure, ConfigureDone and Undo follow the same order as
        /// in IUnitCustomControl.
        /// </summary>
        int GroupIndex { get; }
        System.Array DatapointAndArrayIndices { get; }
        DatapointAccess Access { get; }
        byte ValueTag(object Val);
        bool IsEdited { get; }
        /// <summary>
        /// The number of values this control will write, used so the caller can size the arrays
        /// before Configure.
        /// </summary>
        short ConfigureCount(bool BothSides);
        short UndoCount { get; }
        void RefreshFromArray(System.Array Va);
        void Cancel();
        void Configure(bool BothSides, ref System.Array Values, ref System.Array ArrayIndices);
        void ConfigureDone(ConfigureResult Result);
        void Undo(ref System.Array Values, ref System.Array ArrayIndices);
        void SetValue(short DatapointIndex, short ArrayIndex, object value);
        void GetValueArray(ref System.Array Values);
        void GetIndicesArray(ref System.Array ArrayIndices);
        event ValueChangeHandler OnValueChanged;
    }
}
