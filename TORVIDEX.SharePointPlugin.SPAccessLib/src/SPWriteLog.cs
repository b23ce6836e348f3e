using System;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPAccessLib
{
	/// <summary>
	/// A write log.
	/// </summary>
	public class SPWriteLog : TORVIDEX.SharePointPlugin.SPStandardLib.WriteLog
	{
		public new static SPWriteLog Instance {
			get {
				if (logInstance == null) {
					logInstance = new SPWriteLog ();
				}
				// The cast holds only if logInstance was first created here as an SPWriteLog.
				return (SPWriteLog)logInstance;
			}
		}

		/// <summary>
		/// Outputs the log to output log
		/// </summary>
		/// <param name="e">Exception</param>
		private void Output (SPAccessLibException e)
		{
			Type type = e.GetType ();
			Output (string.Format ("Exception occured! : {0}", type.ToString ()));
			// X4 prints four hex digits, so 0x0104 shows as 0104 and 0xffff as FFFF.
			Output (string.Format ("Code : {0}", e.ErrorCode.ToString ("X4")));
			Output (string.Format ("Massage : {0}", e.Message));
			Output (string.Format ("Error : {0}", e.SimpleError));
			Output (string.Format ("Detail : {0}", e.DetailError));
			Output (string.Format ("Source : {0}", e.Source));
			// TargetSite is set only once the exception has been thrown.
			Output (string.Format ("TargetSite : {0}", e.TargetSite.Name));
			Output (string.Format ("StackTrace : {0}", e.StackTrace));
		}

		/// <summary>
		/// Errors the specified e.
		/// </summary>
		/// <param name="e">E.</param>
		public void Error (Exception e)
		{
			if (LogWriteSetting.LogLevel.ERROR <= logWriteSetting.Level) {
				if (e is SPAccessLibException) {
					// The cast makes overload resolution pick Error(SPAccessLibException). Without
					// it, the call would resolve back to this method.
					Instance.Error ((SPAccessLibException)e);
				} else {
					Output (e);
				}
			}
		}

		/// <summary>
		/// Fatals the specified e.
		/// </summary>
		/// <param name="e">E.</param>
		public void Fatal (Exception e)
		{
			if (LogWriteSetting.LogLevel.FATAL <= logWriteSetting.Level) {
				if (e is SPAccessLibException) {
					Instance.Fatal ((SPAccessLibException)e);
				} else {
					Output (e);
				}                
			}
		}

		/// <summary>
		/// Errors the specified e.
		/// </summary>
		/// <param name="e">E.</param>
		public void Error (SPAccessLibException e)
		{
			if (LogWriteSetting.LogLevel.ERROR <= logWriteSetting.Level) {
				Output (e);
			}
		}

		/// <summary>
		/// Fatals the specified e.
		/// </summary>
		/// <param name="e">E.</param>
		public void Fatal (SPAccessLibException e)
		{
			if (LogWriteSetting.LogLevel.FATAL <= logWriteSetting.Level) {
				Output (e);
			}
		}

		/// <summary>
		/// Adds the bracket.
		/// </summary>
		/// <returns>The bracket.</returns>
		/// <param name="inputStr">Input string.</param>
		public static string AddBracket (string inputStr)
		{
			return "{ " + inputStr + " }";
		}

		/// <summary>
		/// Removes the bracket.
		/// </summary>
		/// <returns>The bracket.</returns>
		/// <param name="inputStr">Input string.</param>
		public static string RemoveBracket (string inputStr)
		{
			// Undoes AddBracket. For example, "{ abc }" has length 7, so Substring(2, 3) gives
			// "abc". Text without both markers is returned unchanged, and null throws.
			if (!inputStr.StartsWith ("{ ") || !inputStr.EndsWith (" }")) {
				return inputStr;
			}
			return inputStr.Substring (2, inputStr.Length - 4);
		}
	}
}
