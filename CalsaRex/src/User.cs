/*
 * Data contract for one user. It holds profile and login fields, license and email-status fields,
 * and one collection per related record kind: mostly stored service accounts, plus feedback, logs,
 * schedules, transactions, favorites and licenses. The constructor sets Role to "User" and gives
 * all 32 collections an empty HashSet, so newly built users need no null checks on them. Accounts,
 * License and LatestUpdate are not set there and stay null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalsaRex
{
    [DataContract]
    public class User
    {
        [DataMember]
        public CalsaRex.ServiceClasses.AccountList Accounts { get; set; }

        [DataMember]
        public License License { get; set; }

        [DataMember]
        public Update LatestUpdate { get; set; }

        /// <summary>
        /// DataContractSerializer creates objects without running constructors, so after WCF
        /// deserialization these defaults are absent. Role then holds whatever the message carried,
        /// and any collection missing from the payload is null.
        /// </summary>
        public User()
        {
            Role = "User";
            // HashSet compares items by Equals and GetHashCode, and the shown account classes
            // override neither. Two separate objects with ID 5 both stay in a set, while adding
            // the same instance twice keeps only one.
            this.AmazonS3DBAccounts = new HashSet<AmazonS3DBAccounts>();
            this.BoxDBAccounts = new HashSet<BoxDBAccount>();
            this.CopyDBAccounts = new HashSet<CopyDBAccount>();
            this.DropboxDBAccounts = new HashSet<DropboxDBAccount>();
            this.EvernoteDBAccounts = new HashSet<EvernoteDBAccount>();
            this.FacebookDBAccounts = new HashSet<FacebookDBAccount>();
            this.Feedbacks = new HashSet<Feedback>();
            this.FlickrDBAccounts = new HashSet<FlickrDBAccount>();
            this.FtpDBAccounts = new HashSet<FtpDBAccount>();
            this.GoogleDriveDBAccounts = new HashSet<GoogleDriveDBAccount>();
            this.InstagramDBAccounts = new HashSet<InstagramDBAccount>();
            this.KanboxDBAccounts = new HashSet<KanboxDBAccount>();
            this.Logs = new HashSet<Log>();
            this.OneDriveDBAccounts = new HashSet<OneDriveDBAccount>();
            this.PicasaDBAccounts = new HashSet<PicasaDBAccount>();
            this.Schedules = new HashSet<Schedule>();
            this.SkydriveDBAccounts = new HashSet<SkydriveDBAccount>();
            this.SmugmugDBAccounts = new HashSet<SmugmugDBAccount>();
            this.Transactions = new HashSet<Transaction>();
            this.TwitterDBAccounts = new HashSet<TwitterDBAccount>();
            this.UserFavorites = new HashSet<UserFavorite>();
            this.VKDBAccounts = new HashSet<VKDBAccount>();
            this.WebDavDBAccounts = new HashSet<WebDavDBAccount>();
            this.WeiboDBAccounts = new HashSet<WeiboDBAccount>();
            this.MegaDBAccounts = new HashSet<MegaDBAccount>();
            this.OneDriveBizDBAccounts = new HashSet<OneDriveBizDBAccount>();
            this.SugarSyncDBAccounts = new HashSet<SugarSyncDBAccount>();
            this.AmazonCloudDBAccounts = new HashSet<AmazonCloudDBAccount>();
            this.HubicDBAccounts = new HashSet<HubicDBAccount>();
            this.PcloudDBAccounts = new HashSet<PcloudDBAccount>();
            this.Licenses = new HashSet<License>();
            // Each ICollection property below has a matching line here, and a new collection
            // property left out of this list would start null.
            this.YandexDBAccounts = new HashSet<YandexDBAccount>();
        }

        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Password { get; set; }
        /// <summary>
        /// Role is free text, not an enum. The constructor's "User" is only a starting value, and
        /// no other role values are checked here.
        /// </summary>
        [DataMember]
        public string Role { get; set; }
        [DataMember]
        public string Firstname { get; set; }
        [DataMember]
        public string Lastname { get; set; }
        [DataMember]
        public string Username { get; set; }
        /// <summary>
        /// Nullable dates such as SignUpDate and LastLogin can be null, which serializes as a nil
        /// element rather than a default DateTime.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> SignUpDate { get; set; }
        /// <summary>
        /// LicenseID can be null. It is a separate member from the License object and the Licenses
        /// collection, and nothing in this class keeps the three consistent.
        /// </summary>
        [DataMember]
        public Nullable<int> LicenseID { get; set; }
        [DataMember]
        public string AccessKey { get; set; }
        /// <summary>
        /// EmailConfirmed is a plain int that defaults to 0, while EmailSubscribed below is a
        /// nullable int, so only the latter can be missing.
        /// </summary>
        [DataMember]
        public int EmailConfirmed { get; set; }
        [DataMember]
        public string Country { get; set; }
        [DataMember]
        public Nullable<int> EmailSubscribed { get; set; }
        [DataMember]
        public string AppVersion { get; set; }
        [DataMember]
        public Nullable<System.DateTime> LastLogin { get; set; }
        /// <summary>
        /// These nullable bools have three states (null, false and true), so code reading them must
        /// decide how to treat null.
        /// </summary>
        [DataMember]
        public Nullable<bool> EmailAccountExpiresSent { get; set; }
        [DataMember]
        public Nullable<bool> EmailAccountNotUsedSent { get; set; }
        [DataMember]
        public Nullable<System.DateTime> LastEmailOfferSent { get; set; }

        /// <summary>
        /// IsRequired = false lets a payload omit the collection without a deserialization error.
        /// The property then stays null, because the constructor's empty set is not created on that
        /// path.
        /// </summary>
        [DataMember(IsRequired = false)]
        public virtual ICollection<AmazonS3DBAccounts> AmazonS3DBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<BoxDBAccount> BoxDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<CopyDBAccount> CopyDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<DropboxDBAccount> DropboxDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<EvernoteDBAccount> EvernoteDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<FacebookDBAccount> FacebookDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<Feedback> Feedbacks { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<FlickrDBAccount> FlickrDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<FtpDBAccount> FtpDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<GoogleDriveDBAccount> GoogleDriveDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<InstagramDBAccount> InstagramDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<KanboxDBAccount> KanboxDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<Log> Logs { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<OneDriveDBAccount> OneDriveDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<PicasaDBAccount> PicasaDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<Schedule> Schedules { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<SkydriveDBAccount> SkydriveDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<SmugmugDBAccount> SmugmugDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<Transaction> Transactions { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<TwitterDBAccount> TwitterDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<UserFavorite> UserFavorites { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<VKDBAccount> VKDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<WebDavDBAccount> WebDavDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<WeiboDBAccount> WeiboDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<MegaDBAccount> MegaDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<OneDriveBizDBAccount> OneDriveBizDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<SugarSyncDBAccount> SugarSyncDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<AmazonCloudDBAccount> AmazonCloudDBAccounts { get; set; }
        /// <summary>
        /// HubicDBAccount has a serialized User back-reference. If an account in this set points
        /// back to this user, the graph loops, and DataContractSerializer rejects cycles unless
        /// reference tracking is turned on. The back-reference must therefore be null, or
        /// references kept, when this set is sent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public virtual ICollection<HubicDBAccount> HubicDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<PcloudDBAccount> PcloudDBAccounts { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<License> Licenses { get; set; }
        [DataMember(IsRequired = false)]
        public virtual ICollection<YandexDBAccount> YandexDBAccounts { get; set; }

    }
}
