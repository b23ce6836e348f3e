using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_Lists {
	/// <summary>Client of the SharePoint Lists web service (SiteUrl + "/_vti_bin/lists.asmx"),
	/// written by hand with only the operations this library calls.
	/// <para>SOAP 1.1, document/literal, wrapped. Every request is POSTed with the header
	/// SOAPAction: "http://schemas.microsoft.com/sharepoint/soap/&lt;Operation&gt;", and its body holds
	/// &lt;Operation xmlns="http://schemas.microsoft.com/sharepoint/soap/"&gt; with one child element per
	/// parameter, named as the parameter (a null argument leaves its element out). The reply body is
	/// &lt;OperationResponse&gt;&lt;OperationResult&gt;…&lt;/OperationResult&gt;&lt;/OperationResponse&gt; in the same
	/// namespace; for an XmlNode result the element inside OperationResult is returned.</para>
	/// <list type="bullet">
	/// <item>GetListCollection() → &lt;Lists&gt;&lt;List ID Title ServerTemplate …/&gt;…&lt;/Lists&gt;</item>
	/// <item>GetListItems(listName, viewName, query, viewFields, rowLimit, queryOptions, webID) → &lt;listitems&gt;&lt;rs:data&gt;&lt;z:row ows_…/&gt;…; z = "#RowsetSchema"</item>
	/// <item>GetList(listName) → &lt;List ID RequireCheckout …&gt;&lt;Fields&gt;&lt;Field ID="{guid}"&gt;&lt;Default&gt;…</item>
	/// <item>GetListAndView(listName, viewName) → &lt;ListAndView&gt;&lt;List Name="{list id}"/&gt;&lt;View Name="{view id}"/&gt;&lt;/ListAndView&gt;</item>
	/// <item>GetListContentTypes(listName, contentTypeId) → &lt;ContentTypes&gt;&lt;ContentType ID Name …/&gt;…</item>
	/// <item>GetListContentType(listName, contentTypeId) → &lt;ContentType …&gt;&lt;Fields&gt;&lt;Field …/&gt;…&lt;/Fields&gt;&lt;XmlDocuments&gt;…&lt;Display&gt;DocumentLibraryForm&lt;/Display&gt;…</item>
	/// <item>UpdateListItems(listName, updates) — updates holds &lt;Batch&gt; → &lt;Results&gt;&lt;Result ID="1,Update"&gt;&lt;ErrorCode&gt;0x00000000&lt;/ErrorCode&gt;…</item>
	/// <item>CheckOutFile(pageUrl, checkoutToLocal, lastmodified) → boolean</item>
	/// <item>CheckInFile(pageUrl, comment, CheckinType) → boolean</item>
	/// </list>
	/// </summary>
	[WebServiceBinding( Name = "ListsSoap", Namespace = Lists.SoapNamespace )]
	public class Lists : SoapHttpClientProtocol {
		private const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

		[SoapDocumentMethod( SoapNamespace + "GetListCollection", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetListCollection() {
			object[] results = this.Invoke( "GetListCollection", new object[ 0 ] );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "GetListItems", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetListItems( string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID ) {
			object[] results = this.Invoke( "GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions, webID } );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "GetList", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetList( string listName ) {
			object[] results = this.Invoke( "GetList", new object[] { listName } );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "GetListAndView", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetListAndView( string listName, string viewName ) {
			object[] results = this.Invoke( "GetListAndView", new object[] { listName, viewName } );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "GetListContentTypes", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetListContentTypes( string listName, string contentTypeId ) {
			object[] results = this.Invoke( "GetListContentTypes", new object[] { listName, contentTypeId } );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "GetListContentType", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode GetListContentType( string listName, string contentTypeId ) {
			object[] results = this.Invoke( "GetListContentType", new object[] { listName, contentTypeId } );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "UpdateListItems", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public XmlNode UpdateListItems( string listName, XmlNode updates ) {
			object[] results = this.Invoke( "UpdateListItems", new object[] { listName, updates } );
			return ( XmlNode )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "CheckOutFile", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public bool CheckOutFile( string pageUrl, string checkoutToLocal, string lastmodified ) {
			object[] results = this.Invoke( "CheckOutFile", new object[] { pageUrl, checkoutToLocal, lastmodified } );
			return ( bool )results[ 0 ];
		}

		[SoapDocumentMethod( SoapNamespace + "CheckInFile", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped )]
		public bool CheckInFile( string pageUrl, string comment, string CheckinType ) {
			object[] results = this.Invoke( "CheckInFile", new object[] { pageUrl, comment, CheckinType } );
			return ( bool )results[ 0 ];
		}
	}
}
