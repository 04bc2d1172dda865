using System;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// Values shared by the cmdlets and the rules management API.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// The id that means "every machine"; Guid.Empty, which the other cmdlets use for the same.
        /// </summary>
        public static readonly Guid AllMachinesId = Guid.Empty;

        public const string TimeoutExpiredMessage = "Timeout expired while waiting for the Anti-Malware agent.";

        public const string AVInformationRetrieved = "Anti-Malware information retrieved.";
    }
}
