/*
 * License data for one user, marked for both [Serializable] and data-contract serialization.
 * NextRenewalAt, PackageID and ExpirationDate are nullable, so any of them may be absent, while
 * AccountsCountInLite is always a number.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [Serializable]
    [DataContract]
    public class License
    {
        [DataMember]
        public Nullable<DateTime> NextRenewalAt { get; set; }

        [DataMember]
        public Nullable<int> PackageID { get; set; }

        [DataMember]
        public int AccountsCountInLite { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int UserID { get; set; }

        [DataMember]
        public Nullable<DateTime> ExpirationDate { get; set; }

    }

}
