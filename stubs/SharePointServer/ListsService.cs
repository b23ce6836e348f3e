// Stand-in for the SharePoint server parts that the access library (SPAccessLib) calls: it is NOT
// the real product. This file answers /_vti_bin/lists.asmx (namespace
// http://schemas.microsoft.com/sharepoint/soap/) from the state kept by Site.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace SharePointServer
{
	/// <summary>
	/// Run dispatches one lists.asmx operation by name and writes its answer as an XML fragment
	/// into a string. It reads and changes the lists, items and users that Site holds, and stores
	/// each change through site.Save.
	/// </summary>
	class ListsService
	{
		const string Ns = Program.ListsNs;
		// Error codes of the faults and of UpdateListItems results. 0x810200BF (not checked out, or
		// required fields empty at check-in) and 0x8107218E (overwrite check-in refused) are the two
		// the access library tells apart; the others only carry their text.
		public const uint ListNotFound = 0x82000006, FileNotFound = 0x80070002, NotCheckedOut = 0x810200BF,
			CheckedOutByOther = 0x80070020, OverwriteRefused = 0x8107218E, ItemNotFound = 0x81020016,
			UnknownField = 0x81020014, BadValue = 0x80020005, BadArgument = 0x80070057, AccessDenied = 0x80070005;

		readonly Site site;
		readonly XmlElement user;
		readonly string siteUrl;

		public ListsService( Site site, XmlElement user, string siteUrl )
		{
			this.site = site;
			this.user = user;
			this.siteUrl = siteUrl;
		}

		string UserId => user.GetAttribute( "ID" );

		public static XmlWriter Writer( StringBuilder sb ) =>
			XmlWriter.Create( sb, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment, OmitXmlDeclaration = true } );

		/// <summary>The text of a request parameter ("" when absent).</summary>
		public static string P( XmlElement op, string name ) => Site.Kids( op, name ).FirstOrDefault()?.InnerText ?? "";

		/// <summary>The XML inside a request parameter (e.g. the Query element inside query).</summary>
		static XmlElement PX( XmlElement op, string name ) => Site.Kids( op, name ).FirstOrDefault()?.ChildNodes.OfType<XmlElement>().FirstOrDefault();

		static XmlElement Desc( XmlElement e, string name ) => e == null ? null : e.LocalName == name ? e
			: e.GetElementsByTagName( "*" ).OfType<XmlElement>().FirstOrDefault( x => x.LocalName == name );

		public string Run( string op, XmlElement req )
		{
			var sb = new StringBuilder();
			using ( XmlWriter w = Writer( sb ) ) {
				switch ( op ) {
					case "GetListCollection":
						w.WriteStartElement( "Lists", Ns );
						foreach ( XmlElement l in site.Lists ) { WriteList( w, l, false ); }
						w.WriteEndElement();
						break;
					case "GetList": WriteList( w, List( P( req, "listName" ) ), true ); break;
					case "GetListAndView": GetListAndView( w, req ); break;
					case "GetListItems": GetListItems( w, req ); break;
					case "GetListContentTypes": GetListContentTypes( w, req ); break;
					case "GetListContentType": GetListContentType( w, req ); break;
					case "UpdateListItems": UpdateListItems( w, req ); break;
					// The checkoutToLocal and lastmodified parameters of CheckOutFile are not read
					// in this stub.
					case "CheckOutFile": CheckOut( P( req, "pageUrl" ) ); w.WriteString( "true" ); break;
					case "CheckInFile": CheckIn( P( req, "pageUrl" ), P( req, "comment" ), P( req, "CheckinType" ) ); w.WriteString( "true" ); break;
					// Lists.asmx offers many more operations, such as AddList and DeleteList; any
					// operation not in this switch fails here with BadArgument.
					default: throw new SoapFault( BadArgument, "Unknown operation: " + op );
				}
			}
			return sb.ToString();
		}

		XmlElement List( string name ) => site.FindList( name ) ?? throw new SoapFault( ListNotFound,
			"List does not exist. The page you selected contains a list that does not exist. It may have been deleted by another user. (" + name + ")" );

		static string ListGuid( XmlElement list ) => Site.Guid( list.GetAttribute( "ID" ) ).ToUpperInvariant();

		void WriteList( XmlWriter w, XmlElement list, bool withFields )
		{
			bool lib = list.GetAttribute( "ServerTemplate" ) == "101";
			string url = ( lib ? "/" : "/Lists/" ) + list.GetAttribute( "Title" );
			w.WriteStartElement( "List", Ns );
			w.WriteAttributeString( "DocTemplateUrl", lib ? url + "/Forms/template.dotx" : "" );
			w.WriteAttributeString( "DefaultViewUrl", url + ( lib ? "/Forms/AllItems.aspx" : "/AllItems.aspx" ) );
			w.WriteAttributeString( "ID", ListGuid( list ) );
			w.WriteAttributeString( "Title", list.GetAttribute( "Title" ) );
			w.WriteAttributeString( "Description", list.GetAttribute( "Description" ) );
			w.WriteAttributeString( "Name", ListGuid( list ) );
			w.WriteAttributeString( "BaseType", lib ? "1" : "0" );
			w.WriteAttributeString( "ServerTemplate", list.GetAttribute( "ServerTemplate" ) );
			w.WriteAttributeString( "ItemCount", site.Items( list ).Count.ToString() );
			w.WriteAttributeString( "RequireCheckout", Site.Flag( list, "RequireCheckout" ) ? "True" : "False" );
			w.WriteAttributeString( "EnableVersioning", Site.Flag( list, "EnableVersioning" ) ? "True" : "False" );
			w.WriteAttributeString( "RootFolder", url );
			w.WriteAttributeString( "WebFullUrl", "/" );
			if ( withFields ) {
				w.WriteStartElement( "Fields", Ns );
				foreach ( XmlElement f in site.ListFields( list ) ) { Copy( w, f ); }
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		/// <summary>Writes a definition from site.xml into the answer's namespace; field IDs as "{guid}".</summary>
		static void Copy( XmlWriter w, XmlElement e )
		{
			w.WriteStartElement( e.LocalName, Ns );
			foreach ( XmlAttribute a in e.Attributes ) {
				w.WriteAttributeString( a.LocalName, e.LocalName == "Field" && a.LocalName == "ID" ? Site.Guid( a.Value ) : a.Value );
			}
			foreach ( XmlNode c in e.ChildNodes ) {
				if ( c is XmlElement ce ) { Copy( w, ce ); } else if ( c is XmlText || c is XmlCDataSection ) { w.WriteString( c.Value ); }
			}
			w.WriteEndElement();
		}

		void GetListAndView( XmlWriter w, XmlElement req )
		{
			XmlElement list = List( P( req, "listName" ) );
			string viewId = list.HasAttribute( "DefaultViewID" ) ? list.GetAttribute( "DefaultViewID" ) : list.GetAttribute( "ID" );
			string view = P( req, "viewName" ).Trim();
			if ( view != "" && !( Guid.TryParse( view, out Guid g ) && g == new Guid( viewId ) ) ) {
				throw new SoapFault( BadArgument, "The view does not exist: " + view );
			}
			bool lib = list.GetAttribute( "ServerTemplate" ) == "101";
			w.WriteStartElement( "ListAndView", Ns );
			WriteList( w, list, true );
			w.WriteStartElement( "View", Ns );
			w.WriteAttributeString( "Name", Site.Guid( viewId ).ToUpperInvariant() );
			w.WriteAttributeString( "DefaultView", "TRUE" );
			w.WriteAttributeString( "Type", "HTML" );
			w.WriteAttributeString( "DisplayName", lib ? "All Documents" : "All Items" );
			w.WriteAttributeString( "Url", ( lib ? "" : "Lists/" ) + list.GetAttribute( "Title" ) + ( lib ? "/Forms/AllItems.aspx" : "/AllItems.aspx" ) );
			w.WriteAttributeString( "BaseViewID", "1" );
			w.WriteEndElement();
			w.WriteEndElement();
		}

		void GetListContentTypes( XmlWriter w, XmlElement req )
		{
			XmlElement list = List( P( req, "listName" ) );
			w.WriteStartElement( "ContentTypes", Ns );
			foreach ( XmlElement ct in site.ContentTypes( list ) ) {
				w.WriteStartElement( "ContentType", Ns );
				w.WriteAttributeString( "Name", ct.GetAttribute( "Name" ) );
				w.WriteAttributeString( "ID", ct.GetAttribute( "ID" ) );
				w.WriteAttributeString( "Description", ct.GetAttribute( "Description" ) );
				w.WriteAttributeString( "Scope", siteUrl + "/" + list.GetAttribute( "Title" ) );
				w.WriteAttributeString( "Version", ct.HasAttribute( "Version" ) ? ct.GetAttribute( "Version" ) : "0" );
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		void GetListContentType( XmlWriter w, XmlElement req )
		{
			XmlElement list = List( P( req, "listName" ) );
			string id = P( req, "contentTypeId" );
			XmlElement ct = site.ContentTypes( list ).FirstOrDefault( c => string.Equals( c.GetAttribute( "ID" ), id, StringComparison.OrdinalIgnoreCase ) )
				?? throw new SoapFault( BadArgument, "The content type does not exist in this list: " + id );
			string form = ct.HasAttribute( "DisplayForm" ) ? ct.GetAttribute( "DisplayForm" ) : "DocumentLibraryForm";
			w.WriteStartElement( "ContentType", Ns );
			foreach ( string a in new[] { "ID", "Name", "Group", "Description", "Version" } ) { w.WriteAttributeString( a, ct.GetAttribute( a ) ); }
			w.WriteStartElement( "Folder", Ns );
			w.WriteAttributeString( "TargetName", "Forms/" + ct.GetAttribute( "Name" ) );
			w.WriteEndElement();
			w.WriteStartElement( "Fields", Ns );
			foreach ( XmlElement f in site.FieldsOf( ct ) ) { Copy( w, f ); }
			w.WriteEndElement();
			const string formsNs = "http://schemas.microsoft.com/sharepoint/v3/contenttype/forms";
			w.WriteStartElement( "XmlDocuments", Ns );
			w.WriteStartElement( "XmlDocument", Ns );
			w.WriteAttributeString( "NamespaceURI", formsNs );
			w.WriteStartElement( "FormTemplates", formsNs );
			foreach ( string kind in new[] { "Display", "Edit", "New" } ) { w.WriteElementString( kind, formsNs, form ); }
			w.WriteEndElement();
			w.WriteEndElement();
			w.WriteEndElement();
			w.WriteEndElement();
		}

		void GetListItems( XmlWriter w, XmlElement req )
		{
			XmlElement list = List( P( req, "listName" ) );
			// Scope RecursiveAll: files and folders at any depth; otherwise the items at the library's root.
			bool recursive = string.Equals( Desc( PX( req, "queryOptions" ), "ViewAttributes" )?.GetAttribute( "Scope" ), "RecursiveAll", StringComparison.OrdinalIgnoreCase );
			// Only the Scope view attribute is read. The Query, ViewFields and rowLimit parameters
			// and the Folder query option, which SharePoint applies, are ignored, so every root
			// item (or every item) is returned with all of its attributes.
			var rows = site.Items( list ).Where( i => recursive || Site.Parent( i.GetAttribute( "Path" ) ) == "" ).Select( i => Row( list, i ) ).ToList();

			w.WriteStartElement( "listitems", Ns );
			w.WriteAttributeString( "xmlns", "s", null, "uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882" );
			w.WriteAttributeString( "xmlns", "dt", null, "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882" );
			w.WriteAttributeString( "xmlns", "rs", null, "urn:schemas-microsoft-com:rowset" );
			w.WriteAttributeString( "xmlns", "z", null, "#RowsetSchema" );
			w.WriteStartElement( "rs", "data", "urn:schemas-microsoft-com:rowset" );
			w.WriteAttributeString( "ItemCount", rows.Count.ToString() );
			foreach ( var row in rows ) { WriteRow( w, row ); }
			w.WriteEndElement();
			w.WriteEndElement();
		}

		static void WriteRow( XmlWriter w, List<KeyValuePair<string, string>> row )
		{
			w.WriteStartElement( "z", "row", "#RowsetSchema" );
			foreach ( var a in row ) { w.WriteAttributeString( a.Key, a.Value ); }
			w.WriteEndElement();
		}

		/// <summary>The ows_ attributes of an item, shaped as SharePoint writes them ("id;#" before
		/// lookup style values, "userId;#Name" for users).</summary>
		List<KeyValuePair<string, string>> Row( XmlElement list, XmlElement item )
		{
			var row = new List<KeyValuePair<string, string>>();
			void A( string name, string value ) { if ( row.All( r => r.Key != "ows_" + name ) ) { row.Add( new KeyValuePair<string, string>( "ows_" + name, value ) ); } }
			string id = item.GetAttribute( "ID" ), pre = id + ";#", rel = item.GetAttribute( "Path" ), leaf = Site.Leaf( rel );
			string full = list.GetAttribute( "Title" ) + "/" + rel, parent = Site.Parent( rel );
			bool folder = item.GetAttribute( "Type" ) == "1";
			string ctId = item.GetAttribute( "ContentTypeId" ), checkedOut = item.GetAttribute( "CheckedOutBy" );
			string created = item.GetAttribute( "Created" ), modified = item.GetAttribute( "Modified" );
			string[] version = item.GetAttribute( "Version" ).Split( '.' );
			A( "ID", id );
			A( "ContentTypeId", ctId );
			A( "ContentType", site.ContentTypes( list ).FirstOrDefault( c => c.GetAttribute( "ID" ) == ctId )?.GetAttribute( "Name" ) ?? "" );
			A( "FileLeafRef", pre + leaf );
			A( "FileRef", pre + full );
			A( "FileDirRef", pre + list.GetAttribute( "Title" ) + ( parent == "" ? "" : "/" + parent ) );
			A( "FSObjType", pre + ( folder ? "1" : "0" ) );
			A( "EncodedAbsUrl", siteUrl + "/" + string.Join( "/", full.Split( '/' ).Select( Uri.EscapeDataString ) ) );
			A( "ServerUrl", "/" + full );
			A( "LinkFilename", leaf );
			A( "BaseName", folder ? leaf : Path.GetFileNameWithoutExtension( leaf ) );
			if ( !folder ) {
				string size = new FileInfo( site.DiskPath( list, rel ) ).Length.ToString();
				A( "File_x0020_Type", Path.GetExtension( leaf ).TrimStart( '.' ) );
				A( "FileSizeDisplay", size );
				A( "File_x0020_Size", pre + size );
			}
			A( "Created", created );
			A( "Modified", modified );
			A( "Created_x0020_Date", pre + created );
			A( "Last_x0020_Modified", pre + modified );
			A( "Author", UserRef( item.GetAttribute( "Author" ) ) );
			A( "Editor", UserRef( item.GetAttribute( "Editor" ) ) );
			A( "Created_x0020_By", site.UserById( item.GetAttribute( "Author" ) )?.GetAttribute( "LoginName" ) ?? "" );
			A( "Modified_x0020_By", site.UserById( item.GetAttribute( "Editor" ) )?.GetAttribute( "LoginName" ) ?? "" );
			if ( checkedOut != "" ) {
				A( "CheckoutUser", UserRef( checkedOut ) );
				A( "CheckedOutUserId", pre + checkedOut );
				A( "CheckedOutTitle", pre + site.UserName( checkedOut ) );
				A( "IsCheckedoutToLocal", pre + "0" );
			}
			A( "_UIVersionString", item.GetAttribute( "Version" ) );
			A( "_UIVersion", ( int.Parse( version[ 0 ] ) * 512 + int.Parse( version[ 1 ] ) ).ToString() );
			A( "_Level", checkedOut != "" ? "255" : version[ 1 ] == "0" ? "1" : "2" );
			if ( item.GetAttribute( "CheckinComment" ) != "" ) { A( "_CheckinComment", pre + item.GetAttribute( "CheckinComment" ) ); }
			A( "GUID", item.GetAttribute( "GUID" ) );
			A( "UniqueId", pre + item.GetAttribute( "GUID" ) );
			// A fixed full-rights mask is given to every user, where SharePoint reports the
			// caller's own permissions on the item.
			A( "PermMask", "0x7fffffffffffffff" );
			foreach ( XmlElement v in Site.Kids( item, "Value" ) ) {
				if ( v.InnerText != "" ) { A( v.GetAttribute( "Name" ), v.InnerText ); }
			}
			return row;
		}

		string UserRef( string id ) => id + ";#" + site.UserName( id );

		void UpdateListItems( XmlWriter w, XmlElement req )
		{
			XmlElement list = List( P( req, "listName" ) );
			XmlElement batch = Desc( PX( req, "updates" ), "Batch" ) ?? throw new SoapFault( BadArgument, "updates holds no Batch" );
			bool stopOnError = !string.Equals( batch.GetAttribute( "OnError" ), "Continue", StringComparison.OrdinalIgnoreCase );
			w.WriteStartElement( "Results", Ns );
			foreach ( XmlElement method in Site.Kids( batch, "Method" ) ) {
				w.WriteStartElement( "Result", Ns );
				w.WriteAttributeString( "ID", method.GetAttribute( "ID" ) + "," + method.GetAttribute( "Cmd" ) );
				try {
					XmlElement item = Update( list, method );
					w.WriteElementString( "ErrorCode", Ns, "0x00000000" );
					WriteRow( w, Row( list, item ) );
					w.WriteEndElement();
				} catch ( SoapFault f ) {
					w.WriteElementString( "ErrorCode", Ns, "0x" + f.Code.ToString( "X8" ) );
					w.WriteElementString( "ErrorText", Ns, f.Message );
					w.WriteEndElement();
					if ( stopOnError ) { break; }
				}
			}
			w.WriteEndElement();
		}

		/// <summary>One Cmd="Update": all values are checked first; nothing is stored when one is refused.</summary>
		XmlElement Update( XmlElement list, XmlElement method )
		{
			// SharePoint also accepts Cmd New, Delete and Moderate; this stub handles only Update.
			if ( method.GetAttribute( "Cmd" ) != "Update" ) { throw new SoapFault( BadArgument, "Only Cmd=\"Update\" is supported: " + method.GetAttribute( "Cmd" ) ); }
			var fields = Site.Kids( method, "Field" ).ToList();
			string Fv( string name ) => fields.FirstOrDefault( f => f.GetAttribute( "Name" ) == name )?.InnerText;
			XmlElement item = site.Items( list ).FirstOrDefault( i => i.GetAttribute( "ID" ) == ( Fv( "ID" ) ?? "" ).Trim() );
			string fileRef = Fv( "FileRef" );
			if ( item != null && fileRef != null && fileRef.Trim() != "" ) {
				XmlElement refList = site.ResolveUrl( fileRef.Contains( "://" ) || fileRef.StartsWith( "/" ) ? fileRef : "/" + fileRef, out string rel );
				if ( refList != list || rel != item.GetAttribute( "Path" ) ) { item = null; }
			}
			if ( item == null ) { throw new SoapFault( ItemNotFound, "Item does not exist. It may have been deleted by another user." ); }
			CheckEditable( list, item, fileRef ?? list.GetAttribute( "Title" ) + "/" + item.GetAttribute( "Path" ) );

			var listFields = site.ListFields( list );
			var changes = new List<KeyValuePair<string, string>>();
			string newCt = null;
			foreach ( XmlElement f in fields ) {
				string name = f.GetAttribute( "Name" ), value = f.InnerText;
				if ( name == "ID" || name == "FileRef" ) { continue; }
				if ( name == "ContentType" || name == "ContentTypeId" ) {
					newCt = site.ContentTypes( list ).FirstOrDefault( c => c.GetAttribute( name == "ContentType" ? "Name" : "ID" ) == value )?.GetAttribute( "ID" )
						?? throw new SoapFault( BadValue, "The content type \"" + value + "\" is not in the list " + list.GetAttribute( "Title" ) + "." );
					continue;
				}
				if ( name == "FileLeafRef" ) {
					// SharePoint renames a file when FileLeafRef changes; this stub accepts only
					// the file's current name.
					if ( value != Site.Leaf( item.GetAttribute( "Path" ) ) ) { throw new SoapFault( BadArgument, "Renaming a file is not supported here." ); }
					continue;
				}
				XmlElement def = listFields.FirstOrDefault( d => d.GetAttribute( "Name" ) == name )
					?? throw new SoapFault( UnknownField, "One or more field types are not installed properly. Go to the list settings page to delete these fields. (" + name + ")" );
				if ( def.GetAttribute( "Type" ) == "Computed" || Site.Flag( def, "ReadOnly" ) ) { throw new SoapFault( BadArgument, "The field \"" + name + "\" is read-only." ); }
				changes.Add( new KeyValuePair<string, string>( name, Normalize( def, value ) ) );
			}
			foreach ( var c in changes ) { Site.SetValue( item, c.Key, c.Value ); }
			if ( newCt != null ) { item.SetAttribute( "ContentTypeId", newCt ); }
			item.SetAttribute( "Editor", UserId );
			item.SetAttribute( "Modified", Site.Now() );
			site.Save();
			return item;
		}

		/// <summary>A value checked against its field type and stored in one spelling.</summary>
		string Normalize( XmlElement def, string value )
		{
			string type = def.GetAttribute( "Type" ), name = def.GetAttribute( "Name" );
			value = value ?? "";
			if ( value.Trim() == "" ) { return ""; }
			SoapFault Bad( string what ) => new SoapFault( BadValue, "Invalid " + what + " value for the field \"" + name + "\": " + value );
			switch ( type ) {
				case "Number":
				case "Currency":
				case "Integer":
					if ( !double.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d ) ) { throw Bad( "number" ); }
					if ( ( def.HasAttribute( "Min" ) && d < double.Parse( def.GetAttribute( "Min" ), CultureInfo.InvariantCulture ) )
						|| ( def.HasAttribute( "Max" ) && d > double.Parse( def.GetAttribute( "Max" ), CultureInfo.InvariantCulture ) ) ) { throw Bad( "out of range number" ); }
					return value.Trim();
				case "DateTime":
					// The client sends local time with a literal "Z"; it is kept as written.
					if ( !DateTime.TryParse( value.Trim().TrimEnd( 'Z' ), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t ) ) { throw Bad( "date" ); }
					return t.ToString( "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture );
				case "Boolean":
					string b = value.Trim().ToUpperInvariant();
					if ( b == "1" || b == "TRUE" || b == "YES" ) { return "1"; }
					if ( b == "0" || b == "FALSE" || b == "NO" ) { return "0"; }
					throw Bad( "Yes/No" );
				case "Text":
					if ( int.TryParse( def.GetAttribute( "MaxLength" ), out int max ) && value.Length > max ) { throw Bad( "too long text" ); }
					return value;
				case "User":
				case "UserMulti":
					// "id;#name;#id;#name..." (or a bare id): each id must be a user of the site.
					string[] parts = value.Split( new[] { ";#" }, StringSplitOptions.None );
					for ( int i = 0; i < parts.Length; i += 2 ) {
						if ( parts[ i ] != "" && site.UserById( parts[ i ] ) == null ) { throw Bad( "user" ); }
					}
					return value;
				default:
					return value;
			}
		}

		XmlElement FileItem( string pageUrl, out XmlElement list )
		{
			list = site.ResolveUrl( pageUrl, out string rel );
			XmlElement item = list == null ? null : site.FindItem( list, rel, false );
			return item ?? throw new SoapFault( FileNotFound, "File Not Found. (" + pageUrl + ")" );
		}

		/// <summary>Refuses changes to a file checked out to someone else, or not checked out in a
		/// library that requires check-out.</summary>
		void CheckEditable( XmlElement list, XmlElement item, string url )
		{
			string by = item.GetAttribute( "CheckedOutBy" );
			if ( by != "" && by != UserId ) {
				throw new SoapFault( CheckedOutByOther, "The file \"" + url + "\" is checked out for editing by " + site.UserName( by ) + "." );
			}
			if ( by == "" && item.GetAttribute( "Type" ) == "0" && Site.Flag( list, "RequireCheckout" ) ) {
				throw new SoapFault( NotCheckedOut, "The file \"" + url + "\" is not checked out. You must first check out this document before making changes." );
			}
		}

		void CheckOut( string pageUrl )
		{
			XmlElement item = FileItem( pageUrl, out XmlElement list );
			string by = item.GetAttribute( "CheckedOutBy" );
			if ( by != "" && by != UserId ) {
				throw new SoapFault( CheckedOutByOther, "The file \"" + pageUrl + "\" is checked out for editing by " + site.UserName( by ) + "." );
			}
			item.SetAttribute( "CheckedOutBy", UserId );
			site.Save();
		}

		void CheckIn( string pageUrl, string comment, string checkinType )
		{
			XmlElement item = FileItem( pageUrl, out XmlElement list );
			string by = item.GetAttribute( "CheckedOutBy" );
			if ( by == "" ) {
				throw new SoapFault( NotCheckedOut, "The file \"" + pageUrl + "\" is not checked out. You must first check out this document before making changes." );
			}
			CheckEditable( list, item, pageUrl );
			if ( !int.TryParse( checkinType, out int type ) || type < 0 || type > 2 ) { throw new SoapFault( BadArgument, "CheckinType must be 0, 1 or 2: " + checkinType ); }
			XmlElement ct = site.ContentTypes( list ).FirstOrDefault( c => c.GetAttribute( "ID" ) == item.GetAttribute( "ContentTypeId" ) );
			var missing = ct == null ? new List<string>() : site.FieldsOf( ct )
				.Where( f => Site.Flag( f, "Required" ) && f.GetAttribute( "Type" ) != "Computed" && f.GetAttribute( "Name" ) != "FileLeafRef"
					&& Site.Value( item, f.GetAttribute( "Name" ) ) == "" )
				.Select( f => f.GetAttribute( "DisplayName" ) ).ToList();
			if ( missing.Count > 0 ) {
				throw new SoapFault( NotCheckedOut, "The file \"" + pageUrl + "\" cannot be checked in: required fields are empty: " + string.Join( ", ", missing ) + "." );
			}
			if ( type == 2 && Site.Flag( list, "EnableVersioning" ) ) {
				throw new SoapFault( OverwriteRefused, "An overwrite check-in is not allowed in the list " + list.GetAttribute( "Title" ) + " because versioning is enabled." );
			}
			string[] v = item.GetAttribute( "Version" ).Split( '.' );
			int major = int.Parse( v[ 0 ] ), minor = int.Parse( v[ 1 ] );
			// 0 minor: x.y+1; 1 major: x+1.0; 2 overwrite: the version stays (a first draft 0.y becomes 1.0).
			if ( type == 1 || ( type == 2 && major == 0 ) ) { major++; minor = 0; } else if ( type == 0 ) { minor++; }
			item.SetAttribute( "Version", major + "." + minor );
			item.SetAttribute( "CheckedOutBy", "" );
			item.SetAttribute( "CheckinComment", comment ?? "" );
			site.Save();
		}
	}
}
