/*
 * Describes one SharePoint field, adding display and editing attributes, type and description to
 * the name, value and defaults inherited from FieldNameValue. An instance starts empty, copies
 * another instance, or is read from a field XML node. When read from XML, attributes give most
 * properties, the first Default and DefaultFormula elements give the default value and formula,
 * and the node text gives the value. GetFieldValueFromXmlNode is the shared attribute reader also
 * used by the content type, group and user types, and StringToFieldType maps type names to
 * FieldType.
 */
using System;
using System.Xml;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField
{    
    /// <summary>
    /// Information of SharePoint Field
    /// </summary>
    public class FieldInformation : FieldNameValue
    {
        #region Properties

        /// <summary>
        /// Hidden
        /// </summary>
        public string Hidden { get; set; }

        /// <summary>
        /// ReadOnly
        /// </summary>
        public string ReadOnly { get; set; }

        /// <summary>
        /// ShowInEditForm
        /// </summary>
        public string ShowInEditForm { get; set; }

        /// <summary>
        /// PIAttribute
        /// </summary>
        public string PIAttribute { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Required
        /// </summary>
        public string Required { get; set; }

        /// <summary>
        /// IMEMode
        /// </summary>
        public string IMEMode { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// EnforceUniqueValues
        /// </summary>
        public string EnforceUniqueValues { get; set; }
        
        #endregion
          
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FieldInformation() 
        {
            SPWriteLog.Instance.Debug("Start");

            // Only the properties declared here are set; the inherited ones keep whatever
            // FieldNameValue's constructor gives them.
            this.Hidden = string.Empty;
            this.ReadOnly = string.Empty;
            this.ShowInEditForm = string.Empty;
            this.PIAttribute = string.Empty;
            this.Type = string.Empty;
            this.Required = string.Empty;
            this.IMEMode = string.Empty;
            this.Description = string.Empty;
            this.EnforceUniqueValues = string.Empty;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fieldInfo">FieldInformation</param>
        public FieldInformation(FieldInformation fieldInfo)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("fieldInfo:" + (fieldInfo != null ? fieldInfo.ToString() : "null"));

            // Copies the inherited GUID, names, values and default value plus every property
            // declared here. DefaultFormulaValue and isDefaultFormula are not among the copied
            // values.
            this.GUID = fieldInfo.GUID;
            this.DefaultValue = fieldInfo.DefaultValue;
            this.Description = fieldInfo.Description;
            this.DisplayName = fieldInfo.DisplayName;
            this.FieldName = fieldInfo.FieldName;
            this.FieldValue = fieldInfo.FieldValue;
            this.Hidden = fieldInfo.Hidden;
            this.IMEMode = fieldInfo.IMEMode;
            this.PIAttribute = fieldInfo.PIAttribute;
            this.ReadOnly = fieldInfo.ReadOnly;
            this.Required = fieldInfo.Required;
            this.ShowInEditForm = fieldInfo.ShowInEditForm;
            this.Type = fieldInfo.Type;
            this.EnforceUniqueValues = fieldInfo.EnforceUniqueValues;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlNode">XML Node</param>
        public FieldInformation(XmlNode xmlNode)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("xmlNode.OuterXml:" + (xmlNode != null ? xmlNode.OuterXml : "null"));

            // Set Field GUID
            string guidString = GetFieldValueFromXmlNode(xmlNode, "ID");
            // An empty ID attribute gives Guid.Empty directly. Any text the Guid constructor
            // rejects is also turned into Guid.Empty by the catch, so a malformed ID does not stop
            // the field from being read.
            try
            {
                this.GUID = (guidString != string.Empty ? new Guid(guidString) : Guid.Empty);
            }
            catch
            {
                this.GUID = Guid.Empty;
            }

            this.Hidden = GetFieldValueFromXmlNode(xmlNode, "Hidden");
            this.ReadOnly = GetFieldValueFromXmlNode(xmlNode, "ReadOnly");
            this.ShowInEditForm = GetFieldValueFromXmlNode(xmlNode, "ShowInEditForm");
            this.PIAttribute = GetFieldValueFromXmlNode(xmlNode, "PIAttribute");
            // FieldName is read from the "Name" attribute, while DisplayName has its own
            // attribute.
            this.FieldName = GetFieldValueFromXmlNode(xmlNode, "Name");
            this.DisplayName = GetFieldValueFromXmlNode(xmlNode, "DisplayName");

            // get XMl Node Default Value. If there is no Defaul Value, setting empty.
            if (xmlNode.OuterXml != null && xmlNode.OuterXml != string.Empty)
            {
                // The node's markup is reparsed into a separate document so GetElementsByTagName
                // can search the node's own element and all its descendants.
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities referenced
                // by the markup.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlNode.OuterXml);
                // Only the first Default element in document order is used. Without one,
                // DefaultValue is not assigned here.
                foreach (XmlNode node in xmlDoc.GetElementsByTagName("Default"))
                {
                    this.DefaultValue = node.InnerText;
                    break;
                }
            }

            // Get XMl node Default Value Formura. If there is no Defaul Value Formura, setting isDefaultFormula false.
            this.isDefaultFormula = false;
            // The markup is parsed a second time for the formula, in the same way as for Default.
            if (xmlNode.OuterXml != null && xmlNode.OuterXml != string.Empty)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlNode.OuterXml);
                foreach (XmlNode node in xmlDoc.GetElementsByTagName("DefaultFormula"))
                {
                    this.DefaultFormulaValue = node.InnerText;
                    // The flag is true whenever a DefaultFormula element exists, even if its text
                    // is empty.
                    this.isDefaultFormula = true;
                    break;
                }
            }

            // Set field Value
            this.FieldValue = (xmlNode.InnerText != null ? xmlNode.InnerText : string.Empty);
            // InnerText joins the text of every descendant, so text inside Default or
            // DefaultFormula elements becomes part of FieldValue. Example: a node whose only child
            // is a Default element with text "Yes" gets FieldValue "Yes". For a formula field,
            // this value is then replaced by "0".
            if (isDefaultFormula)
            {
                this.FieldValue = "0";
            }

            this.Type = GetFieldValueFromXmlNode(xmlNode, "Type");
            this.Required = GetFieldValueFromXmlNode(xmlNode, "Required");
            this.IMEMode = GetFieldValueFromXmlNode(xmlNode, "IMEMode");
            this.Description = GetFieldValueFromXmlNode(xmlNode, "Description");
            this.EnforceUniqueValues = GetFieldValueFromXmlNode(xmlNode, "EnforceUniqueValues");

            SPWriteLog.Instance.Debug("End");
        }
        #endregion
        
        #region Public Method

        /// <summary>
        /// get field value from XML Node
        /// </summary>
        /// <param name="xmlNode">xml node</param>
        /// <param name="fieldName">field name</param>
        /// <returns>field Value</returns>
        public static string GetFieldValueFromXmlNode(XmlNode xmlNode, string fieldName)
        {
            // Returns the attribute's value, or an empty string when the node is null or has no
            // attribute with that name. Names are matched case-sensitively, so "hidden" does not
            // find Hidden.
            if (xmlNode != null)
            {
                XmlAttribute xAttr = xmlNode.Attributes[fieldName];
                if (null != xAttr)
                {
                    return xAttr.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Convert String to FieldType
        /// </summary>
        /// <param name="ftype">Field Type</param>
        /// <returns>Field Type</returns>
        public static FieldType StringToFieldType(string ftype)
        {
            // Names must match exactly, case included. "text" or null reaches the default branch.
            switch (ftype)
            {
                case "File":
                    return FieldType.File;
                // Single Line Text (Title, FileLeafRef, etc)
                case "Text":
                    return FieldType.Text;
                // Multiple lines Text
                case "Note":
                    return FieldType.Note;
                case "Choice":
                    return FieldType.Choice;
                case "MultiChoice":
                    return FieldType.MultiChoice;
                case "Number":
                    return FieldType.Number;
                case "Currency":
                    return FieldType.Currency;
                case "DateTime":
                    return FieldType.DateTime;
                case "Lookup":
                    return FieldType.Lookup;
                case "LookupMulti":
                    return FieldType.LookupMulti;
                case "Boolean":
                    return FieldType.Boolean;
                case "User":
                    return FieldType.User;
                case "UserMulti":
                    return FieldType.UserMulti;
                case "URL":
                    return FieldType.URL;
                case "Calculated":
                    return FieldType.Calculated;
                case "HTML":
                    return FieldType.HTML;
                case "Image":
                    return FieldType.Image;
                case "Link":
                    return FieldType.Link;
                case "SummaryLinks":
                    return FieldType.SummaryLinks;

                default:
                    // Any unlisted name, such as "Guid", throws instead of mapping to a fallback,
                    // so conversions of arbitrary field types have to handle
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("ftype");
            }
        }
        #endregion
        
        #region Override Method

        /// <summary>
        /// to string method
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // The inherited pairs come from base.ToString with SPWriteLog.RemoveBracket applied.
            // The pairs declared here are appended to them, and the whole text is passed once
            // through SPWriteLog.AddBracket.
            string myStr = SPWriteLog.RemoveBracket(base.ToString());
            string tarStr = !string.IsNullOrEmpty(this.Hidden) ? "Hidden:" + this.Hidden.ToString() : string.Empty;
            // A " / " separator goes only between two non-empty parts, so empty properties leave
            // no gaps.
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            tarStr = !string.IsNullOrEmpty(this.ReadOnly) ? "ReadOnly:" + this.ReadOnly.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            tarStr = !string.IsNullOrEmpty(this.ShowInEditForm) ? "ShowInEditForm:" + this.ShowInEditForm.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            tarStr = !string.IsNullOrEmpty(this.PIAttribute) ? "PIAttribute:" + this.PIAttribute.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            tarStr = !string.IsNullOrEmpty(this.Type) ? "Type:" + this.Type.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            tarStr = !string.IsNullOrEmpty(this.Required) ? "Required:" + this.Required.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            tarStr = !string.IsNullOrEmpty(this.IMEMode) ? "IMEMode:" + this.IMEMode.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);

            tarStr = !string.IsNullOrEmpty(this.Description) ? "Description:" + this.Description.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            tarStr = !string.IsNullOrEmpty(this.EnforceUniqueValues) ? "EnforceUniqueValues:" + this.EnforceUniqueValues.ToString() : string.Empty;
            myStr = myStr + ((myStr != string.Empty && tarStr != string.Empty) ? " / " + tarStr : tarStr);
            return SPWriteLog.AddBracket(myStr);
        }
        #endregion
    }
}
