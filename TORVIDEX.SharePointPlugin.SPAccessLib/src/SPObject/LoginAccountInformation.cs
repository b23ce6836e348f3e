using System.Net;
using System.Xml.Serialization;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject {
	/// <summary>The account of a SharePoint site. Stored in the plug-in settings through
	/// XmlSerializer; the validation state and the sign-in cookies are not stored.
	/// </summary>
	public class LoginAccountInformation {
		/// <summary>How the services sign in.
		/// </summary>
		public enum AuthenticationMethod {
			/// <summary>Not chosen yet; CheckConnection.ValidateAuthMethod chooses.</summary>
			NON,
			/// <summary>User name and password (NetworkCredential).</summary>
			Default,
			/// <summary>SharePoint Online claims: the sign-in cookies in AuthenticatedCookie.</summary>
			ClaimBasedSPOnline
		}

		public string SiteUrl {
			get;
			set;
		}

		public string UserName {
			get;
			set;
		}

		public string Password {
			get;
			set;
		}

		public string Domain {
			get;
			set;
		}

		public AuthenticationMethod AuthMethod {
			get;
			set;
		}

		/// <summary>True once CheckConnection.ValidateAuthMethod has accepted this account.
		/// </summary>
		[XmlIgnore]
		public bool isValidated {
			get;
			set;
		}

		/// <summary>The sign-in cookies sent with every request in the ClaimBasedSPOnline mode.
		/// </summary>
		[XmlIgnore]
		public CookieCollection AuthenticatedCookie {
			get;
			set;
		}

		public LoginAccountInformation() : this( string.Empty, string.Empty, string.Empty, string.Empty, AuthenticationMethod.NON ) {
			SPWriteLog.Instance.Debug( "Call" );
		}

		/// <param name="url">Site URL</param>
		/// <param name="user">User name</param>
		/// <param name="password">Password</param>
		/// <param name="domain">Domain</param>
		/// <param name="authMethod">Authentication method</param>
		public LoginAccountInformation( string url, string user, string password, string domain, AuthenticationMethod authMethod ) {
			this.SiteUrl = url;
			this.UserName = user;
			this.Password = password;
			this.Domain = domain;
			this.AuthMethod = authMethod;
		}
	}
}
