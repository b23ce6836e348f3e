using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace TORVIDEX.SharePointPlugin.SPStandardLib {
	/// <summary>Process-wide, level-filtered file logger. Nothing is written until
	/// <see cref="EnableWriteLog"/> names a file. Each line reads
	/// "yyyy/MM/dd HH:mm:ss.fff [LEVEL] Class.Method : message".
	/// </summary>
	public class WriteLog {
		/// <summary>The one instance of the process. A subclass creates it as its own type and
		/// casts it back.
		/// </summary>
		protected static WriteLog logInstance;

		/// <summary>The most verbose level written.
		/// </summary>
		protected LogWriteSetting logWriteSetting = new LogWriteSetting();

		private LogRotateSetting logRotateSetting = new LogRotateSetting();

		private string logFilePath;

		private readonly object writeLock = new object();

		/// <summary>Starts writing to the given file; lines are appended.
		/// </summary>
		/// <param name="path">Full path of the log file</param>
		public void EnableWriteLog( string path ) {
			this.logFilePath = path;
		}

		/// <summary>Replaces the level and rotation settings. A null argument keeps the current one.
		/// </summary>
		public void SetLogSetting( LogWriteSetting writeSetting, LogRotateSetting rotateSetting ) {
			if ( writeSetting != null ) {
				this.logWriteSetting = writeSetting;
			}
			if ( rotateSetting != null ) {
				this.logRotateSetting = rotateSetting;
			}
		}

		public void Fatal( string message ) {
			this.Write( LogWriteSetting.LogLevel.FATAL, message );
		}

		public void Error( string message ) {
			this.Write( LogWriteSetting.LogLevel.ERROR, message );
		}

		public void Info( string message ) {
			this.Write( LogWriteSetting.LogLevel.INFO, message );
		}

		public void Debug( string message ) {
			this.Write( LogWriteSetting.LogLevel.DEBUG, message );
		}

		public void Trace( string message ) {
			this.Write( LogWriteSetting.LogLevel.TRACE, message );
		}

		private void Write( LogWriteSetting.LogLevel level, string message ) {
			if ( level <= this.logWriteSetting.Level ) {
				this.Output( "[" + level.ToString() + "] " + GetCallerName() + " : " + message );
			}
		}

		/// <summary>Writes one line whatever the level; callers filter first.
		/// </summary>
		protected void Output( string message ) {
			if ( string.IsNullOrEmpty( this.logFilePath ) ) {
				return;
			}
			string line = DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture ) + " " + message + Environment.NewLine;
			lock ( this.writeLock ) {
				// A log that cannot be written must not break the caller, so on IO failures the line
				// goes to the trace listeners instead.
				try {
					FileInfo file = new FileInfo( this.logFilePath );
					if ( this.logRotateSetting.MaxFileSize > 0 && file.Exists && file.Length >= this.logRotateSetting.MaxFileSize ) {
						string backupPath = this.logFilePath + ".bak";
						if ( File.Exists( backupPath ) ) {
							File.Delete( backupPath );
						}
						File.Move( this.logFilePath, backupPath );
					}
					File.AppendAllText( this.logFilePath, line, Encoding.UTF8 );
				} catch ( Exception e ) when ( e is IOException || e is UnauthorizedAccessException ) {
					System.Diagnostics.Trace.WriteLine( line );
				}
			}
		}

		/// <summary>Writes the type, message and stack trace of an exception, inner ones included.
		/// </summary>
		protected void Output( Exception e ) {
			this.Output( string.Format( "Exception occured! : {0}", e.GetType().ToString() ) );
			this.Output( e.ToString() );
		}

		/// <summary>The first method on the stack outside the logger classes.
		/// </summary>
		private static string GetCallerName() {
			foreach ( StackFrame frame in new StackTrace().GetFrames() ) {
				MethodBase method = frame.GetMethod();
				if ( method != null && method.DeclaringType != null && !typeof( WriteLog ).IsAssignableFrom( method.DeclaringType ) ) {
					return method.DeclaringType.Name + "." + method.Name;
				}
			}
			return string.Empty;
		}
	}
}
