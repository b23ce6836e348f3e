// Stand-in for the SharePoint server parts that the access library (SPAccessLib) calls: it is NOT
// the real product. A small HttpListener program that serves /_vti_bin/lists.asmx,
// /_vti_bin/UserGroup.asmx and PUT of library files, with Basic authentication, from the
// site kept in a data folder (site.xml, state.xml and one folder per document library).
// Usage: SharePointServer.exe <port> <dataFolder>
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace SharePointServer
{
	/// <summary>A SOAP fault with a SharePoint style hex error code.</summary>
	class SoapFault : Exception
	{
		public readonly uint Code;
		public SoapFault( uint code, string message ) : base( message ) { Code = code; }
	}

	static class Program
	{
		const string SoapEnvNs = "http://schemas.xmlsoap.org/soap/envelope/";
		public const string ListsNs = "http://schemas.microsoft.com/sharepoint/soap/";
		public const string DirectoryNs = "http://schemas.microsoft.com/sharepoint/soap/directory/";

		static int Main( string[] args )
		{
			if ( args.Length < 2 || !int.TryParse( args[ 0 ], out int port ) ) {
				Console.Error.WriteLine( "usage: SharePointServer.exe <port> <dataFolder>" );
				return 2;
			}
			string data = Path.GetFullPath( args[ 1 ] );
			if ( !File.Exists( Path.Combine( data, "site.xml" ) ) ) {
				Console.Error.WriteLine( "no site.xml in " + data );
				return 2;
			}
			var listener = new HttpListener();
			listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
			listener.Start();
			Console.WriteLine( "SharePoint stand-in listening on http://127.0.0.1:" + port + "/ (data: " + data + ")" );
			// One request at a time: the state on disk needs no locking.
			while ( true ) {
				HttpListenerContext ctx = listener.GetContext();
				try {
					Handle( ctx, data );
				} catch ( Exception e ) {
					Console.Error.WriteLine( e );
					try { Send( ctx, 500, "text/plain", e.Message ); } catch { }
				}
			}
		}

		static void Handle( HttpListenerContext ctx, string data )
		{
			HttpListenerRequest req = ctx.Request;
			byte[] body;
			using ( var ms = new MemoryStream() ) { req.InputStream.CopyTo( ms ); body = ms.ToArray(); }
			var site = new Site( data );
			XmlElement user = site.Authenticate( req.Headers[ "Authorization" ] );
			Console.WriteLine( req.HttpMethod + " " + req.Url.PathAndQuery + " [" + ( user == null ? "-" : user.GetAttribute( "LoginName" ) ) + "]" );
			if ( user == null ) {
				// Only a Basic challenge is sent here; SharePoint offers Basic only where the web
				// application enables it, usually alongside NTLM or Negotiate.
				ctx.Response.AddHeader( "WWW-Authenticate", "Basic realm=\"SharePoint\"" );
				Send( ctx, 401, "text/plain", "401 UNAUTHORIZED" );
				return;
			}
			string siteUrl = req.Url.GetLeftPart( UriPartial.Authority );
			string path = Uri.UnescapeDataString( req.Url.AbsolutePath );
			if ( req.HttpMethod == "POST" && path.Equals( "/_vti_bin/lists.asmx", StringComparison.OrdinalIgnoreCase ) ) {
				Soap( ctx, body, ListsNs, ( op, p ) => new ListsService( site, user, siteUrl ).Run( op, p ) );
			} else if ( req.HttpMethod == "POST" && path.Equals( "/_vti_bin/UserGroup.asmx", StringComparison.OrdinalIgnoreCase ) ) {
				Soap( ctx, body, DirectoryNs, ( op, p ) => UserGroupService.Run( site, user, op, p ) );
			} else if ( req.HttpMethod == "PUT" ) {
				Put( ctx, site, user, path, body );
			} else {
				// Any other request, including a GET of a library file, gets 405 in this stub,
				// while SharePoint would serve the file or page.
				Send( ctx, 405, "text/plain", "method not allowed" );
			}
		}

		/// <summary>Parses a SOAP 1.1 request, runs the operation and writes the answer or a fault.</summary>
		static void Soap( HttpListenerContext ctx, byte[] body, string ns, Func<string, XmlElement, string> run )
		{
			string op = null;
			XmlElement opElement = null;
			try {
				var doc = new XmlDocument();
				doc.LoadXml( Encoding.UTF8.GetString( body ) );
				foreach ( XmlNode n in doc.DocumentElement.ChildNodes ) {
					if ( n is XmlElement b && b.LocalName == "Body" ) {
						foreach ( XmlNode c in b.ChildNodes ) {
							if ( c is XmlElement e ) { opElement = e; break; }
						}
					}
				}
				op = opElement != null ? opElement.LocalName : ( ctx.Request.Headers[ "SOAPAction" ] ?? "" ).Trim( '"' );
				op = op.Substring( op.LastIndexOf( '/' ) + 1 );
				string content = run( op, opElement );
				SendXml( ctx, 200, "<" + op + "Response xmlns=\"" + ns + "\"><" + op + "Result>" + content + "</" + op + "Result></" + op + "Response>" );
			} catch ( Exception e ) {
				uint code = e is SoapFault f ? f.Code : 0x80004005;
				if ( !( e is SoapFault ) ) { Console.Error.WriteLine( e ); }
				Console.WriteLine( "  fault 0x" + code.ToString( "X8" ) + " " + e.Message );
				SendXml( ctx, 500, "<soap:Fault><faultcode>soap:Server</faultcode>"
					+ "<faultstring>Exception of type 'Microsoft.SharePoint.SoapServer.SoapServerException' was thrown.</faultstring>"
					+ "<detail><errorstring xmlns=\"" + ListsNs + "\">" + Esc( e.Message ) + "</errorstring>"
					+ "<errorcode xmlns=\"" + ListsNs + "\">0x" + code.ToString( "X8" ) + "</errorcode></detail></soap:Fault>" );
			}
		}

		static void SendXml( HttpListenerContext ctx, int status, string bodyContent )
		{
			Send( ctx, status, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapEnvNs
				+ "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
				+ bodyContent + "</soap:Body></soap:Envelope>" );
		}

		/// <summary>PUT /library/folder/file: stores the bytes; 409 when the folder does not exist.</summary>
		static void Put( HttpListenerContext ctx, Site site, XmlElement user, string path, byte[] body )
		{
			string[] segs = path.Trim( '/' ).Split( '/' );
			XmlElement list = segs.Length >= 2 ? site.FindLibraryByFolder( segs[ 0 ] ) : null;
			string rel = string.Join( "/", segs, 1, segs.Length - 1 );
			if ( Array.Exists( segs, s => s == ".." || s == "." || s == "" ) ) {
				Send( ctx, 400, "text/plain", "bad path" );
				return;
			}
			string parent = rel.Contains( "/" ) ? rel.Substring( 0, rel.LastIndexOf( '/' ) ) : "";
			if ( list == null || !Directory.Exists( site.DiskPath( list, parent ) ) || Directory.Exists( site.DiskPath( list, rel ) )
				|| Site.IsHiddenName( segs[ segs.Length - 1 ] ) ) {
				Send( ctx, 409, "text/plain", "409 CONFLICT: the folder does not exist" );
				return;
			}
			XmlElement item = site.FindItem( list, rel, false );
			string checkedOut = item != null ? item.GetAttribute( "CheckedOutBy" ) : "";
			if ( item != null && checkedOut != "" && checkedOut != user.GetAttribute( "ID" ) ) {
				Send( ctx, 423, "text/plain", "423 LOCKED: checked out by " + site.UserName( checkedOut ) );
				return;
			}
			if ( item != null && checkedOut == "" && Site.Flag( list, "RequireCheckout" ) ) {
				Send( ctx, 423, "text/plain", "423 LOCKED: the file must be checked out first" );
				return;
			}
			File.WriteAllBytes( site.DiskPath( list, rel ), body );
			bool created = item == null;
			item = item ?? site.FindItem( list, rel, false );
			if ( created ) {
				item.SetAttribute( "Author", user.GetAttribute( "ID" ) );
				item.SetAttribute( "Created", Site.Now() );
				// A new file in a library that requires check-out stays checked out to its creator
				// until the first check-in, as in SharePoint.
				if ( Site.Flag( list, "RequireCheckout" ) ) {
					item.SetAttribute( "CheckedOutBy", user.GetAttribute( "ID" ) );
					item.SetAttribute( "Version", "0.1" );
				}
			}
			item.SetAttribute( "Editor", user.GetAttribute( "ID" ) );
			item.SetAttribute( "Modified", Site.Now() );
			site.Save();
			Send( ctx, created ? 201 : 200, "text/plain", created ? "201 CREATED" : "200 OK" );
		}

		static void Send( HttpListenerContext ctx, int status, string type, string text )
		{
			SendBytes( ctx, status, type, Encoding.UTF8.GetBytes( text ) );
		}

		static void SendBytes( HttpListenerContext ctx, int status, string type, byte[] bytes )
		{
			HttpListenerResponse r = ctx.Response;
			r.StatusCode = status;
			r.ContentType = type;
			r.ContentLength64 = bytes.Length;
			r.OutputStream.Write( bytes, 0, bytes.Length );
			r.Close();
		}

		public static string Esc( string s ) => System.Security.SecurityElement.Escape( s ?? "" );
	}
}
