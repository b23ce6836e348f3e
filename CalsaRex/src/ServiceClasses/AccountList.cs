/*
 * Serializable container that groups a user's stored accounts into one list per service type, so a
 * single object can carry every kind of account at once. There are 26 lists, arranged as storage
 * services, then image services, then social services. Each member's serialized name is its field
 * name, such as "FTP" and "VK", so these names differ in case from the AccountConst values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalsaRex.ServiceClasses
{
    [DataContract]
    public class AccountList
    {
        /// <summary>
        /// Field initializers give empty lists when the object is built in code.
        /// DataContractSerializer does not run them on deserialization, so any list whose element
        /// is missing from the payload comes back null.
        /// </summary>
        [DataMember]
        public List<GoogleDriveDBAccount> GoogleDrive = new List<GoogleDriveDBAccount>();

        [DataMember]
        public List<DropboxDBAccount> Dropbox = new List<DropboxDBAccount>();

        [DataMember]
        public List<CopyDBAccount> Copy = new List<CopyDBAccount>();

        [DataMember]
        public List<EvernoteDBAccount> Evernote = new List<EvernoteDBAccount>();

	    [DataMember]
        public List<BoxDBAccount> Box = new List<BoxDBAccount>();

        /// <summary>
        /// Holds SkydriveDBAccount entries and is separate from the OneDrive list below, so the two
        /// account kinds are kept apart.
        /// </summary>
        [DataMember]
        public List<SkydriveDBAccount> Skydrive = new List<SkydriveDBAccount>();

        [DataMember]
        public List<FtpDBAccount> FTP = new List<FtpDBAccount>();

        [DataMember]
        public List<AmazonS3DBAccounts> AmazonS3 = new List<AmazonS3DBAccounts>();

        /// <summary>
        /// Kanbox has a list here but no matching AccountConst name, while several AccountConst
        /// names have no list.
        /// </summary>
        [DataMember]
        public List<KanboxDBAccount> Kanbox = new List<KanboxDBAccount>();

        [DataMember]
        public List<SugarSyncDBAccount> SugarSync = new List<SugarSyncDBAccount>();

		[DataMember]
		public List<WebDavDBAccount> WebDav = new List<WebDavDBAccount>();

        [DataMember]
        public List<OneDriveDBAccount> OneDrive = new List<OneDriveDBAccount>();

	    [DataMember]
        public List<MegaDBAccount> Mega = new List<MegaDBAccount>();

	    [DataMember]
        public List<OneDriveBizDBAccount> OneDriveBiz = new List<OneDriveBizDBAccount>();

		[DataMember]
        public List<AmazonCloudDBAccount> AmazonCloud = new List<AmazonCloudDBAccount>();
        [DataMember]
        public List<HubicDBAccount> Hubic = new List<HubicDBAccount>();
        [DataMember]
        public List<PcloudDBAccount> Pcloud = new List<PcloudDBAccount>();
        [DataMember]
        public List<YandexDBAccount> Yandex = new List<YandexDBAccount>();

        //image services
        [DataMember]
        public List<PicasaDBAccount> Picasa = new List<PicasaDBAccount>();
        [DataMember]
        public List<FlickrDBAccount> Flickr = new List<FlickrDBAccount>();
        [DataMember]
        public List<InstagramDBAccount> Instagram = new List<InstagramDBAccount>();
        [DataMember]
        public List<SmugmugDBAccount> Smugmug = new List<SmugmugDBAccount>();

        //social services
        [DataMember]
        public List<FacebookDBAccount> Facebook = new List<FacebookDBAccount>();
        [DataMember]
        public List<VKDBAccount> VK = new List<VKDBAccount>();
        [DataMember]
        public List<TwitterDBAccount> Twitter = new List<TwitterDBAccount>();
        [DataMember]
        public List<WeiboDBAccount> Weibo = new List<WeiboDBAccount>();
    }
}
