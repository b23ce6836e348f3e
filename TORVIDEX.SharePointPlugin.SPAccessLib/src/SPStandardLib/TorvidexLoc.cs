using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TORVIDEX.SharePointPlugin.SPStandardLib {
	/// <summary>Translates English UI texts and holds the current locale and UI font.
	/// <para>The .loc file is UTF-8 text, one record a line, cells separated by a TAB:</para>
	/// <code>
	/// # comment (lines starting with '#' and blank lines are skipped)
	/// en&lt;TAB&gt;1041&lt;TAB&gt;1031            header: the first cell is ignored, the others are LCIDs
	/// Warning&lt;TAB&gt;警告&lt;TAB&gt;Warnung      one line per English key, then its text for each header LCID
	/// </code>
	/// <para>A missing or empty cell, an LCID not in the header, or a key not in the file gives
	/// the English key back. A later file read by AddLocalizeSrc replaces texts of the same key and
	/// LCID.</para>
	/// </summary>
	public class TorvidexLoc {
		private static TorvidexLoc instance;

		/// <summary>The current locale (an LCID returned by GetStandardLCID). English by default.
		/// </summary>
		public static int localeID = 1033;

		/// <summary>Font family of the UI.
		/// </summary>
		public static string FontStyle = "Microsoft Sans Serif";

		/// <summary>Font size of the UI, in points.
		/// </summary>
		public static float FontSize = 9F;

		/// <summary>English key → (LCID → text).
		/// </summary>
		private readonly Dictionary<string, Dictionary<int, string>> texts = new Dictionary<string, Dictionary<int, string>>();

		public static TorvidexLoc Instance {
			get {
				if ( instance == null ) {
					instance = new TorvidexLoc();
				}
				return instance;
			}
		}

		/// <summary>Maps any LCID onto the supported LCID of its language; unsupported languages
		/// give English (1033).
		/// </summary>
		/// <param name="lcid">LCID, e.g. of the current culture</param>
		/// <returns>Supported LCID</returns>
		public static int GetStandardLCID( int lcid ) {
			// The primary language is the low 10 bits of the LCID.
			switch ( lcid & 0x3ff ) {
				case 0x01: return 1025;	// Arabic
				case 0x04:
					// Chinese: Taiwan, Hong Kong and Macao use traditional script.
					return ( lcid == 1028 || lcid == 3076 || lcid == 5124 ) ? 1028 : 2052;
				case 0x07: return 1031;	// German
				case 0x0a: return 1034;	// Spanish
				case 0x0c: return 1036;	// French
				case 0x10: return 1040;	// Italian
				case 0x11: return 1041;	// Japanese
				case 0x12: return 1042;	// Korean
				case 0x13: return 1043;	// Dutch
				case 0x16: return 2070;	// Portuguese
				case 0x19: return 1049;	// Russian
				case 0x1e: return 1054;	// Thai
				case 0x1f: return 1055;	// Turkish
				case 0x2a: return 1066;	// Vietnamese
				default: return 1033;	// English
			}
		}

		/// <summary>Sets the locale that Loc translates into.
		/// </summary>
		public void SetLocaleID( int lcid ) {
			localeID = lcid;
		}

		/// <summary>Reads the texts of a .loc file (format in the class summary).
		/// </summary>
		/// <param name="path">Full path of the .loc file</param>
		public void AddLocalizeSrc( string path ) {
			int[] headerLCIDs = null;
			foreach ( string line in File.ReadAllLines( path, Encoding.UTF8 ) ) {
				if ( line.Trim().Length == 0 || line.StartsWith( "#" ) ) {
					continue;
				}
				string[] cells = line.Split( '\t' );
				if ( headerLCIDs == null ) {
					headerLCIDs = new int[ cells.Length ];
					for ( int i = 1; i < cells.Length; i++ ) {
						headerLCIDs[ i ] = int.Parse( cells[ i ].Trim() );
					}
					continue;
				}
				Dictionary<int, string> translations;
				if ( !this.texts.TryGetValue( cells[ 0 ], out translations ) ) {
					translations = new Dictionary<int, string>();
					this.texts[ cells[ 0 ] ] = translations;
				}
				for ( int i = 1; i < cells.Length && i < headerLCIDs.Length; i++ ) {
					if ( cells[ i ].Length > 0 ) {
						translations[ headerLCIDs[ i ] ] = cells[ i ];
					}
				}
			}
		}

		/// <summary>Translates an English key into the current locale.
		/// </summary>
		/// <param name="englishKey">English text used as key</param>
		/// <returns>The translation, or the key itself when there is none</returns>
		public string Loc( string englishKey ) {
			Dictionary<int, string> translations;
			string text;
			if ( englishKey != null && this.texts.TryGetValue( englishKey, out translations ) && translations.TryGetValue( localeID, out text ) ) {
				return text;
			}
			return englishKey;
		}
	}
}
