// Stand-in for the SharePoint server parts that the access library (SPAccessLib) calls: it is NOT
// the real product. This file holds the site: site.xml (users, groups, fields, content types,
// lists; read as written), state.xml (items of each library: ID, GUID, content type, field values,
// check-out state, version; written back on change) and one folder per document library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace SharePointServer
{
	class Site
	{
		readonly string root;
		readonly XmlDocument def = new XmlDocument();
		readonly XmlDocument state = new XmlDocument();

		public Site( string root )
		{
			this.root = root;
			def.Load( Path.Combine( root, "site.xml" ) );
			string statePath = Path.Combine( root, "state.xml" );
			if ( File.Exists( statePath ) ) { state.Load( statePath ); } else { state.LoadXml( "<State/>" ); }
		}

		public void Save() => state.Save( Path.Combine( root, "state.xml" ) );

		public static IEnumerable<XmlElement> Kids( XmlNode parent, string name ) =>
			parent == null ? Enumerable.Empty<XmlElement>() : parent.ChildNodes.OfType<XmlElement>().Where( e => e.LocalName == name );

		public IEnumerable<XmlElement> Users => Kids( def.DocumentElement[ "Users" ], "User" );
		public IEnumerable<XmlElement> Groups => Kids( def.DocumentElement[ "Groups" ], "Group" );
		public IEnumerable<XmlElement> Lists => Kids( def.DocumentElement[ "Lists" ], "List" );

		public XmlElement UserById( string id ) => Users.FirstOrDefault( u => u.GetAttribute( "ID" ) == id );
		public string UserName( string id ) => UserById( id )?.GetAttribute( "Name" ) ?? "";

		/// <summary>"i:0#.w|spdemo\alice", "SPDEMO\alice" and "alice" all give "alice".</summary>
		public static string ShortLogin( string login )
		{
			login = login.Substring( login.LastIndexOf( '|' ) + 1 );
			return login.Substring( login.LastIndexOf( '\\' ) + 1 ).ToLowerInvariant();
		}

		/// <summary>Checks Basic credentials against the users of site.xml (the domain part is ignored).</summary>
		public XmlElement Authenticate( string header )
		{
			if ( header == null || !header.StartsWith( "Basic ", StringComparison.OrdinalIgnoreCase ) ) { return null; }
			string cred;
			try { cred = Encoding.UTF8.GetString( Convert.FromBase64String( header.Substring( 6 ).Trim() ) ); } catch ( FormatException ) { return null; }
			int colon = cred.IndexOf( ':' );
			if ( colon < 0 ) { return null; }
			string name = ShortLogin( cred.Substring( 0, colon ) ), password = cred.Substring( colon + 1 );
			// Passwords are compared as plain text with the Password attribute in site.xml, and
			// only the part after any claims or domain prefix must match. SharePoint checks
			// credentials through its authentication provider instead.
			return Users.FirstOrDefault( u => ShortLogin( u.GetAttribute( "LoginName" ) ) == name && u.GetAttribute( "Password" ) == password );
		}

		public static bool Flag( XmlElement e, string attribute ) => string.Equals( e.GetAttribute( attribute ), "TRUE", StringComparison.OrdinalIgnoreCase );

		/// <summary>"{6f9204d3-...}" (lower case, braces) from any GUID spelling.</summary>
		public static string Guid( string text ) => new Guid( text ).ToString( "B" );

		/// <summary>A list by its title or its ID (GUID with or without braces, any case).</summary>
		public XmlElement FindList( string nameOrId )
		{
			nameOrId = ( nameOrId ?? "" ).Trim();
			bool isGuid = System.Guid.TryParse( nameOrId, out Guid g );
			return Lists.FirstOrDefault( l => isGuid ? new Guid( l.GetAttribute( "ID" ) ) == g
				: string.Equals( l.GetAttribute( "Title" ), nameOrId, StringComparison.OrdinalIgnoreCase ) );
		}

		/// <summary>A document library (template 101) by its folder name, which is its title.</summary>
		public XmlElement FindLibraryByFolder( string folder ) => Lists.FirstOrDefault( l => l.GetAttribute( "ServerTemplate" ) == "101"
			&& string.Equals( l.GetAttribute( "Title" ), folder, StringComparison.OrdinalIgnoreCase ) );

		public List<XmlElement> ContentTypes( XmlElement list ) => list.GetAttribute( "ContentTypes" ).Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries )
			.Select( id => Kids( def.DocumentElement[ "ContentTypes" ], "ContentType" ).FirstOrDefault( c => c.GetAttribute( "ID" ) == id ) )
			.Where( c => c != null ).ToList();

		public XmlElement Field( string name ) => Kids( def.DocumentElement[ "Fields" ], "Field" ).FirstOrDefault( f => f.GetAttribute( "Name" ) == name );

		public List<XmlElement> FieldsOf( XmlElement contentType ) => contentType.GetAttribute( "Fields" ).Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries )
			.Select( Field ).Where( f => f != null ).ToList();

		/// <summary>The list's fields: those of all its content types, each once.</summary>
		public List<XmlElement> ListFields( XmlElement list ) => ContentTypes( list ).SelectMany( FieldsOf ).Distinct().ToList();

		public static bool IsFolderType( string contentTypeId ) => contentTypeId.StartsWith( "0x0120", StringComparison.OrdinalIgnoreCase );

		/// <summary>
		/// A library's disk folder, and so its URL folder, is always its Title. In SharePoint, a
		/// library's URL folder is fixed when it is created and can differ from a later title.
		/// </summary>
		public string DiskPath( XmlElement list, string rel ) =>
			Path.Combine( root, list.GetAttribute( "Title" ), rel.Replace( '/', Path.DirectorySeparatorChar ) );

		public static string Parent( string rel ) => rel.Contains( "/" ) ? rel.Substring( 0, rel.LastIndexOf( '/' ) ) : "";
		public static string Leaf( string rel ) => rel.Substring( rel.LastIndexOf( '/' ) + 1 );
		public static bool IsHiddenName( string name ) => name.StartsWith( "." ) || name.Equals( "Forms", StringComparison.OrdinalIgnoreCase );
		public static string Now() => DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture );

		/// <summary>The items of a library, brought in line with the folder on disk first: files and
		/// folders that appeared get a new ID (and the list's first content type), vanished ones go.</summary>
		public List<XmlElement> Items( XmlElement list )
		{
			XmlElement sl = Kids( state.DocumentElement, "List" ).FirstOrDefault( e => e.GetAttribute( "ID" ) == list.GetAttribute( "ID" ) );
			if ( sl == null ) {
				sl = ( XmlElement )state.DocumentElement.AppendChild( state.CreateElement( "List" ) );
				sl.SetAttribute( "ID", list.GetAttribute( "ID" ) );
				sl.SetAttribute( "Title", list.GetAttribute( "Title" ) );
				sl.SetAttribute( "NextID", "1" );
			}
			var disk = new List<KeyValuePair<string, bool>>();
			// Items are rebuilt from the files on disk on every call. SharePoint keeps items in
			// its content database and does not pick up files that are placed in a folder outside
			// it.
			if ( list.GetAttribute( "ServerTemplate" ) == "101" && Directory.Exists( DiskPath( list, "" ) ) ) { Walk( DiskPath( list, "" ), "", disk ); }
			bool changed = false;
			foreach ( XmlElement item in Kids( sl, "Item" ).ToList() ) {
				if ( !disk.Contains( new KeyValuePair<string, bool>( item.GetAttribute( "Path" ), item.GetAttribute( "Type" ) == "1" ) ) ) {
					sl.RemoveChild( item );
					changed = true;
				}
			}
			foreach ( var d in disk ) {
				if ( Kids( sl, "Item" ).Any( i => i.GetAttribute( "Path" ) == d.Key ) ) { continue; }
				string time = ( d.Value ? Directory.GetLastWriteTime( DiskPath( list, d.Key ) ) : File.GetLastWriteTime( DiskPath( list, d.Key ) ) )
					.ToString( "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture );
				XmlElement ct = ContentTypes( list ).FirstOrDefault( c => IsFolderType( c.GetAttribute( "ID" ) ) == d.Value );
				XmlElement item = ( XmlElement )sl.AppendChild( state.CreateElement( "Item" ) );
				item.SetAttribute( "ID", sl.GetAttribute( "NextID" ) );
				sl.SetAttribute( "NextID", ( int.Parse( sl.GetAttribute( "NextID" ) ) + 1 ).ToString() );
				item.SetAttribute( "Path", d.Key );
				item.SetAttribute( "Type", d.Value ? "1" : "0" );
				item.SetAttribute( "GUID", System.Guid.NewGuid().ToString( "B" ) );
				item.SetAttribute( "ContentTypeId", ct != null ? ct.GetAttribute( "ID" ) : ( d.Value ? "0x0120" : "0x0101" ) );
				item.SetAttribute( "Created", time );
				item.SetAttribute( "Modified", time );
				item.SetAttribute( "Author", Users.First().GetAttribute( "ID" ) );
				item.SetAttribute( "Editor", Users.First().GetAttribute( "ID" ) );
				item.SetAttribute( "Version", "1.0" );
				changed = true;
			}
			if ( changed ) { Save(); }
			return Kids( sl, "Item" ).OrderBy( i => int.Parse( i.GetAttribute( "ID" ) ) ).ToList();
		}

		static void Walk( string dir, string rel, List<KeyValuePair<string, bool>> found )
		{
			foreach ( string sub in Directory.GetDirectories( dir ).OrderBy( s => s, StringComparer.Ordinal ) ) {
				string name = Path.GetFileName( sub );
				if ( IsHiddenName( name ) ) { continue; }
				found.Add( new KeyValuePair<string, bool>( rel + name, true ) );
				Walk( sub, rel + name + "/", found );
			}
			foreach ( string file in Directory.GetFiles( dir ).OrderBy( s => s, StringComparer.Ordinal ) ) {
				if ( !IsHiddenName( Path.GetFileName( file ) ) ) { found.Add( new KeyValuePair<string, bool>( rel + Path.GetFileName( file ), false ) ); }
			}
		}

		public XmlElement FindItem( XmlElement list, string rel, bool folder ) =>
			Items( list ).FirstOrDefault( i => i.GetAttribute( "Path" ) == rel && ( i.GetAttribute( "Type" ) == "1" ) == folder );

		/// <summary>The library and the path inside it of an absolute or server-relative URL.</summary>
		public XmlElement ResolveUrl( string url, out string rel )
		{
			string p = url ?? "";
			int scheme = p.IndexOf( "://", StringComparison.Ordinal );
			if ( scheme >= 0 ) {
				int slash = p.IndexOf( '/', scheme + 3 );
				p = slash < 0 ? "" : p.Substring( slash );
			}
			string[] segs = Uri.UnescapeDataString( p ).Trim( '/' ).Split( '/' );
			rel = string.Join( "/", segs, 1, segs.Length - 1 );
			return FindLibraryByFolder( segs[ 0 ] );
		}

		public static string Value( XmlElement item, string name ) =>
			Kids( item, "Value" ).FirstOrDefault( v => v.GetAttribute( "Name" ) == name )?.InnerText ?? "";

		public static void SetValue( XmlElement item, string name, string value )
		{
			XmlElement v = Kids( item, "Value" ).FirstOrDefault( e => e.GetAttribute( "Name" ) == name );
			if ( v == null ) {
				v = ( XmlElement )item.AppendChild( item.OwnerDocument.CreateElement( "Value" ) );
				v.SetAttribute( "Name", name );
			}
			v.InnerText = value;
		}
	}
}
