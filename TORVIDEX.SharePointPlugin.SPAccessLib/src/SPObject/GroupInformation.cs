/*
 * Holds a group's ID, name and description as strings. They are filled with empty strings, from
 * the same-named attributes of an XML node, or from given values, and ToString renders the
 * non-empty ones as bracketed text for logging.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using System.Xml;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject
{  
    /// <summary>
    /// GroupInformation
    /// </summary>
    public class GroupInformation
    {
        #region Properties

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupInformation() 
        {
            SPWriteLog.Instance.Debug("Start");

            // A fresh group holds empty strings, never null.
            this.ID = string.Empty;
            this.Name = string.Empty;
            this.Description = string.Empty;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xn">XmlNode</param>
        public GroupInformation(XmlNode xn) 
        {
            SPWriteLog.Instance.Debug("Start");

            // Missing attributes, or a null node, give empty strings. Names are matched exactly,
            // so an attribute called "name" is not read into Name.
            this.ID = FieldInformation.GetFieldValueFromXmlNode(xn, "ID");
            this.Name = FieldInformation.GetFieldValueFromXmlNode(xn, "Name");
            this.Description = FieldInformation.GetFieldValueFromXmlNode(xn, "Description");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">Name</param>
        /// <param name="description">Description</param>
        public GroupInformation(string id, string name, string description) 
        {
            SPWriteLog.Instance.Debug("Start");

            // Values are stored as given, null included. ToString treats a null the same as an
            // empty string and leaves it out.
            ID = id;
            Name = name;
            Description = description;
            
            SPWriteLog.Instance.Debug("End");
        }

        #endregion

        #region Override Method

        /// <summary>
        /// to string method
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Builds "Key:value" pairs joined by " / " only between non-empty parts. Example: ID
            // "3", an empty Name and Description "Team" give "{ ID:3 / Description:Team }".
            string str = !string.IsNullOrEmpty(this.ID) ? "ID:" + this.ID.ToString() : string.Empty;
            string addStr = !string.IsNullOrEmpty(this.Name) ? "Name:" + this.Name.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.Description) ? "Description:" + this.Description.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            return "{ " + str + " }";
        }
        
        #endregion
    }
}
