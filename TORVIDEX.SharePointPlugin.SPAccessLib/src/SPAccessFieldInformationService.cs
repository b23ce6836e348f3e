/*
 * Builds SharePoint document-library metadata for the tree node selected in the base class. It
 * produces the content types shown on the library form, each with its typed field descriptors, and
 * the file entries at the selected node's level and folder. GetDocLibInfoFromDocLibName asks the
 * Lists web service for content types and turns each Field element into a FieldInformation
 * subclass through GetFieldInfoFromFieldTagXmlNode. For DateTime fields that have a default, it
 * also calls SetDateTimeValues, which reads the list schema again. The content-list methods read
 * SelectedTreeNodeInfo and AllContentsXMLNodeList from the base class, so their results depend on
 * what those hold at call time.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_Lists;

namespace TORVIDEX.SharePointPlugin.SPAccessLib {

	/// <summary>選択中のツリーノードに属する情報を取得することができます
	/// </summary>
	public class SPAccessFieldInformationService : AbstructSPAccessListsWebService {

		/// <summary>SharePointリストの操作を行うオブジェクトを生成します。
		/// </summary>
		/// <param name="accountInfo">ログイン情報</param>
		public SPAccessFieldInformationService( LoginAccountInformation accountInfo ) : base( accountInfo ) {
			SPWriteLog.Instance.Debug( "Call" );
		}
		#region エントリメソッド

		/// <summary>フィールドのタグよりフィールド情報を取得します。
		/// </summary>
		/// <param name="fieldTagXmlNode">フィールドのタグ</param>
		/// <param name="doclibName">ドキュメントライブラリ名</param>
		/// <returns>フィールド情報</returns>
		FieldInformation GetFieldInfoFromFieldTagXmlNode( XmlNode fieldTagXmlNode, string doclibName ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "fieldTagXmlNode.OuterXml:" + ( fieldTagXmlNode != null ? fieldTagXmlNode.OuterXml : "null" ) );

			// Starts as UnknownTypeInfo because the switch has no default branch: any Type value
			// not listed below keeps this fallback.
			FieldInformation ret = new UnknownTypeInfo( fieldTagXmlNode );
			try {
				// If reading the Type attribute or mapping it to the enum throws, the catch below
				// replaces whatever was built with a fresh UnknownTypeInfo, so a bad field tag
				// yields a fallback object instead of an exception.
				FieldType type = FieldInformation.StringToFieldType( FieldInformation.GetFieldValueFromXmlNode( fieldTagXmlNode, "Type" ) );
				switch ( type ) {
					case FieldType.File:
						ret = new TypeFileInfo( fieldTagXmlNode );
						break;
					case FieldType.Text:
						ret = new TypeTextInfo( fieldTagXmlNode );
						break;
					case FieldType.Choice:
					case FieldType.MultiChoice:
						ret = new TypeChoiceInfo( fieldTagXmlNode );
						break;
					case FieldType.Number:
						ret = new TypeNumberInfo( fieldTagXmlNode );
						break;
					case FieldType.URL:
						ret = new TypeURLInfo( fieldTagXmlNode );
						break;
					case FieldType.Note:
						ret = new TypeNoteInfo( fieldTagXmlNode );
						break;
					case FieldType.Calculated:
						ret = new TypeCalculatedInfo( fieldTagXmlNode );
						break;
					case FieldType.Currency:
						ret = new TypeCurrencyInfo( fieldTagXmlNode );
						break;
					case FieldType.DateTime:
						ret = new TypeDateTimeInfo( fieldTagXmlNode );
						// Only a non-empty default triggers SetDateTimeValues, which makes a
						// GetList web service call for this one field.
						if ( !string.IsNullOrEmpty( ret.DefaultValue ) ) {
							this.SetDateTimeValues( ( TypeDateTimeInfo )ret, doclibName );
						}
						break;
					case FieldType.Lookup:
					case FieldType.LookupMulti:
						ret = new TypeLookupInfo( fieldTagXmlNode );
						break;
					case FieldType.User:
					case FieldType.UserMulti:
						ret = new TypeUserInfo( fieldTagXmlNode );
						break;
					case FieldType.Boolean:
						ret = new TypeBooleanInfo( fieldTagXmlNode );
						break;
					// These four types get the base FieldInformation rather than UnknownTypeInfo,
					// so FileUpdate, which skips UnknownTypeInfo by exact type, still sends their
					// values.
					case FieldType.HTML:
					case FieldType.Image:
					case FieldType.Link:
					case FieldType.SummaryLinks:
						ret = new FieldInformation( fieldTagXmlNode );
						break;
				}
			} catch {
				ret = new UnknownTypeInfo( fieldTagXmlNode );
			}
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}


		/// <summary>指定ツリーノードに属する情報(ファイル)を検索します。
		/// </summary>
		/// <param name="searchTreeNode">検索対象のツリー要素</param>
		/// <param name="targetDoclibInfo">構築するドキュメントライブラリの情報</param>
		/// <param name="targetXmlNodeList">ドキュメントライブラリに属する情報のXmlNodeのリスト</param>
		/// <returns>該当する情報のリスト</returns>
		List<ContentInformation> FindFileTypeContentInfoList( TreeNodeInformation searchTreeNode, DocLibInformation targetDoclibInfo, XmlNodeList targetXmlNodeList ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "searchTreeNode:" + ( searchTreeNode != null ? searchTreeNode.ToString() : "null" ) );
			List<ContentInformation> ret = new List<ContentInformation>();

			// The site URL is the base from which each entry's tree level and directory name are
			// worked out.
			string rootUrl = searchTreeNode.GetSiteURL();
			string fsObjType = ( ( int )FSObjType.File ).ToString();
			foreach ( XmlNode cell in targetXmlNodeList ) {
				ContentInformation info = new ContentInformation( cell, targetDoclibInfo );

				//ツリー要素のレベルとリストノードのレベルの確認。
				if ( info.GetTreeNodeLevel( rootUrl ) != searchTreeNode.Level ) {
					continue;
				}

				//ツリー要素の名前とリスト要素のフォルダ名との検索。
				//レベル1の場合はフォルダ名を比較しない
				if ( searchTreeNode.Level != 1 && searchTreeNode.Name.CompareTo( info.GetDirectoryName( rootUrl ) ) != 0 ) {
					continue;
				}

				//FSObjTypeによる条件分岐。0がファイル。
				if ( info.FSObjType != fsObjType ) {
					continue;
				}
				// ListName comes from the tree node, not from targetDoclibInfo, even when the
				// caller passed information for another library.
				info.ListName = searchTreeNode.GetDocLibName();
				ret.Add( info );
			}
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		#endregion

		#region 取得系メソッド

		/// <summary> ドキュメントライブラリのURLを取得する。<BR/>
		/// </summary>
		/// <returns>ドキュメントライブラリのURL</returns>
		public string GetDocLibURL() {
			SPWriteLog.Instance.Debug( "Call" );
			return this.SelectedTreeNodeInfo.URL;
		}

		/// <summary> 現在の検索条件から、ドキュメントライブラリにある情報のリストを検索する。<BR/>
		/// </summary>
		/// <returns>ドキュメントライブラリにある情報のリスト</returns>
		public List<ContentInformation> GetFileTypeContentInfoList() {
			SPWriteLog.Instance.Debug( "Call" );
			// GetDocLibInfo rebuilds library information through several web service calls each
			// time; GetFileTypeContentInfoListFromDocLibInfo lets a caller reuse information it
			// already built.
			return this.FindFileTypeContentInfoList( this.SelectedTreeNodeInfo, this.GetDocLibInfo(), this.AllContentsXMLNodeList );
		}

		/// <summary>指定したドキュメントライブラリのドキュメントライブラリにある情報のリストを返します。<br/>
		/// 現在の検索条件に合致する情報を返します。
		/// </summary>
		/// <param name="doclibInfo">ドキュメントライブラリの情報</param>
		/// <returns>ドキュメントライブラリにある情報のリスト</returns>
		public List<ContentInformation> GetFileTypeContentInfoListFromDocLibInfo( DocLibInformation doclibInfo ) {
			SPWriteLog.Instance.Debug( "Call" );
			return this.FindFileTypeContentInfoList( this.SelectedTreeNodeInfo, doclibInfo, this.AllContentsXMLNodeList );
		}

		/// <summary>指定したドキュメントライブラリのドキュメントライブラリにある情報のリストを返します。<br/>
		/// </summary>
		/// <param name="doclibInfo">ドキュメントライブラリの情報</param>
		/// <param name="doclibName">ドキュメントライブラリ名</param>
		/// <returns>ドキュメントライブラリにある情報のリスト</returns>
		public List<ContentInformation> GetAllContentInfoListFromDocLibName( DocLibInformation doclibInfo, string doclibName ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "doclibName:" + ( doclibName != null ? doclibName : "null" ) );
			// No level, folder or FSObjType filter is applied here, so folders and files at every
			// depth are all returned.
			XmlNodeList targetXmlNodeList = this.GetAllContentsXMLNodeListFromDocLibName( this.AccountInfo, doclibName );

			List<ContentInformation> ret = new List<ContentInformation>();
			foreach ( XmlNode cell in targetXmlNodeList ) {
				ContentInformation info = new ContentInformation( cell, doclibInfo );
				info.ListName = doclibName;
				ret.Add( info );
			}
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary> ドキュメントライブラリの情報を取得する。<BR/>
		/// 目的のツリー要素の情報を構築する。
		/// </summary>
		/// <returns>目的のツリー要素の情報</returns>
		public DocLibInformation GetDocLibInfo() {
			SPWriteLog.Instance.Debug( "Call" );
			return this.GetDocLibInfoFromDocLibName( this.SelectedTreeNodeInfo.GetDocLibName() );
		}

		/// <summary> ドキュメントライブラリの情報を取得する。<BR/>
		/// 目的のツリー要素の情報を構築する。
		/// </summary>
		/// <param name="doclibName">ドキュメントライブラリ名</param>
		/// <returns>目的のツリー要素の情報</returns>
		public DocLibInformation GetDocLibInfoFromDocLibName( string doclibName ) {
			SPWriteLog.Instance.Debug( "Start" );
			Lists ls = this.CreateSharePointLists( this.AccountInfo );
			DocLibInformation ret = new DocLibInformation();

			XmlDocument doc;
			XmlNode node;
			XmlNodeList nodes;
			// The summary only supplies content-type IDs; full definitions are fetched one by one
			// below.
			node = ls.GetListContentTypes( doclibName, string.Empty );
			doc = new XmlDocument();
			doc.LoadXml( node.OuterXml );
			nodes = doc.GetElementsByTagName( "ContentType" );
			bool isContentTypeFieldFound = false;
			string contentTypeFieldDisplayName = string.Empty;
			System.Guid contentTypeFieldGUID = System.Guid.Empty;
			foreach ( XmlNode cell in nodes ) {
				// Content types without an ID attribute cannot be fetched and are skipped.
				XmlAttribute attribute = cell.Attributes[ "ID" ];
				if ( attribute == null ) {
					continue;
				}
				// This is one extra service call per content type.
				XmlNode info = ls.GetListContentType( doclibName, attribute.Value );
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml( info.OuterXml );
				XmlNodeList displayNodes = xmlDoc.GetElementsByTagName( "Display" );
				if ( displayNodes == null || displayNodes.Count == 0 ) {
					continue;
				}
				XmlNode displayNode = displayNodes[ 0 ];
				// Only content types whose first Display element reads exactly DocumentLibraryForm
				// get an entry in DocLibFieldInfoList; others are dropped whole.
				if ( string.Compare( "DocumentLibraryForm", displayNode.InnerText ) != 0 ) {
					continue;
				}
				ContentTypeInformation contentTypeInfo = new ContentTypeInformation( cell );
				List<FieldInformation> fieldInfoList = new List<FieldInformation>();
				foreach ( XmlNode fieldNode in xmlDoc.GetElementsByTagName( "Field" ) ) {
					try {
						FieldInformation fieldInfo = this.GetFieldInfoFromFieldTagXmlNode( fieldNode, doclibName );
						// Fields with a real type other than Computed are kept. Of the rest, only
						// a field named ContentType is remembered, and since the flag and values
						// live outside the loop, the last such field across all content types
						// supplies the display name and GUID.
						if ( !string.IsNullOrEmpty( fieldInfo.Type ) && fieldInfo.Type != "Computed" ) {
							fieldInfoList.Add( fieldInfo );
						} else if ( fieldInfo.FieldName == "ContentType" ) {
							isContentTypeFieldFound = true;
							contentTypeFieldDisplayName = fieldInfo.DisplayName;
							contentTypeFieldGUID = fieldInfo.GUID;
						}
					} catch ( ArgumentOutOfRangeException ) {
					}
				}
				ret.DocLibFieldInfoList.Add( new DocLibFieldInformation( contentTypeInfo, fieldInfoList ) );
			}
			if ( isContentTypeFieldFound ) {
				// The choice list is built from the collected content types, so it can only run
				// after the loop.
				TypeChoiceInfo contentTypeChoiceInfo = ret.ToTypeChoiceInfoFromContentTypeInformations();
				if ( contentTypeChoiceInfo != null && ret.DocLibFieldInfoList != null ) {
					contentTypeChoiceInfo.DisplayName = contentTypeFieldDisplayName;
					contentTypeChoiceInfo.GUID = contentTypeFieldGUID;
					foreach ( DocLibFieldInformation docLibFieldInfo in ret.DocLibFieldInfoList ) {
						if ( docLibFieldInfo.FieldInfoList == null ) {
							continue;
						}
						// The same TypeChoiceInfo instance goes to index 0 of every field list.
						// For example, two content types with three fields each end up with four
						// apiece, and their first items are one shared object.
						docLibFieldInfo.FieldInfoList.Insert( 0, contentTypeChoiceInfo );
					}
				}
			}
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary>リスト定義からDateTime型フィールドのデフォルト値を取得し、表示用の形式に変換して設定します。
		/// </summary>
		/// <param name="dateTimeFieldInfo">フィールド情報</param>
		/// <param name="doclibName">ドキュメントライブラリ名</param>
		void SetDateTimeValues( TypeDateTimeInfo dateTimeFieldInfo, string doclibName ) {
			SPWriteLog.Instance.Debug( "Start" );
			// Starts from the default read from the content-type field tag, which stays in place
			// if the schema has no better value.
			string value = dateTimeFieldInfo.DefaultValue;
			try {
				Lists ls = this.CreateSharePointLists( this.AccountInfo );
				XmlNode list = ls.GetList( doclibName );
				XmlDocument doc = new XmlDocument();
				doc.LoadXml( list.OuterXml );
				foreach ( XmlNode cell in doc.GetElementsByTagName( "Field" ) ) {
					// The GUID is wrapped in braces and compared with ordinal equality, so the
					// schema ID must match Guid's lowercase hyphenated form exactly. A Field
					// without an ID attribute throws here, and the catch below leaves the default
					// unchanged.
					if ( "{" + dateTimeFieldInfo.GUID.ToString() + "}" == cell.Attributes[ "ID" ].Value ) {
						foreach ( XmlNode childNode in cell.ChildNodes ) {
							// The first non-empty Default child wins, and the outer break stops
							// the search after the first matching field.
							if ( childNode.Name == "Default" && !string.IsNullOrEmpty( childNode.InnerXml ) ) {
								value = childNode.InnerXml;
								break;
							}
						}
						break;
					}
				}

				DateTime dateTime;
				// A null provider means the current culture. AdjustToUniversal converts a value
				// carrying an offset to UTC, and text that cannot be parsed is kept unchanged.
				if ( DateTime.TryParse( value, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out dateTime ) ) {
					// The current culture's general format puts the date, then a space, then the
					// time.
					value = dateTime.ToString();
					if ( dateTimeFieldInfo.Format == "DateOnly" ) {
						int startIndexTime = value.IndexOf( ' ' );
						// Index 0 or -1 (a leading space or no space at all) keeps the full text
						// instead of cutting it.
						if ( startIndexTime > 0 ) {
							value = value.Substring( 0, startIndexTime );
						}
					}
				}

				// Both values are set only when every step succeeds; any exception leaves both
				// untouched and skips the End log.
				dateTimeFieldInfo.DefaultValue = value;
				dateTimeFieldInfo.FieldValue = value;
				SPWriteLog.Instance.Debug( "End" );
			} catch {
				//デフォルト値設定に失敗しても致命的な障害ではない。デフォルト値は元の形式のまま動作させる
			}
		}
		#endregion

	}
}
