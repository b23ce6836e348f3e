/*
 * Holds a user's ID, Sid, name and login name as strings. They are filled with empty strings, from
 * the same-named attributes of an XML node, or from given values. When read from XML, the login
 * name is cut to the part after its last "|", while the string constructor stores it unchanged.
 * ToString prints the non-empty values for logging.
 */
using System;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject
{  
    /// <summary>
    /// UserInformation
    /// </summary>
    public class UserInformation
    {
        #region Properties

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// SID
        /// </summary>
        public string Sid { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Login Name
        /// </summary>
        public string LoginName { get; set; }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UserInformation() 
        {
            SPWriteLog.Instance.Debug("Start");

            // A fresh user holds empty strings, never null.
            this.ID = string.Empty;
            this.Sid = string.Empty;
            this.Name = string.Empty;
            this.LoginName = string.Empty;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xn">XmlNode</param>
        public UserInformation(XmlNode xn) 
        {
            SPWriteLog.Instance.Debug("Start");

            // Missing attributes, or a null node, give empty strings through
            // GetFieldValueFromXmlNode.
            this.ID = FieldInformation.GetFieldValueFromXmlNode(xn, "ID");
            this.Sid = FieldInformation.GetFieldValueFromXmlNode(xn, "Sid");
            this.Name = FieldInformation.GetFieldValueFromXmlNode(xn, "Name");
            // Login name may carry a prefix separated by "|", so the last part is used
            string fValue = FieldInformation.GetFieldValueFromXmlNode(xn, "LoginName");
            // Splitting on "|" and taking the last piece turns "a|b|c" into "c". Text without "|"
            // is kept whole, and an empty attribute stays empty because Split then yields one
            // empty piece.
            char[] cstr = { '|' };
            string[] lnames = fValue.Split(cstr);
            this.LoginName = lnames[lnames.Length - 1];

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="sid">SID</param>
        /// <param name="name">Name</param>
        /// <param name="loginName">Login Name</param>
        public UserInformation(string id, string sid, string name, string loginName) 
        {
            SPWriteLog.Instance.Debug("Start");

            // Stored as given, null included, with no "|" trimming of the login name.
            ID = id;
            Sid = sid;
            Name = name;
            LoginName = loginName;
            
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
            // Non-empty values become "Key:value" pairs joined by " / ". Example: ID "5" and
            // LoginName "u1" with the rest empty give "{ ID:5 / LoginName:u1 }".
            string str = !string.IsNullOrEmpty(this.ID) ? "ID:" + this.ID.ToString() : string.Empty;
            string addStr = !string.IsNullOrEmpty(this.Sid) ? "Sid:" + this.Sid.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.Name) ? "Name:" + this.Name.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.LoginName) ? "LoginName:" + this.LoginName.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            return "{ " + str + " }";
        }
        
        #endregion
    }
}
