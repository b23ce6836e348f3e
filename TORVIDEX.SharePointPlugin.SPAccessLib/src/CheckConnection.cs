using System;
using System.Net;
using System.Web.Services.Protocols;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_Lists;

namespace TORVIDEX.SharePointPlugin.SPAccessLib {
	/// <summary>Checks an account against its site before the services use it.
	/// </summary>
	public static class CheckConnection {
		/// <summary>Gives a web-service client the account's credentials. The authentication method
		/// is validated once per account object before it is used to pick credentials: Default uses
		/// user name and password with PreAuthenticate; the online mode relies only on the cookie
		/// tied to the site URL.
		/// </summary>
		/// <param name="service">Client of one of the site's web services</param>
		/// <param name="accountInfo">Account of the site</param>
		internal static void SetAuthentication( SoapHttpClientProtocol service, LoginAccountInformation accountInfo ) {
			if ( !accountInfo.isValidated ) {
				ValidateAuthMethod( accountInfo );
			}
			if ( accountInfo.AuthMethod == LoginAccountInformation.AuthenticationMethod.Default ) {
				service.PreAuthenticate = true;
				service.Credentials = new NetworkCredential( accountInfo.UserName, accountInfo.Password );
			} else if ( accountInfo.AuthMethod == LoginAccountInformation.AuthenticationMethod.ClaimBasedSPOnline ) {
				service.CookieContainer = new CookieContainer();
				service.CookieContainer.Add( new Uri( accountInfo.SiteUrl ), accountInfo.AuthenticatedCookie );
			}
		}

		/// <summary>Chooses the authentication method of an account and tries it. Accounts arriving
		/// as NON (from the host) or Default are tried with user name and password; on success the
		/// method is Default and isValidated is set.
		/// </summary>
		/// <param name="accountInfo">Account of the site</param>
		/// <exception cref="SPAccessLibException">The site cannot be reached or refuses the account
		/// (401 gives WSS3_WEB_ERROR_UNAUTHORIZED).</exception>
		public static void ValidateAuthMethod( LoginAccountInformation accountInfo ) {
			SPWriteLog.Instance.Debug( "Start" );
			try {
				if ( string.IsNullOrEmpty( accountInfo.SiteUrl ) ) {
					throw new SPAccessLibException( SPAccessLibException.SPAC_ERROR_NOTSETTING_URL );
				}
				if ( accountInfo.AuthMethod == LoginAccountInformation.AuthenticationMethod.ClaimBasedSPOnline ) {
					// The claims sign-in of SharePoint Online needs its sign-in service, which this
					// library does not reach; the cookies must come with the account. Without them
					// the account is refused as unauthorized.
					if ( accountInfo.AuthenticatedCookie == null || accountInfo.AuthenticatedCookie.Count == 0 ) {
						throw new SPAccessLibException( SPAccessLibException.WSS3_WEB_ERROR_UNAUTHORIZED );
					}
					accountInfo.isValidated = true;
					return;
				}
				Lists lists = new Lists();
				lists.Url = accountInfo.SiteUrl + "/_vti_bin/lists.asmx";
				lists.PreAuthenticate = true;
				lists.Credentials = new NetworkCredential( accountInfo.UserName, accountInfo.Password );
				lists.GetListCollection();
				accountInfo.AuthMethod = LoginAccountInformation.AuthenticationMethod.Default;
				accountInfo.isValidated = true;
			} catch ( WebException e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.WebException2ErroNo( e ) );
			} catch ( Exception e ) when ( e is NotSupportedException || e is UriFormatException ) {
				// The URL is not an http or https URL.
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.WSS3_ERROR_NOTSUPPORTED_URL );
			} catch ( SPAccessLibException e ) {
				SPWriteLog.Instance.Error( e );
				throw e;
			} catch ( Exception e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.SPAC_ERROR_CONNECTFAILURE );
			} finally {
				SPWriteLog.Instance.Debug( "End" );
			}
		}
	}
}
