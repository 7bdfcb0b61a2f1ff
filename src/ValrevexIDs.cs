namespace VALREVEX
{
    #region BadIDs - For DatapointID, UnitID, and GroupID
    /// <summary>
    /// Indicates a failure to find a record.
    /// </summary>
    public enum ValrevexIDs
    {
        /// <summary>
        /// An enumeration with an unexpected value indicating a bad (or unknown) Unit ID is about to occur 
        /// or has occurred.
        /// </summary>
        BadUnitID = 0,
        /// <summary>
        /// An enumeration with an unexpected value indicating a bad (or unknown) Group ID is about to occur 
        /// or has occurred.
        /// </summary>
        BadGroupID = 0x7FFFFFFF,

        /// <summary>
        /// An enumeration with an unexpected value indicating a bad (or unknown) Datapoint ID is about to occur 
        /// or has occurred.
        /// </summary>
        BadDatapointID = 0x7FFFFFFF
    }

    #endregion
}
