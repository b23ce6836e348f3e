// Stand-in for the SharePoint server parts that the access library (SPAccessLib) calls: it is NOT
// the real product. This file answers /_vti_bin/UserGroup.asmx (namespace
// http://schemas.microsoft.com/sharepoint/soap/directory/) from the users and groups of site.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace SharePointServer
{
	static class UserGroupService
	{
		const string Ns = Program.DirectoryNs;

		public static string Run( Site site, XmlElement caller, string op, XmlElement req )
		{
			var sb = new StringBuilder();
			using ( XmlWriter w = ListsService.Writer( sb ) ) {
				w.WriteStartElement( op, Ns );
				switch ( op ) {
					case "GetGroupCollectionFromSite":
						w.WriteStartElement( "Groups", Ns );
						foreach ( XmlElement g in site.Groups ) {
							w.WriteStartElement( "Group", Ns );
							foreach ( string a in new[] { "ID", "Name", "Description", "OwnerID", "OwnerIsUser" } ) { w.WriteAttributeString( a, g.GetAttribute( a ) ); }
							w.WriteEndElement();
						}
						w.WriteEndElement();
						break;
					case "GetUserCollectionFromGroup":
						string name = ListsService.P( req, "groupName" );
						XmlElement group = site.Groups.FirstOrDefault( g => string.Equals( g.GetAttribute( "Name" ), name, StringComparison.OrdinalIgnoreCase ) )
							?? throw new SoapFault( 0x80131600, "Group cannot be found. (" + name + ")" );
						var members = group.GetAttribute( "Members" ).Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
						// A group that shows its members only to them denies everyone else (site admins aside).
						if ( Site.Flag( group, "OnlyAllowMembersViewMembership" ) && !members.Contains( caller.GetAttribute( "ID" ) ) && !Site.Flag( caller, "IsSiteAdmin" ) ) {
							throw new SoapFault( ListsService.AccessDenied, "Access denied. You do not have permission to perform this action or access this resource." );
						}
						WriteUsers( w, site.Users.Where( u => members.Contains( u.GetAttribute( "ID" ) ) ) );
						break;
					case "GetUserCollectionFromWeb":
						WriteUsers( w, site.Users );
						break;
					default:
						throw new SoapFault( ListsService.BadArgument, "Unknown operation: " + op );
				}
				w.WriteEndElement();
			}
			return sb.ToString();
		}

		static void WriteUsers( XmlWriter w, IEnumerable<XmlElement> users )
		{
			w.WriteStartElement( "Users", Ns );
			foreach ( XmlElement u in users ) {
				w.WriteStartElement( "User", Ns );
				foreach ( string a in new[] { "ID", "Sid", "Name", "LoginName", "Email", "Notes" } ) { w.WriteAttributeString( a, u.GetAttribute( a ) ); }
				w.WriteAttributeString( "IsSiteAdmin", Site.Flag( u, "IsSiteAdmin" ) ? "True" : "False" );
				// IsDomainGroup is written as False for every user here, while SharePoint gives
				// True for an entry that is a domain group added to the site.
				w.WriteAttributeString( "IsDomainGroup", "False" );
				w.WriteAttributeString( "Flags", "0" );
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}
	}
}
