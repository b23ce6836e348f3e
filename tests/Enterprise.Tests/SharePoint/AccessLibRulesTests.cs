/*
 * Checks the access library's parsing and lookup rules on data built in memory, with no server
 * involved. It covers a list row read against a library's content types, field definitions with
 * defaults, required flags and choices, which content type a library treats as its default, and
 * how a tree node's full path splits into site URL and library name. Node parses an XML string and
 * ContentType wraps a content type element with its fields; the tests combine these into
 * DocLibInformation objects before asking for results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using Xunit;

namespace Enterprise.Tests.SharePoint
{
    public class AccessLibRulesTests
    {
        /// <summary>
        /// Returns the root element of a new document, so each call has its own owner document.
        /// </summary>
        static XmlNode Node(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        static DocLibFieldInformation ContentType(string id, string name, params FieldInformation[] fields)
        {
            var contentType = new ContentTypeInformation(Node($"<ContentType ID='{id}' Name='{name}'/>"));
            return new DocLibFieldInformation(contentType, fields.ToList());
        }

        [Fact]
        public void RowGivesLevelFolderNameAndTheFieldValuesOfItsContentType()
        {
            var docLib = new DocLibInformation();
            docLib.DocLibFieldInfoList.Add(ContentType("0x0101", "Document",
                new TypeTextInfo(Node("<Field Type='Text' Name='Title' DisplayName='Title'/>")),
                new TypeTextInfo(Node("<Field Type='Text' Name='Owner' DisplayName='Owner'><Default>nobody</Default></Field>"))));
            var row = Node("<z:row xmlns:z='#RowsetSchema' ows_ID='7' ows_ContentTypeId='0x0101' ows_FSObjType='7;#0'"
                + " ows_FileLeafRef='7;#a b.docx' ows_Title='Spec'"
                + " ows_EncodedAbsUrl='http://host/site/Docs/Sub/a%20b.docx'/>");

            var info = new ContentInformation(row, docLib);

            Assert.Equal("0", info.FSObjType);
            Assert.Equal("a b.docx", info.FileLeafRef);
            Assert.Equal("http://host/site/Docs/Sub/a b.docx", info.DecodedAbsUrl);
            Assert.Equal(2, info.GetTreeNodeLevel("http://host/site"));
            Assert.Equal("Sub", info.GetDirectoryName("http://host/site"));
            Assert.Equal("Spec", info.FieldInfoList.Single(f => f.FieldName == "Title").FieldValue);
            // A field the row does not carry is empty, not the definition's default.
            Assert.Equal("", info.FieldInfoList.Single(f => f.FieldName == "Owner").FieldValue);
        }

        [Fact]
        public void ContentTypesAndFieldsGiveDefaultsRequiredAndChoices()
        {
            var status = new TypeChoiceInfo(Node("<Field Type='Choice' Name='Status' Required='TRUE'>"
                + "<Default>Draft</Default><CHOICES><CHOICE>Draft</CHOICE><CHOICE>Final</CHOICE></CHOICES></Field>"));
            Assert.Equal("TRUE", status.Required);
            Assert.Equal("Draft", status.DefaultValue);
            // A choice field starts with its default as its value, so FieldValue equals
            // DefaultValue before anything is set.
            Assert.Equal("Draft", status.FieldValue);
            Assert.Equal(new[] { "Draft", "Final" }, status.ChoiceMenuList);

            // The library's default content type is the one named by the ContentType field default.
            var contentTypeField = new FieldInformation(Node("<Field Type='Computed' Name='ContentType'><Default>Contract</Default></Field>"));
            contentTypeField.FieldValue = "Document";
            var docLib = new DocLibInformation();
            docLib.DocLibFieldInfoList.Add(ContentType("0x0101", "Document", status));
            docLib.DocLibFieldInfoList.Add(ContentType("0x010100AA", "Contract", contentTypeField));

            // Document is added first, yet the Contract type's ID comes back because the
            // ContentType field's default names Contract. The field's FieldValue of Document does
            // not decide it.
            Assert.Equal("0x010100AA", docLib.DefalutContentTypeInfo.ID);
            var choice = docLib.ToTypeChoiceInfoFromContentTypeInformations();
            // The menu lists the content type names in the order they were added, and its default
            // is the default type's name.
            Assert.Equal(new[] { "Document", "Contract" }, choice.ChoiceMenuList);
            Assert.Equal("Contract", choice.DefaultValue);
        }

        [Fact]
        public void TreePathGivesSiteUrlAndLibraryName()
        {
            // The part before the first backslash of the full path is the site URL, and the
            // segment right after it is the library name, for a folder two levels down as for the
            // library node itself.
            var folder = new TreeNodeInformation("B", 3, @"http://host/site\Shared Documents\A\B", false, false);
            Assert.Equal("http://host/site", folder.GetSiteURL());
            Assert.Equal("Shared Documents", folder.GetDocLibName());

            var library = new TreeNodeInformation("Docs", 1, @"http://host/site\Docs", true, false);
            Assert.Equal("Docs", library.GetDocLibName());
        }
    }
}
