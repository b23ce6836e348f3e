/*
 * String names for the account services the program handles, plus three category names. Being
 * const, these values are compiled into every caller in other assemblies, so changing one means
 * rebuilding those callers.
 */
namespace CalsaRex.ServiceClasses
{
    public class AccountConst
    {
        public const string Facebook = "Facebook";
		public const string Vk = "Vk";
        public const string Weibo = "Weibo";
        public const string Twitter = "Twitter";

        public const string AmazonS3 = "AmazonS3";
        public const string Smugmug = "Smugmug";
        public const string Instagram = "Instagram";
        public const string Flickr = "Flickr";
        public const string Picasa = "Picasa";
        public const string Box = "Box";
        public const string SugarSync = "SugarSync";
        public const string OneDrive = "OneDrive";
	    /// <summary>
	    /// Some values differ from their field names and contain spaces: OneDriveBiz is "OneDrive
	    /// for Business" and AmazonCloud is "Amazon Cloud Drive". Compare against the constant
	    /// itself, not against the field name.
	    /// </summary>
	    public const string OneDriveBiz = "OneDrive for Business";
        public const string Dropbox = "Dropbox";
        public const string GoogleDrive = "GoogleDrive";
        public const string Ftp = "Ftp";
        public const string Copy = "Copy";
        public const string Evernote = "Evernote";
        public const string WebDav = "WebDav";
        /// <summary>
        /// The value starts with a digit, "4Shared", even though the field is spelled FourShared.
        /// </summary>
        public const string FourShared = "4Shared";
        public const string HiDrive = "HiDrive";
        public const string ADrive = "ADrive";
        public const string Cubby = "Cubby";
        public const string Egnyte = "Egnyte";
        public const string MagentaCloud = "MagentaCloud";
        public const string PowerFolder = "PowerFolder";
        public const string Safecopy = "Safecopy";
	    public const string OpenDrive = "OpenDrive";
	    public const string MyDrive = "MyDrive";
        public const string CloudMe = "CloudMe";
	    public const string Memopal = "Memopal";
        public const string DriveHq = "DriveHq";
        public const string Strongspace = "Strongspace";
     	public const string Mega = "Mega";
		public const string AmazonCloud = "Amazon Cloud Drive";
        public const string Hubic = "Hubic";
        public const string Yandex = "Yandex";
        public const string Pcloud = "Pcloud";

        /// <summary>
        /// Category values form a separate group from the service names above, and nothing in the
        /// class ties any service to a category.
        /// </summary>
        public const string TypeStorage = "Storage";
        public const string TypePicture = "Picture";
        public const string TypeSocial = "Social";
    }
}
