namespace TORVIDEX.SharePointPlugin.SPStandardLib {
	/// <summary>When the log file is rotated. Stored in the plug-in settings through XmlSerializer.
	/// </summary>
	public class LogRotateSetting {
		/// <summary>Size in bytes at which the log file is moved aside to "&lt;log&gt;.bak" (replacing
		/// an older one) before the next line is written. 0 or less turns rotation off.
		/// </summary>
		public long MaxFileSize {
			get;
			set;
		}

		/// <summary>Rotates at 10 MB.
		/// </summary>
		public LogRotateSetting() {
			this.MaxFileSize = 10L * 1024 * 1024;
		}
	}
}
