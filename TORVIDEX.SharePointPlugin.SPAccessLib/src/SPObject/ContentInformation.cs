/*
 * Turns one row element of a list query result, an XML node whose attributes are named ows_ plus a
 * field name, into a ContentInformation object with one property per known field, and answers path
 * and field lookups on it. The XML constructor reads the ID first, then reads every other
 * attribute through a helper that strips a leading "ID;#" prefix, parses the GUID, and decodes
 * EncodedAbsUrl into DecodedAbsUrl. When a DocLibInformation is given, it also copies that
 * library's field list for the row's ContentTypeId and fills each copy from the matching raw
 * attribute. GetTreeNodeLevel and both GetDirectoryName overloads cut DecodedAbsUrl after a given
 * site URL and split the rest on '/', so they depend on DecodedAbsUrl being filled first. Find
 * maps a property name to its value, and ToString joins the non-empty properties into one debug
 * line.
 */
namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;

    /// <summary>
    /// Holds one list item's metadata as strings, except GUID, which is a Guid, plus an optional
    /// list of FieldInformation objects for the item's content type. All properties are public and
    /// settable, so the constructors only give starting values. Nothing here keeps them consistent
    /// afterwards: for example, setting EncodedAbsUrl later does not update DecodedAbsUrl, and the
    /// path methods read only DecodedAbsUrl.
    /// </summary>
    public class ContentInformation
    {
        // ------------------------------------------------------------------------------------------
        // Main Field.
        // ------------------------------------------------------------------------------------------
        public string DecodedAbsUrl { get; set; }
        /// <summary>
        /// Neither constructor reads this from the XML; both leave it empty, so the code that
        /// builds the object must set it if Find or ToString should report a list name.
        /// </summary>
        public string ListName { get; set; }
        /// <summary>
        /// Stays null after the parameterless constructor, and after the XML constructor when no
        /// DocLibInformation is passed. Otherwise it holds new FieldInformation objects built from
        /// the library's entries, and this row's values are written onto those new objects.
        /// </summary>
        public List<TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField.FieldInformation> FieldInfoList { get; set; }

        // ------------------------------------------------------------------------------------------
        // Sub Field.
        // ------------------------------------------------------------------------------------------
        public string _CheckinComment { get; set; }
        public string _CopySource { get; set; }
        public string _EditMenuTableEnd { get; set; }
        public string _EditMenuTableStart { get; set; }
        public string _IsCurrentVersion { get; set; }
        public string _Level { get; set; }
        public string _UIVersion { get; set; }
        public string _UIVersionString { get; set; }
        /// <summary>
        /// This and the other ows_-backed strings keep the attribute text with only this item's own
        /// "ID;#" prefix removed. For item ID "7", "7;#Budget" is stored as "Budget", but
        /// "12;#Budget" stays unchanged because 12 is not this item's ID.
        /// </summary>
        public string Author { get; set; }
        public string BaseName { get; set; }
        public string CheckedOutTitle { get; set; }
        public string CheckoutUser { get; set; }
        public string CheckedOutUserId { get; set; }
        public string Combine { get; set; }
        public string ContentType { get; set; }
        /// <summary>
        /// Read in the XML constructor before the field list is built, because
        /// FindFieldInfoListFromID is looked up with this value.
        /// </summary>
        public string ContentTypeId { get; set; }
        public string Created { get; set; }
        /// <summary>
        /// Names containing _x0020_ keep XML's encoded form of a space, so they match the attribute
        /// names, such as ows_Created_x0020_By, and the keys that Find accepts.
        /// </summary>
        public string Created_x0020_By { get; set; }
        public string Created_x0020_Date { get; set; }
        public string DocIcon { get; set; }
        public string Editor { get; set; }
        /// <summary>
        /// Raw percent-encoded address read from ows_EncodedAbsUrl. The XML constructor derives
        /// DecodedAbsUrl from it with Uri.UnescapeDataString, so ".../Shared%20Documents/a.docx"
        /// becomes ".../Shared Documents/a.docx". DecodedAbsUrl is left empty when this is empty.
        /// </summary>
        public string EncodedAbsUrl { get; set; }
        public string File_x0020_Type { get; set; }
        public string File_x0020_Size { get; set; }
        public string FileDirRef { get; set; }
        public string FileLeafRef { get; set; }
        public string FileRef { get; set; }
        public string FileSizeDisplay { get; set; }
        public string FSObjType { get; set; }
        /// <summary>
        /// Guid.Empty when the ows_GUID attribute is missing, empty or not parseable as a GUID, so
        /// this property never holds a partial value.
        /// </summary>
        public Guid GUID { get; set; }
        /// <summary>
        /// Filled first in the XML constructor, because every other attribute read uses it to build
        /// the prefix to strip. It is itself read through FieldInformation's helper, not the local
        /// one, so no prefix is removed from it.
        /// </summary>
        public string ID { get; set; }
        public string IsCheckedoutToLocal { get; set; }
        public string Last_x0020_Modified { get; set; }
        public string LinkFilename { get; set; }
        public string LinkFilenameNoMenu { get; set; }
        public string MetaInfo { get; set; }
        public string Modified { get; set; }
        public string Modified_x0020_By { get; set; }
        public string Order { get; set; }
        public string owshiddenversion { get; set; }
        public string ParentLeafName { get; set; }
        public string ParentVersionString { get; set; }
        public string PermMask { get; set; }
        public string ProgId { get; set; }
        public string RepairDocument { get; set; }
        public string ScopeId { get; set; }
        public string SelectFilename { get; set; }
        public string SelectTitle { get; set; }
        public string ServerUrl { get; set; }
        public string Title { get; set; }
        public string UniqueId { get; set; }
        public string VirusStatus { get; set; }
        public string WorkflowVersion { get; set; }

        // ------------------------------------------------------------------------------------------
        // Constructer.
        // ------------------------------------------------------------------------------------------
        /// <summary>
        /// Constructer
        /// </summary>
        public ContentInformation()
        {
            // Gives every string property an empty value and GUID the value Guid.Empty, so reads
            // of these properties return empty text rather than null. FieldInfoList is not
            // assigned and stays null.
            SPWriteLog.Instance.Debug("Start");
            this.DecodedAbsUrl = string.Empty;
            this.ListName = string.Empty;

            this._CheckinComment = string.Empty;
            this._CopySource = string.Empty;
            this._EditMenuTableEnd = string.Empty;
            this._EditMenuTableStart = string.Empty;
            this._IsCurrentVersion = string.Empty;
            this._Level = string.Empty;
            this._UIVersion = string.Empty;
            this._UIVersionString = string.Empty;
            this.Author = string.Empty;
            this.BaseName = string.Empty;
            this.CheckedOutTitle = string.Empty;
            this.CheckoutUser = string.Empty;
            this.CheckedOutUserId = string.Empty;
            this.Combine = string.Empty;
            this.ContentType = string.Empty;
            this.ContentTypeId = string.Empty;
            this.Created = string.Empty;
            this.Created_x0020_By = string.Empty;
            this.Created_x0020_Date = string.Empty;
            this.DocIcon = string.Empty;
            this.Editor = string.Empty;
            this.EncodedAbsUrl = string.Empty;
            this.File_x0020_Type = string.Empty;
            this.File_x0020_Size = string.Empty;
            this.FileDirRef = string.Empty;
            this.FileLeafRef = string.Empty;
            this.FileRef = string.Empty;
            this.FileSizeDisplay = string.Empty;
            this.FSObjType = string.Empty;
            this.GUID = Guid.Empty;
            this.ID = string.Empty;
            this.IsCheckedoutToLocal = string.Empty;
            this.Last_x0020_Modified = string.Empty;
            this.LinkFilename = string.Empty;
            this.LinkFilenameNoMenu = string.Empty;
            this.MetaInfo = string.Empty;
            this.Modified = string.Empty;
            this.Modified_x0020_By = string.Empty;
            this.Order = string.Empty;
            this.owshiddenversion = string.Empty;
            this.ParentLeafName = string.Empty;
            this.ParentVersionString = string.Empty;
            this.PermMask = string.Empty;
            this.ProgId = string.Empty;
            this.RepairDocument = string.Empty;
            this.ScopeId = string.Empty;
            this.SelectFilename = string.Empty;
            this.SelectTitle = string.Empty;
            this.ServerUrl = string.Empty;
            this.Title = string.Empty;
            this.UniqueId = string.Empty;
            this.VirusStatus = string.Empty;
            this.WorkflowVersion = string.Empty;
            SPWriteLog.Instance.Debug("End");
        }
        /// <summary>
        /// Constructer
        /// </summary>
        public ContentInformation(XmlNode xn
                                , TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.DocLibInformation doclibInfo)
        {
            // Builds the object from one row node and, optionally, the document library that owns
            // it. Order matters: ID must be read before every other attribute, and ContentTypeId
            // before the field list, because later steps use both. A null xn makes the local
            // attribute reads return empty strings, and the attribute loop further down is skipped
            // for it.
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("xn.OuterXml:" + ((xn != null) ? xn.OuterXml : "null"));
            this.DecodedAbsUrl = string.Empty;
            this.ListName = string.Empty;

            // Field set from XML prossess.
            // XML Element: <z:row ows_Attachments="0" ows__CategoryInformation="&lt;p /&gt;&#xD;&#xA;" ows__CheckinComment="&lt;p /&gt;&#xD;&#xA;" ...(abbreviated).../>
            // ows_xxxxx=yyyyyy
            //  : xxxxx → Field Class / yyyyyy → Field Value
            this.ID = SPObject.SPField.FieldInformation.GetFieldValueFromXmlNode(xmlNode: xn
                                                                               , fieldName: "ows_ID");

            // From here on, each read passes the already-read ID, so a value such as "7;#Draft" on
            // item 7 is stored as "Draft". Values without that exact leading prefix are stored as
            // they are.
            this._CheckinComment = GetFieldValueFromXmlNode(node: xn
                                                          , contentId: this.ID
                                                          , fieldName: "ows__CheckinComment");
            this._CopySource = GetFieldValueFromXmlNode(node: xn
                                                      , contentId: this.ID
                                                      , fieldName: "ows__CopySource");
            this._EditMenuTableEnd = GetFieldValueFromXmlNode(node: xn
                                                            , contentId: this.ID
                                                            , fieldName: "ows__EditMenuTableEnd");
            this._EditMenuTableStart = GetFieldValueFromXmlNode(node: xn
                                                              , contentId: this.ID
                                                              , fieldName: "ows__EditMenuTableStart");
            this._IsCurrentVersion = GetFieldValueFromXmlNode(node: xn
                                                            , contentId: this.ID
                                                            , fieldName: "ows__IsCurrentVersion");
            this._Level = GetFieldValueFromXmlNode(node: xn
                                                 , contentId: this.ID
                                                 , fieldName: "ows__Level");
            this._UIVersion = GetFieldValueFromXmlNode(node: xn
                                                     , contentId: this.ID
                                                     , fieldName: "ows__UIVersion");
            this._UIVersionString = GetFieldValueFromXmlNode(node: xn
                                                           , contentId: this.ID
                                                           , fieldName: "ows__UIVersionString");
            this.Author = GetFieldValueFromXmlNode(node: xn
                                                 , contentId: this.ID
                                                 , fieldName: "ows_Author");
            this.BaseName = GetFieldValueFromXmlNode(node: xn
                                                   , contentId: this.ID
                                                   , fieldName: "ows_BaseName");
            this.CheckedOutTitle = GetFieldValueFromXmlNode(node: xn
                                                          , contentId: this.ID
                                                          , fieldName: "ows_CheckedOutTitle");
            this.CheckoutUser = GetFieldValueFromXmlNode(node: xn
                                                       , contentId: this.ID
                                                       , fieldName: "ows_CheckoutUser");
            this.CheckedOutUserId = GetFieldValueFromXmlNode(node: xn
                                                           , contentId: this.ID
                                                           , fieldName: "ows_CheckedOutUserId");
            this.Combine = GetFieldValueFromXmlNode(node: xn
                                                  , contentId: this.ID
                                                  , fieldName: "ows_Combine");
            this.ContentType = GetFieldValueFromXmlNode(node: xn
                                                      , contentId: this.ID
                                                      , fieldName: "ows_ContentType");
            this.ContentTypeId = GetFieldValueFromXmlNode(node: xn
                                                        , contentId: this.ID
                                                        , fieldName: "ows_ContentTypeId");
            this.Created = GetFieldValueFromXmlNode(node: xn
                                                  , contentId: this.ID
                                                  , fieldName: "ows_Created");
            this.Created_x0020_By = GetFieldValueFromXmlNode(node: xn
                                                           , contentId: this.ID
                                                           , fieldName: "ows_Created_x0020_By");
            this.Created_x0020_Date = GetFieldValueFromXmlNode(node: xn
                                                             , contentId: this.ID
                                                             , fieldName: "ows_Created_x0020_Date");
            this.DocIcon = GetFieldValueFromXmlNode(node: xn
                                                  , contentId: this.ID
                                                  , fieldName: "ows_DocIcon");
            this.Editor = GetFieldValueFromXmlNode(node: xn
                                                 , contentId: this.ID
                                                 , fieldName: "ows_Editor");
            this.EncodedAbsUrl = GetFieldValueFromXmlNode(node: xn
                                                        , contentId: this.ID
                                                        , fieldName: "ows_EncodedAbsUrl");
            this.File_x0020_Type = GetFieldValueFromXmlNode(node: xn
                                                          , contentId: this.ID
                                                          , fieldName: "ows_File_x0020_Type");
            this.File_x0020_Size = GetFieldValueFromXmlNode(node: xn
                                                          , contentId: this.ID
                                                          , fieldName: "ows_File_x0020_Size");
            this.FileDirRef = GetFieldValueFromXmlNode(node: xn
                                                     , contentId: this.ID
                                                     , fieldName: "ows_FileDirRef");
            this.FileLeafRef = GetFieldValueFromXmlNode(node: xn
                                                      , contentId: this.ID
                                                      , fieldName: "ows_FileLeafRef");
            this.FileRef = GetFieldValueFromXmlNode(node: xn
                                                  , contentId: this.ID
                                                  , fieldName: "ows_FileRef");
            this.FileSizeDisplay = GetFieldValueFromXmlNode(node: xn
                                                          , contentId: this.ID
                                                          , fieldName: "ows_FileSizeDisplay");
            this.FSObjType = GetFieldValueFromXmlNode(node: xn
                                                    , contentId: this.ID
                                                    , fieldName: "ows_FSObjType");
            // The GUID text is kept in a local first so it can be parsed into a Guid rather than
            // stored as text.
            string guid = GetFieldValueFromXmlNode(node: xn
                                                 , contentId: this.ID
                                                 , fieldName: "ows_GUID");
            try
            {
                // Missing or empty text gives Guid.Empty without attempting a parse. Text that the
                // Guid constructor rejects throws and is caught below, which also gives
                // Guid.Empty, so a bad GUID never stops the object from being built.
                this.GUID = !string.IsNullOrEmpty(guid) ? new Guid(guid) : Guid.Empty;
            }
            catch
            {
                this.GUID = Guid.Empty;
            }
            this.IsCheckedoutToLocal = GetFieldValueFromXmlNode(node: xn
                                                              , contentId: this.ID
                                                              , fieldName: "ows_IsCheckedoutToLocal");
            this.Last_x0020_Modified = GetFieldValueFromXmlNode(node: xn
                                                              , contentId: this.ID
                                                              , fieldName: "ows_Last_x0020_Modified");
            this.LinkFilename = GetFieldValueFromXmlNode(node: xn
                                                       , contentId: this.ID
                                                       , fieldName: "ows_LinkFilename");
            this.LinkFilenameNoMenu = GetFieldValueFromXmlNode(node: xn
                                                             , contentId: this.ID
                                                             , fieldName: "ows_LinkFilenameNoMenu");
            this.MetaInfo = GetFieldValueFromXmlNode(node: xn
                                                   , contentId: this.ID
                                                   , fieldName: "ows_MetaInfo");
            this.Modified = GetFieldValueFromXmlNode(node: xn
                                                   , contentId: this.ID
                                                   , fieldName: "ows_Modified");
            this.Modified_x0020_By = GetFieldValueFromXmlNode(node: xn
                                                            , contentId: this.ID
                                                            , fieldName: "ows_Modified_x0020_By");
            this.Order = GetFieldValueFromXmlNode(node: xn
                                                , contentId: this.ID
                                                , fieldName: "ows_Order");
            this.owshiddenversion = GetFieldValueFromXmlNode(node: xn
                                                           , contentId: this.ID
                                                           , fieldName: "ows_owshiddenversion");
            this.ParentLeafName = GetFieldValueFromXmlNode(node: xn
                                                         , contentId: this.ID
                                                         , fieldName: "ows_ParentLeafName");
            this.ParentVersionString = GetFieldValueFromXmlNode(node: xn
                                                              , contentId: this.ID
                                                              , fieldName: "ows_ParentVersionString");
            this.PermMask = GetFieldValueFromXmlNode(node: xn
                                                   , contentId: this.ID
                                                   , fieldName: "ows_PermMask");
            this.ProgId = GetFieldValueFromXmlNode(node: xn
                                                 , contentId: this.ID
                                                 , fieldName: "ows_ProgId");
            this.RepairDocument = GetFieldValueFromXmlNode(node: xn
                                                         , contentId: this.ID
                                                         , fieldName: "ows_RepairDocument");
            this.ScopeId = GetFieldValueFromXmlNode(node: xn
                                                  , contentId: this.ID
                                                  , fieldName: "ows_ScopeId");
            this.SelectFilename = GetFieldValueFromXmlNode(node: xn
                                                         , contentId: this.ID
                                                         , fieldName: "ows_SelectFilename");
            this.SelectTitle = GetFieldValueFromXmlNode(node: xn
                                                      , contentId: this.ID
                                                      , fieldName: "ows_SelectTitle");
            this.ServerUrl = GetFieldValueFromXmlNode(node: xn
                                                    , contentId: this.ID
                                                    , fieldName: "ows_ServerUrl");
            this.Title = GetFieldValueFromXmlNode(node: xn
                                                , contentId: this.ID
                                                , fieldName: "ows_Title");
            this.UniqueId = GetFieldValueFromXmlNode(node: xn
                                                   , contentId: this.ID
                                                   , fieldName: "ows_UniqueId");
            this.VirusStatus = GetFieldValueFromXmlNode(node: xn
                                                      , contentId: this.ID
                                                      , fieldName: "ows_VirusStatus");
            this.WorkflowVersion = GetFieldValueFromXmlNode(node: xn
                                                          , contentId: this.ID
                                                          , fieldName: "ows_WorkflowVersion");

            // File absolute url is decoded.
            this.DecodedAbsUrl = ((this.EncodedAbsUrl != string.Empty))
                                    ? System.Uri.UnescapeDataString(this.EncodedAbsUrl) : string.Empty;

            // FieldInformation set from XmlNode.
            if (doclibInfo != null)
            {
                // The field list is looked up by this row's ContentTypeId, so rows of different
                // content types in the same library get different field sets. A content type that
                // the library does not know leads to a null lookup result.
                List<SPObject.SPField.FieldInformation> tmpInfoList = doclibInfo.FindFieldInfoListFromID(contenttype_id: this.ContentTypeId);
                // A new list is created even when the lookup returned null, so whenever a library
                // is passed, FieldInfoList is non-null afterwards, possibly empty.
                this.FieldInfoList = new List<SPObject.SPField.FieldInformation>();
                if (tmpInfoList != null)
                {
                    // Add defualt field info.
                    foreach (SPObject.SPField.FieldInformation currentInfo in tmpInfoList)
                    {
                        // Make a clone copy.
                        SPField.FieldInformation newInfo = new SPField.FieldInformation(fieldInfo: currentInfo);
                        // Clear field value and set later.
                        newInfo.FieldValue = string.Empty;
                        // Each copy starts with an empty FieldValue, so a field with no matching
                        // attribute on this row ends up empty instead of carrying a value held by
                        // the library's entry or left by an earlier row.
                        this.FieldInfoList.Add(item: newInfo);
                    }
                }

                // Record XmlNode attribute to FieldInfo.
                if (xn != null)
                {
                    // Set field value from attributes.
                    foreach (XmlAttribute xa in xn.Attributes)
                    {
                        // Every attribute of the row is offered to the list. Attributes that name
                        // no listed field are ignored. The values stored here are raw attribute
                        // text, without the ID prefix removal that the properties get, so a
                        // property and its FieldInfoList entry can differ.
                        this.SetFieldValueFromXmlAttribute(xa: xa
                                                         , fieldinfoList: this.FieldInfoList);
                    }
                }
            }
            SPWriteLog.Instance.Debug("End");
        }
        // ------------------------------------------------------------------------------------------
        // Method
        // ------------------------------------------------------------------------------------------
        /// <summary>
        /// Node from FieldValue
        /// </summary>
        /// <param name="node">リストの各コンテンツから取得したXMLのノード</param>
        /// <param name="contentId">コンテンツID。ows__ID。</param>
        /// <param name="fieldName">フィールド名</param>
        /// <returns>フィールド値の格納された文字列。取得できない場合は空文字。</returns>
        private static string GetFieldValueFromXmlNode(XmlNode node
                                                     , string contentId
                                                     , string fieldName)
        {
            // Returns empty text for a null node or a missing attribute, so the constructor needs
            // no checks of its own. A present attribute's value always goes through
            // RemoveOwsIDPrefix before it is returned.
            if (node != null)
            {
                // The lookup uses the full attribute name, ows_ prefix included, and XML attribute
                // names match exactly, case included.
                XmlAttribute xa = node.Attributes[fieldName];
                if (xa != null)
                {
                    return RemoveOwsIDPrefix(ows_ID: contentId
                                           , fieldvalue: xa.Value);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Remove Ows ID prefix str.
        /// Ex)"ID1;#日本語"(UTF-8) ⇒ "日本語"(UTF-8)
        /// </summary>
        /// <param name="ows_ID">"ows_ID" of each content in a SP list.</param>
        /// <param name="fieldvalue">Any field value. Ex) Checkin comment / Author / ...</param>
        /// <returns>Converted fieldvalue.</returns>
        private static string RemoveOwsIDPrefix(string ows_ID
                                              , string fieldvalue)
        {
            // Removes the item's own ID and the ;# separator from the front of a value, and only
            // from the front. With ows_ID "7", "7;#Draft" becomes "Draft", while "17;#Draft" and
            // "Draft 7;#" are returned unchanged because the prefix is not at index 0.
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("ows_ID:" + ((ows_ID != null) ? ows_ID : "null"));
            SPWriteLog.Instance.Trace("fieldvalue:" + ((fieldvalue != null) ? fieldvalue : "null"));
            string ret = fieldvalue;
            // With an empty ID the prefix is only ";#", so then just values starting with that
            // separator are trimmed.
            string prefix = ows_ID + ";#";
            if (fieldvalue.IndexOf(value: prefix) == 0)
            {
                // IndexOf is known to be 0 here, so this keeps everything after the prefix. A
                // value equal to the prefix, such as "7;#", becomes empty.
                ret = fieldvalue.Substring(startIndex: (fieldvalue.IndexOf(value: prefix) + prefix.Length));
            }
            SPWriteLog.Instance.Trace("ret:" + ((ret != null) ? ret : "null"));
            SPWriteLog.Instance.Debug("End");
            return ret;
        }
        /// <summary>
        /// FieldInfoList set from Xml attribute.
        /// </summary>
        private void SetFieldValueFromXmlAttribute(XmlAttribute xa
                                                 , List<SPObject.SPField.FieldInformation> fieldinfoList)
        {
            // Writes the attribute's value into the first FieldInformation whose FieldName, with
            // ows_ put in front, equals the attribute name. For example, attribute ows_Title fills
            // the entry named Title. A null attribute or list does nothing. The loop stops at the
            // first match, so if two entries shared a name, only the first would be filled.
            SPWriteLog.Instance.Debug("Start");
            if ((xa != null) && (fieldinfoList != null))
            {
                SPWriteLog.Instance.Trace("xa.OunterXml:" + xa.OuterXml);
                foreach (SPObject.SPField.FieldInformation fieldInfo in fieldinfoList)
                {
                    // Attributes not starting with ows_ never match. The name comparison uses
                    // string equality, which is ordinal and case-sensitive, so ows_title would not
                    // fill an entry named Title.
                    if ((xa.Name.IndexOf("ows_") == 0) && ("ows_" + fieldInfo.FieldName == xa.Name))
                    {
                        fieldInfo.FieldValue = xa.Value;
                        SPWriteLog.Instance.Trace("fieldInfo.FieldName:" + fieldInfo.FieldName);
                        SPWriteLog.Instance.Trace("fieldInfo.FieldValue:" + fieldInfo.FieldValue);
                        break;
                    }
                }
            }
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Get Treenode Level.
        /// The value is "depth" from siteURL int.
        /// Ex) siteURL:Http://example.com/exdir1/exdir2
        ///     The relative path from decodedabsurl is:/rootdir/subdir/file.docx
        ///     Treenode level = 2
        /// </summary>
        /// <param name="siteURL">http://xxxxx/yyyyy/zzzzz</param>
        /// <returns>siteURLからdecodedabsURLまでの相対パスの階層数-1。siteURLで始まらない場合は-1。</returns>
        public int GetTreeNodeLevel(string siteURL)
        {
            SPWriteLog.Instance.Debug("Start");
            Int32 ret = -1;
            if (this.DecodedAbsUrl.IndexOf(value: siteURL, comparisonType: StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Regex.Unescape converts backslash escape sequences in the remainder before
                // splitting, so the count is taken on the unescaped path.
                ret = ((System.Text.RegularExpressions.Regex.Unescape(str: this.DecodedAbsUrl.Substring(startIndex: ((siteURL.Length + 1)), length: (this.DecodedAbsUrl.Length - siteURL.Length - 1)))).Split('/')).Count() - 1;
            }
            SPWriteLog.Instance.Trace("ret:" + ret.ToString());
            SPWriteLog.Instance.Debug("End");
            return ret;
        }
        /// <summary>
        /// Get Directory Name.
        /// The name at selectLevel in the relative path from siteURL.
        /// </summary>
        /// <returns>Directory name string. If could NOT find it, return string.empty.</returns>
        public string GetDirectoryName(string siteURL
                                     , int selectLevel)
        {
            // Returns one path segment after siteURL by zero-based index. Using the same example,
            // selectLevel 0 gives "Docs", 1 gives "Sub", 2 gives the file name "a.docx" and 3
            // gives empty. A null or empty siteURL, or a DecodedAbsUrl outside it, also gives
            // empty.
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("siteURL:" + ((siteURL != null) ? siteURL : "null"));
            SPWriteLog.Instance.Trace("selectLevel" + selectLevel.ToString());
            string ret = string.Empty;
            if ((!string.IsNullOrEmpty(value: siteURL))
                && (this.DecodedAbsUrl.IndexOf(value: siteURL, comparisonType: StringComparison.OrdinalIgnoreCase) == 0))
            {
                // Same cut, unescape and split as GetTreeNodeLevel, so the index of the item's own
                // segment here equals the level that method reports.
                string[] segments = (System.Text.RegularExpressions.Regex.Unescape(str: this.DecodedAbsUrl.Substring(startIndex: ((siteURL.Length + 1)), length: (this.DecodedAbsUrl.Length - siteURL.Length - 1)))).Split('/');
                // A level at or beyond the segment count falls through to the empty result instead
                // of reading past the array.
                if (segments.Count() > selectLevel)
                {
                    ret = segments[selectLevel];
                }
            }
            SPWriteLog.Instance.Trace("ret:" + ((ret != null) ? ret : "null"));
            SPWriteLog.Instance.Debug("End");
            return ret;
        }
        /// <summary>
        /// Get Directory Name.
        /// LastDir is a directory name of the content file located.
        /// </summary>
        /// <returns>LastDir string. If could NOT find LastDir Name, return string.empty.</returns>
        public string GetDirectoryName(string siteURL)
        {
            // Returns the segment just before the last one, which is the folder holding the item:
            // "Docs/Sub/a.docx" gives "Sub". A null or empty siteURL, or a DecodedAbsUrl outside
            // it, gives empty.
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("siteURL:" + ((siteURL != null) ? siteURL : "null"));
            string ret = string.Empty;
            if ((!string.IsNullOrEmpty(value: siteURL))
                && (this.DecodedAbsUrl.IndexOf(value: siteURL, comparisonType: StringComparison.OrdinalIgnoreCase) == 0))
            {
                string[] segments = (System.Text.RegularExpressions.Regex.Unescape(str: this.DecodedAbsUrl.Substring(startIndex: ((siteURL.Length + 1)), length: (this.DecodedAbsUrl.Length - siteURL.Length - 1)))).Split('/');
                // With three segments, Count minus 2 picks index 1, the innermost folder.
                if (segments.Count() > 1)
                {
                    ret = segments[((segments.Count()) - 2)];
                }
                else
                {
                    // With a single segment, as for "a.docx" directly under siteURL, there is no
                    // folder segment, so that one segment, the item's own name, is returned
                    // instead.
                    ret = segments[0];
                }
            }
            SPWriteLog.Instance.Trace("ret:" + ((ret != null) ? ret : "null"));
            SPWriteLog.Instance.Debug("End");
            return ret;
        }
        /// <summary>
        /// Get FieldValue or a Classs value
        /// </summary>
        public string Find(string fieldname)
        {
            // Maps a property name to its current value by exact, case-sensitive match on the
            // property names, including the _x0020_ forms. Null, empty or unknown names give empty
            // text. Names that exist only in FieldInfoList are not searched here.
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("fieldname:" + ((fieldname != null) ? fieldname : "null"));
            string ret = string.Empty;
            if (!string.IsNullOrEmpty(value: fieldname))
            {
                switch (fieldname)
                {
                    // Main Fields
                    case "DecodedAbsUrl":
                        ret = this.DecodedAbsUrl;
                        break;
                    case "ListName":
                        ret = this.ListName;
                        break;

                    // Sub Fields
                    case "_CheckinComment":
                        ret = this._CheckinComment;
                        break;
                    case "_CopySource":
                        ret = this._CopySource;
                        break;
                    case "_EditMenuTableEnd":
                        ret = this._EditMenuTableEnd;
                        break;
                    case "_EditMenuTableStart":
                        ret = this._EditMenuTableStart;
                        break;
                    case "_IsCurrentVersion":
                        ret = this._IsCurrentVersion;
                        break;
                    case "_Level":
                        ret = this._Level;
                        break;
                    case "_UIVersion":
                        ret = this._UIVersion;
                        break;
                    case "_UIVersionString":
                        ret = this._UIVersionString;
                        break;
                    case "Author":
                        ret = this.Author;
                        break;
                    case "BaseName":
                        ret = this.BaseName;
                        break;
                    case "CheckedOutTitle":
                        ret = this.CheckedOutTitle;
                        break;
                    case "CheckoutUser":
                        ret = this.CheckoutUser;
                        break;
                    case "CheckedOutUserId":
                        ret = this.CheckedOutUserId;
                        break;
                    case "Combine":
                        ret = this.Combine;
                        break;
                    case "ContentType":
                        ret = this.ContentType;
                        break;
                    case "ContentTypeId":
                        ret = this.ContentTypeId;
                        break;
                    case "Created":
                        ret = this.Created;
                        break;
                    case "Created_x0020_By":
                        ret = this.Created_x0020_By;
                        break;
                    case "Created_x0020_Date":
                        ret = this.Created_x0020_Date;
                        break;
                    case "DocIcon":
                        ret = this.DocIcon;
                        break;
                    case "Editor":
                        ret = this.Editor;
                        break;
                    case "EncodedAbsUrl":
                        ret = this.EncodedAbsUrl;
                        break;
                    case "File_x0020_Type":
                        ret = this.File_x0020_Type;
                        break;
                    case "File_x0020_Size":
                        ret = this.File_x0020_Size;
                        break;
                    case "FileDirRef":
                        ret = this.FileDirRef;
                        break;
                    case "FileLeafRef":
                        ret = this.FileLeafRef;
                        break;
                    case "FileRef":
                        ret = this.FileRef;
                        break;
                    case "FileSizeDisplay":
                        ret = this.FileSizeDisplay;
                        break;
                    case "FSObjType":
                        ret = this.FSObjType;
                        break;
                    case "GUID":
                        // GUID is formatted with Guid.ToString, so unlike ToString below, this
                        // case yields text even when no GUID was parsed.
                        ret = this.GUID.ToString();
                        break;
                    case "ID":
                        ret = this.ID;
                        break;
                    case "IsCheckedoutToLocal":
                        ret = this.IsCheckedoutToLocal;
                        break;
                    case "Last_x0020_Modified":
                        ret = this.Last_x0020_Modified;
                        break;
                    case "LinkFilename":
                        ret = this.LinkFilename;
                        break;
                    case "LinkFilenameNoMenu":
                        ret = this.LinkFilenameNoMenu;
                        break;
                    case "MetaInfo":
                        ret = this.MetaInfo;
                        break;
                    case "Modified":
                        ret = this.Modified;
                        break;
                    case "Modified_x0020_By":
                        ret = this.Modified_x0020_By;
                        break;
                    case "Order":
                        ret = this.Order;
                        break;
                    case "owshiddenversion":
                        ret = this.owshiddenversion;
                        break;
                    case "ParentLeafName":
                        ret = this.ParentLeafName;
                        break;
                    case "ParentVersionString":
                        ret = this.ParentVersionString;
                        break;
                    case "PermMask":
                        ret = this.PermMask;
                        break;
                    case "ProgId":
                        ret = this.ProgId;
                        break;
                    case "RepairDocument":
                        ret = this.RepairDocument;
                        break;
                    case "ScopeId":
                        ret = this.ScopeId;
                        break;
                    case "SelectFilename":
                        ret = this.SelectFilename;
                        break;
                    case "SelectTitle":
                        ret = this.SelectTitle;
                        break;
                    case "ServerUrl":
                        ret = this.ServerUrl;
                        break;
                    case "Title":
                        ret = this.Title;
                        break;
                    case "UniqueId":
                        ret = this.UniqueId;
                        break;
                    case "VirusStatus":
                        ret = this.VirusStatus;
                        break;
                    case "WorkflowVersion":
                        ret = this.WorkflowVersion;
                        break;
                    default:
                        break;
                }
            }
            SPWriteLog.Instance.Trace("ret:" + ((ret != null) ? ret : "null"));
            SPWriteLog.Instance.Debug("End");
            return ret;
        }
        /// <summary>
        /// Append "label:value" to contents with " / " separator, if value is not empty.
        /// </summary>
        private static string AppendContent(string contents
                                          , string label
                                          , string value)
        {
            // Adds nothing for a null or empty value, and puts " / " only between two non-empty
            // parts. Starting from "", ("ID","5") gives "ID:5", then ("Title","") leaves "ID:5",
            // then ("Author","Lee") gives "ID:5 / Author:Lee".
            string item = (!string.IsNullOrEmpty(value: value)) ? label + ":" + value : string.Empty;
            return contents + ((contents != string.Empty && item != string.Empty) ? " / " + item : item);
        }
        /// <summary>
        /// Display ContentInfo obj value sequance(To debug).
        /// </summary>
        public override string ToString()
        {
            // Starts with ID, then adds each property as label:value in a fixed order, skipping
            // empty ones, and wraps the result in braces. An object with every property empty
            // prints "{  }". FieldInfoList is not included.
            string contents = (!string.IsNullOrEmpty(value: this.ID)) ? "ID:" + this.ID.ToString() : string.Empty;
            contents = AppendContent(contents, "DecodedAbsUrl", this.DecodedAbsUrl);
            contents = AppendContent(contents, "ListName", this.ListName);
            contents = AppendContent(contents, "_CheckinComment", this._CheckinComment);
            contents = AppendContent(contents, "_CopySource", this._CopySource);
            contents = AppendContent(contents, "_EditMenuTableEnd", this._EditMenuTableEnd);
            contents = AppendContent(contents, "_EditMenuTableStart", this._EditMenuTableStart);
            contents = AppendContent(contents, "_IsCurrentVersion", this._IsCurrentVersion);
            contents = AppendContent(contents, "_Level", this._Level);
            contents = AppendContent(contents, "_UIVersion", this._UIVersion);
            contents = AppendContent(contents, "_UIVersionString", this._UIVersionString);
            contents = AppendContent(contents, "Author", this.Author);
            contents = AppendContent(contents, "BaseName", this.BaseName);
            contents = AppendContent(contents, "CheckedOutTitle", this.CheckedOutTitle);
            contents = AppendContent(contents, "CheckoutUser", this.CheckoutUser);
            contents = AppendContent(contents, "CheckedOutUserId", this.CheckedOutUserId);
            contents = AppendContent(contents, "Combine", this.Combine);
            contents = AppendContent(contents, "ContentType", this.ContentType);
            contents = AppendContent(contents, "ContentTypeId", this.ContentTypeId);
            contents = AppendContent(contents, "Created", this.Created);
            contents = AppendContent(contents, "Created_x0020_By", this.Created_x0020_By);
            contents = AppendContent(contents, "Created_x0020_Date", this.Created_x0020_Date);
            contents = AppendContent(contents, "DocIcon", this.DocIcon);
            contents = AppendContent(contents, "Editor", this.Editor);
            contents = AppendContent(contents, "EncodedAbsUrl", this.EncodedAbsUrl);
            contents = AppendContent(contents, "File_x0020_Type", this.File_x0020_Type);
            contents = AppendContent(contents, "File_x0020_Size", this.File_x0020_Size);
            contents = AppendContent(contents, "FileDirRef", this.FileDirRef);
            contents = AppendContent(contents, "FileLeafRef", this.FileLeafRef);
            contents = AppendContent(contents, "FileRef", this.FileRef);
            contents = AppendContent(contents, "FileSizeDisplay", this.FileSizeDisplay);
            contents = AppendContent(contents, "FSObjType", this.FSObjType);
            // Passes empty text for Guid.Empty, so the GUID is left out when none was parsed
            // rather than printed.
            contents = AppendContent(contents, "GUID", (this.GUID != Guid.Empty) ? this.GUID.ToString() : string.Empty);
            contents = AppendContent(contents, "ID", this.ID);
            contents = AppendContent(contents, "IsCheckedoutToLocal", this.IsCheckedoutToLocal);
            contents = AppendContent(contents, "Last_x0020_Modified", this.Last_x0020_Modified);
            contents = AppendContent(contents, "LinkFilename", this.LinkFilename);
            contents = AppendContent(contents, "LinkFilenameNoMenu", this.LinkFilenameNoMenu);
            contents = AppendContent(contents, "MetaInfo", this.MetaInfo);
            contents = AppendContent(contents, "Modified", this.Modified);
            contents = AppendContent(contents, "Modified_x0020_By", this.Modified_x0020_By);
            contents = AppendContent(contents, "Order", this.Order);
            contents = AppendContent(contents, "owshiddenversion", this.owshiddenversion);
            contents = AppendContent(contents, "ParentLeafName", this.ParentLeafName);
            contents = AppendContent(contents, "ParentVersionString", this.ParentVersionString);
            contents = AppendContent(contents, "PermMask", this.PermMask);
            contents = AppendContent(contents, "ProgId", this.ProgId);
            contents = AppendContent(contents, "RepairDocument", this.RepairDocument);
            contents = AppendContent(contents, "ScopeId", this.ScopeId);
            contents = AppendContent(contents, "SelectFilename", this.SelectFilename);
            contents = AppendContent(contents, "SelectTitle", this.SelectTitle);
            contents = AppendContent(contents, "ServerUrl", this.ServerUrl);
            contents = AppendContent(contents, "Title", this.Title);
            contents = AppendContent(contents, "UniqueId", this.UniqueId);
            contents = AppendContent(contents, "VirusStatus", this.VirusStatus);
            contents = AppendContent(contents, "WorkflowVersion", this.WorkflowVersion);
            return "{ " + contents + " }";
        }
    }
}
