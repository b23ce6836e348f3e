/*
 * Keeps a list of DocLibFieldInformation entries, each carrying a ContentTypeInformation and a
 * list of FieldInformation, and answers lookups over that list by content type ID or name. Two
 * content types are tracked. The default is recomputed on every read from the entries'
 * "ContentType" field defaults, and a privately held selection is set through
 * SetSelectContentTypeInfo. The Find methods return the matching entry or its field list for
 * either one, giving null when nothing matches. ToTypeChoiceInfoFromContentTypeInformations turns
 * the list into a dropdown choice whose value is the selection or, failing that, the default.
 */
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using System;
using System.Collections.Generic;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject
{  
    /// <summary>
    /// DocLibInformation
    /// </summary>
    public class DocLibInformation
    {
        #region Properties

        /// <summary>
        /// List of DocLIb field information
        /// </summary>
        public List<DocLibFieldInformation> DocLibFieldInfoList { get; set; }

        /// <summary>
        /// Select ConteType
        /// </summary>
        private ContentTypeInformation SelectContentTypeInfo { get; set; }

        /// <summary>
        /// Default ContentType
        /// </summary>
        public ContentTypeInformation DefalutContentTypeInfo
        {
            // Computed on each read, not stored. The first entry whose
            // FindFieldDefaultValue("ContentType") gives a non-empty string names the default, and
            // the first entry whose content type Name equals that string is returned. Without such
            // a name or match, the first entry's content type is returned; for an empty list, a
            // new all-empty ContentTypeInformation is returned. Example: with entries A and B
            // where B's ContentType default is "B", B's content type is returned; with no defaults
            // at all, A's.
            get
            {
                string def_name = string.Empty;
                // The loop stops at the first non-empty default, so when several entries carry
                // one, the earliest in list order wins.
                foreach (DocLibFieldInformation dlinfo in DocLibFieldInfoList)
                {
                    def_name = dlinfo.FindFieldDefaultValue("ContentType");
                    if (def_name != null && def_name != string.Empty)
                    {
                        // default content type break.
                        break;
                    }
                }
                // get default content type information
                if (def_name != null && def_name != string.Empty)
                {
                    // The name comparison is exact and case-sensitive. A default name that matches
                    // no entry falls through to the first-entry fallback below.
                    foreach (DocLibFieldInformation dlinfo in DocLibFieldInfoList)
                    {
                        if (def_name == dlinfo.ContentTypeInfo.Name)
                        {
                            return dlinfo.ContentTypeInfo;
                        }
                    }
                }
                // If there is nothing default setting, returning top.
                if (DocLibFieldInfoList.Count > 0)
                {
                    return DocLibFieldInfoList[0].ContentTypeInfo;
                }
                else
                {
                    // A new instance is created on every such read, so changes made to it are not
                    // kept.
                    return new ContentTypeInformation();
                }
            }
        }
        #endregion
        
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DocLibInformation()
        {
            SPWriteLog.Instance.Debug("Start");

            // init
            this.DocLibFieldInfoList = new List<DocLibFieldInformation>();
            // The selection starts as an empty content type, so until SetSelectContentTypeInfo
            // succeeds, lookups for the selection search for an empty ID.
            this.SelectContentTypeInfo = new ContentTypeInformation();

            SPWriteLog.Instance.Debug("End");
        }

        #endregion

        #region FindDocLibField Public Method

        /// <summary>
        /// find DocLib field information from content type ID
        /// </summary>
        /// <param name="contenttype_id">content type ID</param>
        /// <returns>DocLib field information</returns>
        public DocLibFieldInformation FindDocLibFieldInfoFromID(string contenttype_id)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("contenttype_id:" + (contenttype_id != null ? contenttype_id : "null"));

            // List.Find returns the first entry whose content type ID equals the argument by
            // ordinal comparison, or null when none does. With duplicate IDs, later entries are
            // never returned.
            DocLibFieldInformation retDLFInfo =
                this.DocLibFieldInfoList.Find(dlfinfo => dlfinfo.ContentTypeInfo.ID == contenttype_id);

            SPWriteLog.Instance.Debug("End");
            return retDLFInfo;
        }

        /// <summary>
        /// find DocLib field information from content type name
        /// </summary>
        /// <param name="contenttype_name">content type name</param>
        /// <returns>DocLib field information</returns>
        public DocLibFieldInformation FindDocLibFieldInfoFromName(string contenttype_name)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("contenttype_name:" + (contenttype_name != null ? contenttype_name : "null"));

            // Same as the ID lookup but on Name: the first exact match in list order, or null.
            DocLibFieldInformation retDLFInfo =
                this.DocLibFieldInfoList.Find(dlfinfo => dlfinfo.ContentTypeInfo.Name == contenttype_name);
                
            SPWriteLog.Instance.Debug("End");
            return retDLFInfo;
        }
        #endregion

        #region FindFieldInfoList Public Method

        /// <summary>
        /// Find FieldInformation List from content type ID
        /// </summary>
        /// <param name="contenttype_id">content type ID</param>
        /// <returns>List of FieldInformation</returns>
        public List<FieldInformation> FindFieldInfoListFromID(string contenttype_id)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("contenttype_id:" + (contenttype_id != null ? contenttype_id : "null"));

            DocLibFieldInformation docLibFieldInfo = this.FindDocLibFieldInfoFromID(contenttype_id);
            // A missing entry gives null rather than an empty list, so callers tell "no such
            // content type" from "no fields" by checking for null.
            List<FieldInformation> fieldInfoList = (docLibFieldInfo == null ? null : docLibFieldInfo.FieldInfoList);

            SPWriteLog.Instance.Debug("End");
            return fieldInfoList;
        }

        /// <summary>
        /// Find FieldInformation List from content type NAME
        /// </summary>
        /// <param name="contenttype_name">content type NAME</param>
        /// <returns>List of FieldInformation</returns>
        public List<FieldInformation> FindFieldInfoListFromName(string contenttype_name)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("contenttype_name:" + (contenttype_name != null ? contenttype_name : "null"));

            DocLibFieldInformation docLibFieldInfo = this.FindDocLibFieldInfoFromName(contenttype_name);
            List<FieldInformation> fieldInfoList = (docLibFieldInfo == null ? null : docLibFieldInfo.FieldInfoList);
            
            SPWriteLog.Instance.Debug("End");
            return fieldInfoList;
        }

        /// <summary>
        /// find Field Information List From default ContentType.
        /// </summary>
        /// <returns>List of FieldInformation</returns>
        public List<FieldInformation> FindDefaultContentTypeFieldInfoList()
        {
            SPWriteLog.Instance.Debug("Start");

            // Null comes through when no entry has the default content type's ID.
            DocLibFieldInformation docLibFieldInfo = this.FindDefaultContentTypeDocLibFieldInfo();
            List<FieldInformation> fieldInfoList = (docLibFieldInfo == null ? null : docLibFieldInfo.FieldInfoList);
            
            SPWriteLog.Instance.Debug("End");
            return fieldInfoList;
            }

        /// <summary>
        /// find DocLib field Information From default ContentType.
        /// </summary>
        /// <returns>DocLib field information</returns>
        public DocLibFieldInformation FindDefaultContentTypeDocLibFieldInfo()
        {
            SPWriteLog.Instance.Debug("Start");

            // The default is looked up again by its ID, not by its name. When the list is empty,
            // the default is a fresh all-empty instance and the lookup returns null.
            string contenttype_id = this.DefalutContentTypeInfo.ID;
            DocLibFieldInformation retDLFInfo = this.FindDocLibFieldInfoFromID(contenttype_id);

            SPWriteLog.Instance.Debug("End");
            return retDLFInfo;
        }
        
        /// <summary>
        /// find DocLib field Information From select ContentType.
        /// </summary>
        /// <returns>DocLib field information</returns>
        public DocLibFieldInformation FindSelectContentTypeDocLibFieldInfo()
        {
            SPWriteLog.Instance.Debug("Start");

            // Uses the selection's ID. Before any selection is set that ID is empty, so the result
            // is null unless some entry has an empty content type ID.
            DocLibFieldInformation retDLFInfo = this.FindDocLibFieldInfoFromID(this.SelectContentTypeInfo.ID);

            SPWriteLog.Instance.Debug("End");
            return retDLFInfo;
            }
        #endregion
        
        #region handle select content type information Method

        /// <summary>
        /// Set selected ContentType information from ContentType name
        /// </summary>
        /// <param name="contenttype_name">ContentType name</param>
        /// <returns>success or failure</returns>
        public bool SetSelectContentTypeInfo(string contenttype_name)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("contenttype_name:" + (contenttype_name != null ? contenttype_name : "null"));

            bool isSuccess = true;

            // Resolves the name to the content type object held by the first entry with that name,
            // so the stored selection is that same object rather than a copy.
            ContentTypeInformation cinfo = FindContentTypeInfo(contenttype_name);
            if (cinfo == null)
            {
                isSuccess = false;
            }

            if (isSuccess)
            {
                // On failure the earlier selection is left unchanged and false is returned.
                SelectContentTypeInfo = cinfo;
            }

            SPWriteLog.Instance.Trace("ret:" + isSuccess.ToString());
            SPWriteLog.Instance.Debug("End");
            return isSuccess;
            }

        /// <summary>
        /// Set selected ContentType information from ContentType Information
        /// </summary>
        /// <param name="contenttype_info">ContentType Information</param>
        /// <returns>success or failure</returns>
        public bool SetSelectContentTypeInfo(ContentTypeInformation contenttype_info)
        {
            SPWriteLog.Instance.Debug("Start");

            bool isSuccess = true;
            // Only null is rejected. The object is not checked against the list, so with a content
            // type whose ID no entry has, FindSelectContentTypeDocLibFieldInfo returns null.
            if (contenttype_info == null)
            {
                isSuccess = false;
            }

            if (isSuccess)
            {
                SelectContentTypeInfo = contenttype_info;
            }

            SPWriteLog.Instance.Trace("ret:" + isSuccess.ToString());
            SPWriteLog.Instance.Debug("End");
            return isSuccess;
            }
        #endregion
        
        #region Set FielInformation Method Method

            /// <summary>
        /// Find ContentType information
        /// </summary>
        /// <param name="contenttype_name">ContentType Name</param>
        /// <returns>ContentType information</returns>
        public ContentTypeInformation FindContentTypeInfo(string contenttype_name)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("contenttype_name:" + (contenttype_name != null ? contenttype_name : "null"));

            ContentTypeInformation contentTypeInfo = null;
            // Walks the entries in order and keeps the first whose content type Name equals the
            // argument exactly. Null is returned when none does, which SetSelectContentTypeInfo
            // treats as failure.
            foreach (DocLibFieldInformation dlfinfo in this.DocLibFieldInfoList)
            {
                if (contenttype_name == dlfinfo.ContentTypeInfo.Name)
                {
                    contentTypeInfo = dlfinfo.ContentTypeInfo;
                    break;
                }
            }

            SPWriteLog.Instance.Debug("End");
            return contentTypeInfo;
        }

        /// <summary>
        /// find Field Information List From Select ContentType.
        /// </summary>
        /// <returns>List of FieldInformation</returns>
        public List<FieldInformation> FindSelectContentTypeFieldInfoList()
        {
            SPWriteLog.Instance.Debug("Start");

            // Null when no entry has the selection's ID.
            DocLibFieldInformation docLibFieldInfo = this.FindSelectContentTypeDocLibFieldInfo();
            List<FieldInformation> fieldInfoList = (docLibFieldInfo == null ? null : docLibFieldInfo.FieldInfoList);
            
            SPWriteLog.Instance.Debug("End");
            return fieldInfoList;
        }
        #endregion

        #region TypeChoiceInfo Method

        /// <summary>
        /// Set same field value from name value list
        /// </summary>
        /// <param name="contenttype_info">ContentType information</param>
        /// <param name="fnamevalue_list">FieldName and Value List</param>
        public void SetSameFieldValueFromNameValueList(ContentTypeInformation contenttype_info, List<FieldNameValue> fnamevalue_list)
        {
            SPWriteLog.Instance.Debug("Start");

            // The content type is matched by Name, not by ID. An unknown name leaves every field
            // untouched.
            List<FieldInformation> fieldInfoList = FindFieldInfoListFromName(contenttype_info.Name);

            if (fieldInfoList != null)
            {
                // For each field, the first pair in fnamevalue_list with an equal FieldName
                // supplies the value. Fields with no matching pair keep their value, and later
                // pairs with a duplicate name are ignored. Example: fields Title and Author with
                // pairs (Title, "X") and (Title, "Y") set Title to "X" and leave Author as it was.
                foreach (FieldInformation elm in fieldInfoList)
                {
                    foreach (FieldNameValue fnvalue in fnamevalue_list)
                    {
                        if (elm.FieldName == fnvalue.FieldName)
                        {
                            elm.FieldValue = fnvalue.FieldValue;
                            break;
                        }
                    }
                }
            }

            SPWriteLog.Instance.Debug("End");
            }

        /// <summary>
        /// Convert ContentType Information to ChoiceInfo
        /// </summary>
        /// <returns>Type Choice Info</returns>
        public TypeChoiceInfo ToTypeChoiceInfoFromContentTypeInformations()
        {
            TypeChoiceInfo retChoiceInfo = null;

            // Null is returned for zero or one entry, so a single content type offers no choice.
            // With two or more, a dropdown choice named "ContentType" is built.
            if (DocLibFieldInfoList != null && 1 < DocLibFieldInfoList.Count)
            {
                retChoiceInfo = new TypeChoiceInfo();

                // set ContentType field option
                retChoiceInfo.FieldName = "ContentType";
                retChoiceInfo.Format = "Dropdown";
                // The type is stored as the enum member's name in text form.
                retChoiceInfo.Type = FieldType.Choice.ToString();

                // The menu lists content type names in entry order, skipping entries without a
                // content type or with an empty name.
                foreach (DocLibFieldInformation dlfinfo in DocLibFieldInfoList)
                {
                    if (dlfinfo.ContentTypeInfo != null)
                    {
                        ContentTypeInformation cinfo = dlfinfo.ContentTypeInfo;

                        // Set ChoiceMenu List.
                        if (!string.IsNullOrEmpty(cinfo.Name))
                        {
                            retChoiceInfo.ChoiceMenuList.Add(cinfo.Name);
                        }

                        // Set Default ContentType.
                        if (DefalutContentTypeInfo != null && !string.IsNullOrEmpty(DefalutContentTypeInfo.Name))
                        {
                            // The default and value assignments depend only on the list and the
                            // selection, not on the current entry, so each pass gives the same
                            // result. They run only once at least one entry has a content type.
                            retChoiceInfo.DefaultValue = DefalutContentTypeInfo.Name;
                        }

                        // Set Select ContentType information.
                        if (SelectContentTypeInfo != null && !string.IsNullOrEmpty(this.SelectContentTypeInfo.Name))
                        {
                            // The current selection becomes the field value when its name is
                            // non-empty.
                            retChoiceInfo.FieldValue = SelectContentTypeInfo.Name;
                        }
                        // When Select ContentType is empty, Set Default ContentType.
                        else
                        {
                            // Otherwise the default's name is used. Example: entries A and B with
                            // default B and no selection give menu A, B, default B and value B;
                            // after A is selected, the value becomes A.
                            retChoiceInfo.FieldValue = DefalutContentTypeInfo.Name;
                        }
                    }
                }
            }

            return retChoiceInfo;
        }
        #endregion
    }
}
