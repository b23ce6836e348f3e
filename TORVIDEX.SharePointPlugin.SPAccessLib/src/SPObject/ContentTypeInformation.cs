/*
 * Holds the name, ID, description, version and scope of a content type as strings. They are filled
 * either with empty strings or from the same-named attributes of an XML node through
 * FieldInformation.GetFieldValueFromXmlNode. Find returns one of these values by its exact
 * property name. ToString joins the non-empty ones into one bracketed text for the trace log.
 * DocLibInformation compares the Name and ID values when it looks up its entries.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using System;
using System.Xml;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject
{  
    /// <summary>
    /// ContentTypeInformation
    /// </summary>
    public class ContentTypeInformation
    {
        #region Properties

        /// <summary>
        /// ContentType Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ContentType ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Scope
        /// </summary>
        public string Scope { get; set; }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ContentTypeInformation() 
        {
            SPWriteLog.Instance.Debug("Start");

            // Every property starts as an empty string, so a fresh instance compares and prints as
            // having no values rather than holding null.
            this.Name = string.Empty;
            this.ID = string.Empty;
            this.Description = string.Empty;
            this.Version = string.Empty;
            this.Scope = string.Empty;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xn">XmlNode</param>
        public ContentTypeInformation(XmlNode xn) 
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("xn.OuterXml:" + (xn != null ? xn.OuterXml : "null"));
            
            // Each property comes from the node attribute with the same name. A missing attribute,
            // or a null node, gives an empty string, so a partly filled node still yields a usable
            // object.
            this.Name = FieldInformation.GetFieldValueFromXmlNode(xn, "Name");
            this.ID = FieldInformation.GetFieldValueFromXmlNode(xn, "ID");
            this.Description = FieldInformation.GetFieldValueFromXmlNode(xn, "Description");
            this.Version = FieldInformation.GetFieldValueFromXmlNode(xn, "Version");
            this.Scope = FieldInformation.GetFieldValueFromXmlNode(xn, "Scope");

            SPWriteLog.Instance.Debug("End");
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Find
        /// </summary>
        /// <param name="search_name">search field name</param>
        /// <returns>search field value</returns>
        public string Find(string search_name)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("search_name:" + (search_name != null ? search_name : "null"));

            // Stays empty when search_name is null, empty or not one of the five property names.
            string strRet = string.Empty;

            if (!string.IsNullOrEmpty(search_name))
            {
                // Matching is exact and case-sensitive: "Name" returns Name, but "name" falls to
                // default and the result is an empty string.
                switch (search_name)
                {
                    case "Name":
                        strRet = Name;
                        break;
                    case "ID":
                        strRet = ID;
                        break;
                    case "Description":
                        strRet = Description;
                        break;
                    case "Scope":
                        strRet = Scope;
                        break;
                    case "Version":
                        strRet = Version;
                        break;
                    default:
                        break;
                }
            }

            SPWriteLog.Instance.Trace("ret:" + (strRet != null ? strRet : "null"));
            SPWriteLog.Instance.Debug("End");
            return strRet;
        }
        #endregion

        #region Override Method

        /// <summary>
        /// to string method
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Each non-empty property becomes a "Key:value" pair. " / " is inserted only when both
            // the text so far and the new pair are non-empty, so skipped properties leave no stray
            // separators. Example: ID "A1", Name "Doc" and the rest empty give "{ ID:A1 / Name:Doc
            // }".
            string str = !string.IsNullOrEmpty(this.ID) ? "ID:" + this.ID.ToString() : string.Empty;
            string addStr = !string.IsNullOrEmpty(this.Name) ? "Name:" + this.Name.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.Description) ? "Description:" + this.Description.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.Scope) ? "Scope:" + this.Scope.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.Version) ? "Version:" + this.Version.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            // With every property empty the result is "{  }", with two spaces between the braces.
            return "{ " + str + " }";
        }
        
        #endregion
    }
}
