/*
 * Serializable per-user record of several integer counters, a TotalReferals count and an Earned
 * amount.
 */
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContractAttribute]
    public class UserAffiliate
    {
        [DataMemberAttribute]
        public int Id { get; set; }
        [DataMemberAttribute]
        public int UserId { get; set; }
        [DataMemberAttribute]
        public int YearlyCount { get; set; }
        [DataMemberAttribute]
        public int MounthlyCount { get; set; }
        [DataMemberAttribute]
        public int LifetimeCount { get; set; }
        [DataMemberAttribute]
        public int TrialCount { get; set; }
        [DataMemberAttribute]
        public int TotalReferals { get; set; }
        /// <summary>
        /// Earned is a double, which holds binary fractions, so sums of amounts can gather small
        /// rounding errors.
        /// </summary>
        [DataMemberAttribute]
        public double Earned { get; set; }
    }
}
