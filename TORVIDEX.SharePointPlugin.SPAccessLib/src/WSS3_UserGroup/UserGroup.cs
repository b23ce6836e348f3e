using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_UserGroup {
	/// <summary>Client of the SharePoint UserGroup web service (SiteUrl + "/_vti_bin/UserGroup.asmx"),
	/// written by hand with only the operations this library calls.
	/// <para>SOAP 1.1, document/literal, wrapped, namespace
	/// "http://schemas.microsoft.com/sharepoint/soap/directory/": header SOAPAction:
	/// "http://schemas.microsoft.com/sharepoint/soap/directory/&lt;Operation&gt;", request body
	/// &lt;Operation&gt; with one child per parameter, reply &lt;OperationResponse&gt;&lt;OperationResult&gt;…; the
	/// element inside OperationResult is returned. A denial must be a SOAP fault or an HTTP 401.</para>
	/// <list type="bullet">
	/// <item>GetGroupCollectionFromSite() → &lt;GetGroupCollectionFromSite&gt;&lt;Groups&gt;&lt;Group ID Name Description/&gt;…</item>
	/// <item>GetUserCollectionFromGroup(groupName) → &lt;GetUserCollectionFromGroup&gt;&lt;Users&gt;&lt;User ID Sid Name LoginName IsDomainGroup/&gt;…</item>
	/// <item>GetUserCollectionFromWeb() → &lt;GetUserCollectionFromWeb&gt;&lt;Users&gt;&lt;User ID Sid Name LoginName IsDomainGroup/&gt;…</item>
	/// </list>
	/// </summary>
	[WebServiceBinding( Name = "UserGroupSoap", Namespace = UserGroup.SoapNamespace )]
	public class UserGroup : SoapHttpClientProtocol {
		private const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/";

		[SoapDocumentMethod( SoapNamespace + "GetGroupCollectionFromSite", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetGroupCollectionFromSite() {
			object[] results = this.Invoke( "GetGroupCollectionFromSite", new object[ 0 ] );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "GetUserCollectionFromGroup", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetUserCollectionFromGroup( string groupName ) {
			object[] results = this.Invoke( "GetUserCollectionFromGroup", new object[] { groupName } );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "GetUserCollectionFromWeb", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetUserCollectionFromWeb() {
			object[] results = this.Invoke( "GetUserCollectionFromWeb", new object[ 0 ] );
			return ( XmlNode )results[ 0 ];
		}
	}
}
