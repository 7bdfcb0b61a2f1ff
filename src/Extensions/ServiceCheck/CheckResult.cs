namespace VALREVEX.Extensions.ServiceCheck
{
    /// <summary>
    /// The result of a performed check, varying from a success to failure.
    /// </summary>
    public enum CheckResult
    {
        /// <summary>
        /// The check is still pending, having just been instantiated or is still extremely
        /// early in the request stage.
        /// </summary>
        Pending = 0,
        /// <summary>
        /// The check was successful with no notes of concern.
        /// </summary>
        Success = 1,
        /// <summary>
        /// The check was successful, but had notes for the unit.
        /// </summary>
        Warning = 2,
        /// <summary>
        /// The check failed, either due to a connectivity or service problem.
        /// </summary>
        Fail = 3
    };
}
