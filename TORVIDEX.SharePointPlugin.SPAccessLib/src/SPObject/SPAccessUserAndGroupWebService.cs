using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_UserGroup;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject {
	/// <summary>Reads the users and groups of a site through the UserGroup web service. A refused
	/// call throws: a SOAP fault as SoapException, an HTTP failure as SPAccessLibException (401 gives
	/// WSS3_WEB_ERROR_UNAUTHORIZED).
	/// </summary>
	public class SPAccessUserAndGroupWebService {
		private LoginAccountInformation AccountInfo {
			get;
			set;
		}

		/// <param name="accountInfo">Account of the site</param>
		public SPAccessUserAndGroupWebService( LoginAccountInformation accountInfo ) {
			SPWriteLog.Instance.Debug( "Call" );
			this.AccountInfo = accountInfo;
		}

		/// <summary>The groups of the site collection.
		/// </summary>
		public List<GroupInformation> GetGroupInfoListFromSite() {
			SPWriteLog.Instance.Debug( "Start" );
			List<GroupInformation> ret = new List<GroupInformation>();
			foreach ( XmlNode cell in this.CallUserGroup( userGroup => userGroup.GetGroupCollectionFromSite(), "Group" ) ) {
				ret.Add( new GroupInformation( cell ) );
			}
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary>The users of a group.
		/// </summary>
		/// <param name="groupName">Group name</param>
		public List<UserInformation> GetUserInfoListFromGroupName( string groupName ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "groupName:" + ( groupName != null ? groupName : "null" ) );
			List<UserInformation> ret = new List<UserInformation>();
			foreach ( XmlNode cell in this.CallUserGroup( userGroup => userGroup.GetUserCollectionFromGroup( groupName ), "User" ) ) {
				ret.Add( new UserInformation( cell ) );
			}
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary>The users of the site.
		/// </summary>
		/// <param name="isExcludeDomainGroup">true leaves out the entries that are domain groups
		/// (IsDomainGroup="True")</param>
		public List<UserInformation> GetUserInfoListFromWeb( bool isExcludeDomainGroup ) {
			SPWriteLog.Instance.Debug( "Start" );
			List<UserInformation> ret = new List<UserInformation>();
			foreach ( XmlNode cell in this.CallUserGroup( userGroup => userGroup.GetUserCollectionFromWeb(), "User" ) ) {
				if ( isExcludeDomainGroup && string.Compare( SPField.FieldInformation.GetFieldValueFromXmlNode( cell, "IsDomainGroup" ), "True", true ) == 0 ) {
					continue;
				}
				ret.Add( new UserInformation( cell ) );
			}
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary>Calls the service with the account's credentials and returns the elements of the
		/// given name in the reply.
		/// </summary>
		private XmlNodeList CallUserGroup( Func<UserGroup, XmlNode> call, string tagName ) {
			UserGroup userGroup = new UserGroup();
			userGroup.Url = this.AccountInfo.SiteUrl + "/_vti_bin/UserGroup.asmx";
			CheckConnection.SetAuthentication( userGroup, this.AccountInfo );
			try {
				XmlNode reply = call( userGroup );
				XmlDocument doc = new XmlDocument();
				doc.LoadXml( reply.OuterXml );
				return doc.GetElementsByTagName( tagName );
			} catch ( WebException e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.WebException2ErroNo( e ) );
			}
		}
	}
}
