namespace TORVIDEX.SharePointPlugin.SPStandardLib {
	/// <summary>Which log lines are written. Stored in the plug-in settings through XmlSerializer.
	/// </summary>
	public class LogWriteSetting {
		/// <summary>Log levels. A larger value is more verbose: a line is written when its level is
		/// less than or equal to <see cref="Level"/>.
		/// </summary>
		public enum LogLevel {
			FATAL = 0,
			ERROR = 1,
			INFO = 2,
			DEBUG = 3,
			TRACE = 4
		}

		/// <summary>The most verbose level that is written.
		/// </summary>
		public LogLevel Level {
			get;
			set;
		}

		/// <summary>Writes errors and fatal errors only.
		/// </summary>
		public LogWriteSetting() {
			this.Level = LogLevel.ERROR;
		}
	}
}
