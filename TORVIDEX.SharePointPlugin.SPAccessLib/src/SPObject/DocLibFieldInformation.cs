using System.Collections.Generic;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject {
	/// <summary>One content type of a document library with its fields. Stored in the plug-in
	/// settings through XmlSerializer.
	/// </summary>
	public class DocLibFieldInformation {
		public ContentTypeInformation ContentTypeInfo {
			get;
			set;
		}

		public List<FieldInformation> FieldInfoList {
			get;
			set;
		}

		public DocLibFieldInformation() : this( new ContentTypeInformation(), new List<FieldInformation>() ) {
			SPWriteLog.Instance.Debug( "Call" );
		}

		/// <param name="contentTypeInfo">Content type</param>
		/// <param name="fieldInfoList">Its fields</param>
		public DocLibFieldInformation( ContentTypeInformation contentTypeInfo, List<FieldInformation> fieldInfoList ) {
			this.ContentTypeInfo = contentTypeInfo;
			this.FieldInfoList = fieldInfoList;
		}

		/// <summary>The default value of the first field with the given name.
		/// </summary>
		/// <param name="fieldName">Field name</param>
		/// <returns>Its DefaultValue, or null when there is no such field</returns>
		public string FindFieldDefaultValue( string fieldName ) {
			FieldInformation fieldInfo = ( this.FieldInfoList == null ) ? null : this.FieldInfoList.Find( field => field.FieldName == fieldName );
			return ( fieldInfo == null ) ? null : fieldInfo.DefaultValue;
		}
	}
}
