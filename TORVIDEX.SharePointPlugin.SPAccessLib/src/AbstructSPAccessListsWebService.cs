using System;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_Lists;

namespace TORVIDEX.SharePointPlugin.SPAccessLib {
	/// <summary>Base of the services that work through the Lists web service of one account: builds
	/// the client and holds the selected tree node with every item of its document library.
	/// </summary>
	public abstract class AbstructSPAccessListsWebService {
		/// <summary>ログイン情報
		/// </summary>
		protected LoginAccountInformation AccountInfo {
			get;
			set;
		}

		/// <summary>The selected tree node (site\library\folder…), set by SetSelectedFileUploadTreeNodeInfo.
		/// </summary>
		protected TreeNodeInformation SelectedTreeNodeInfo {
			get;
			set;
		}

		/// <summary>Every z:row of the selected node's document library, folders and files at all levels.
		/// </summary>
		protected XmlNodeList AllContentsXMLNodeList {
			get;
			set;
		}

		/// <param name="accountInfo">Account of the site</param>
		protected AbstructSPAccessListsWebService( LoginAccountInformation accountInfo ) {
			SPWriteLog.Instance.Debug( "Start" );
			this.AccountInfo = accountInfo;
			SPWriteLog.Instance.Debug( "End" );
		}

		/// <summary> SharePoint操作オブジェクトを作成する。
		/// </summary>
		/// <param name="accountInfo">SPサービスの認証情報</param>
		/// <returns>SharePoint操作オブジェクト</returns>
		protected Lists CreateSharePointLists( LoginAccountInformation accountInfo ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "accountInfo:" + ( accountInfo != null ? accountInfo.ToString() : "null" ) );
			Lists lists = new Lists();
			lists.Url = this.AccountInfo.SiteUrl + "/_vti_bin/lists.asmx";
			CheckConnection.SetAuthentication( lists, accountInfo );
			SPWriteLog.Instance.Trace( "ret:" + lists.ToString() );
			SPWriteLog.Instance.Debug( "End" );
			return lists;
		}

		/// <summary>Selects a tree node and reads every item of its document library. A node built
		/// from a TreeView node has no URL; it gets the FullPath with '/' for '\', which is the
		/// folder URL because the FullPath starts with the site URL.
		/// </summary>
		/// <param name="treeNodeInfo">Selected tree node</param>
		public void SetSelectedFileUploadTreeNodeInfo( TreeNodeInformation treeNodeInfo ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "treeNodeInfo:" + ( treeNodeInfo != null ? treeNodeInfo.ToString() : "null" ) );
			if ( string.IsNullOrEmpty( treeNodeInfo.URL ) ) {
				treeNodeInfo.URL = GetURLFromFullPath( treeNodeInfo.FullPath );
			}
			this.SelectedTreeNodeInfo = treeNodeInfo;
			this.AllContentsXMLNodeList = this.GetAllContentsXMLNodeListFromDocLibName( this.AccountInfo, treeNodeInfo.GetDocLibName() );
			SPWriteLog.Instance.Debug( "End" );
		}

		/// <summary>Reads every item of a document library, folders included, at all levels.
		/// </summary>
		/// <param name="accountInfo">Account of the site</param>
		/// <param name="doclibName">Document library name</param>
		/// <returns>The z:row elements</returns>
		protected XmlNodeList GetAllContentsXMLNodeListFromDocLibName( LoginAccountInformation accountInfo, string doclibName ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "doclibName:" + ( doclibName != null ? doclibName : "null" ) );
			try {
				Lists lists = this.CreateSharePointLists( accountInfo );
				XmlDocument requestDoc = new XmlDocument();
				// An empty ViewFields asks for every field; RecursiveAll lists the items of all folders.
				XmlElement viewFields = requestDoc.CreateElement( "ViewFields" );
				XmlElement queryOptions = requestDoc.CreateElement( "QueryOptions" );
				queryOptions.InnerXml = "<ViewAttributes Scope='RecursiveAll' />";
				XmlNode listItems = lists.GetListItems( doclibName, null, null, viewFields, int.MaxValue.ToString(), queryOptions, null );
				XmlDocument doc = new XmlDocument();
				doc.LoadXml( listItems.OuterXml );
				return doc.GetElementsByTagName( "row", "#RowsetSchema" );
			} catch ( WebException e ) {
				SPWriteLog.Instance.Error( e );
				// 401 becomes WSS3_WEB_ERROR_UNAUTHORIZED (257), on which the plug-in asks to log in again.
				throw new SPAccessLibException( e.Message, SPAccessLibException.WebException2ErroNo( e ) );
			} catch ( SoapException e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.WSS3_ERROR_GETLISTITEMS_FAILED );
			} finally {
				SPWriteLog.Instance.Debug( "End" );
			}
		}

		/// <summary>The URL of a tree node from its FullPath: "http://host/site\Lib\A" gives
		/// "http://host/site/Lib/A".
		/// </summary>
		/// <param name="fullPath">site\library\folder…</param>
		/// <returns>URL</returns>
		protected static string GetURLFromFullPath( string fullPath ) {
			return fullPath.Replace( "\\", "/" );
		}
	}
}
