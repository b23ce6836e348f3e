using System;
using System.ComponentModel;
using System.Xml;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_Lists {
	/// <summary>Result of an asynchronous AddAttachment call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class AddAttachmentCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal AddAttachmentCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public string Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( string )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous AddDiscussionBoardItem call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class AddDiscussionBoardItemCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal AddDiscussionBoardItemCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous AddList call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class AddListCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal AddListCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous AddListFromFeature call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class AddListFromFeatureCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal AddListFromFeatureCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous ApplyContentTypeToList call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class ApplyContentTypeToListCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal ApplyContentTypeToListCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous CheckInFile call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class CheckInFileCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal CheckInFileCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public bool Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( bool )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous CheckOutFile call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class CheckOutFileCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal CheckOutFileCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public bool Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( bool )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous CreateContentType call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class CreateContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal CreateContentTypeCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public string Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( string )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous DeleteContentType call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class DeleteContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal DeleteContentTypeCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous DeleteContentTypeXmlDocument call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class DeleteContentTypeXmlDocumentCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal DeleteContentTypeXmlDocumentCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous GetAttachmentCollection call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class GetAttachmentCollectionCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal GetAttachmentCollectionCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous GetListAndView call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class GetListAndViewCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal GetListAndViewCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous GetListCollection call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class GetListCollectionCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal GetListCollectionCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous GetList call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class GetListCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal GetListCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}

	/// <summary>Result of an asynchronous GetListContentType call (see the delegates in WSS3_Lists.cs).
	/// </summary>
	public class GetListContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
		private readonly object[] results;

		internal GetListContentTypeCompletedEventArgs( object[] results, Exception exception, bool cancelled, object userState ) : base( exception, cancelled, userState ) {
			this.results = results;
		}

		public XmlNode Result {
			get {
				this.RaiseExceptionIfNecessary();
				return ( XmlNode )this.results[ 0 ];
			}
		}
	}
}
