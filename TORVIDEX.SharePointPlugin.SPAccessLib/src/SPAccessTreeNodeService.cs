using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;

namespace TORVIDEX.SharePointPlugin.SPAccessLib {
	/// <summary>Builds the folder tree of a site: the document libraries under the site node
	/// (level 0), then the folders below a selected node. FullPath is "site\library\folder…", with
	/// the site URL as the site node shows it (percent-escapes decoded).
	/// </summary>
	public class SPAccessTreeNodeService : AbstructSPAccessListsWebService {
		/// <param name="accountInfo">Account of the site</param>
		public SPAccessTreeNodeService( LoginAccountInformation accountInfo ) : base( accountInfo ) {
			SPWriteLog.Instance.Debug( "Call" );
		}

		/// <summary>The document libraries of the site as level-1 nodes. A library whose items
		/// cannot be read is disabled.
		/// </summary>
		/// <returns>Library nodes, in the order of the list collection</returns>
		public List<TreeNodeInformation> GetDocLibTreeNodeInfoList() {
			SPWriteLog.Instance.Debug( "Start" );
			List<TreeNodeInformation> ret = new List<TreeNodeInformation>();
			XmlNode listCollection;
			try {
				listCollection = this.CreateSharePointLists( this.AccountInfo ).GetListCollection();
			} catch ( WebException e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.WebException2ErroNo( e ) );
			}
			string siteFullPath = Uri.UnescapeDataString( this.AccountInfo.SiteUrl );
			XmlDocument doc = new XmlDocument();
			doc.LoadXml( listCollection.OuterXml );
			foreach ( XmlNode cell in doc.GetElementsByTagName( "List" ) ) {
				if ( ServerTemplateExt.StringToEnum( FieldInformation.GetFieldValueFromXmlNode( cell, "ServerTemplate" ) ) != ServerTemplate.DocumentLibrary ) {
					continue;
				}
				string name = FieldInformation.GetFieldValueFromXmlNode( cell, "Title" );
				string fullPath = siteFullPath + "\\" + name;
				TreeNodeInformation node = new TreeNodeInformation( FieldInformation.GetFieldValueFromXmlNode( cell, "ID" ), name, 1, GetURLFromFullPath( fullPath ), fullPath, false, false );
				try {
					XmlNodeList rows = this.GetAllContentsXMLNodeListFromDocLibName( this.AccountInfo, name );
					node.IsExistSubFolder = ( FindSubFolderTreeNodeInfoList( node, rows ).Count > 0 );
				} catch ( SPAccessLibException e ) {
					// Only a refused listing disables the library; HTTP failures such as 401 go up.
					if ( e.ErrorCode != SPAccessLibException.WSS3_ERROR_GETLISTITEMS_FAILED ) {
						throw;
					}
					node.IsDisabled = true;
				}
				ret.Add( node );
			}
			SPWriteLog.Instance.Trace( "ret.Count:" + ret.Count.ToString() );
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary>The folders directly below the selected node (SetSelectedFileUploadTreeNodeInfo).
		/// </summary>
		/// <returns>Folder nodes one level below the selected node</returns>
		public List<TreeNodeInformation> GetSubFolderTreeNodeInfoList() {
			SPWriteLog.Instance.Debug( "Start" );
			List<TreeNodeInformation> ret = FindSubFolderTreeNodeInfoList( this.SelectedTreeNodeInfo, this.AllContentsXMLNodeList );
			foreach ( TreeNodeInformation node in ret ) {
				node.IsExistSubFolder = ( FindSubFolderTreeNodeInfoList( node, this.AllContentsXMLNodeList ).Count > 0 );
			}
			SPWriteLog.Instance.Trace( "ret.Count:" + ret.Count.ToString() );
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary>The folder rows directly below a node, matched as files are in
		/// SPAccessFieldInformationService: the row's level equals the node's level and, below the
		/// library, its parent folder has the node's name.
		/// </summary>
		/// <param name="parentNode">Tree node</param>
		/// <param name="rows">z:row elements of the node's library</param>
		/// <returns>Folder nodes</returns>
		private static List<TreeNodeInformation> FindSubFolderTreeNodeInfoList( TreeNodeInformation parentNode, XmlNodeList rows ) {
			List<TreeNodeInformation> ret = new List<TreeNodeInformation>();
			string rootUrl = parentNode.GetSiteURL();
			// FSObjType "1" marks a folder.
			string fsObjType = ( ( int )FSObjType.Folder ).ToString();
			foreach ( XmlNode cell in rows ) {
				ContentInformation info = new ContentInformation( cell, null );
				if ( info.FSObjType != fsObjType ) {
					continue;
				}
				if ( info.GetTreeNodeLevel( rootUrl ) != parentNode.Level ) {
					continue;
				}
				if ( parentNode.Level != 1 && parentNode.Name.CompareTo( info.GetDirectoryName( rootUrl ) ) != 0 ) {
					continue;
				}
				// Segment 0 of the path below the site is the library, so the folder's own name is
				// the segment at the parent's level.
				string name = info.GetDirectoryName( rootUrl, parentNode.Level );
				string fullPath = parentNode.FullPath + "\\" + name;
				ret.Add( new TreeNodeInformation( info.ID, name, parentNode.Level + 1, GetURLFromFullPath( fullPath ), fullPath, false, false ) );
			}
			return ret;
		}
	}
}
