/*
 * Data contract for one account's authentication entry, pairing a Key string with a Data string
 * under an ID.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class AccountAuthData
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Key { get; set; }
        
        [DataMember]
        public string Data { get; set; }
    }
}
