/*
 * One favorite file entry, tied to its parent UserFavorite both by the UserFavoriteID key and by a
 * virtual reference property.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CalsaRex
{
    [DataContract]
    public class Favorite
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int UserFavoriteID { get; set; }

        [DataMember]
        public string File { get; set; }

        [DataMember]
        public virtual UserFavorite UserFavorite { get; set; }
    }
}
