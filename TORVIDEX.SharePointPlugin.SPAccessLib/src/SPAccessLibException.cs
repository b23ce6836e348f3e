/*
 * Defines the numeric error codes this library reports, maps a WebException onto one of them, and
 * builds the English short and detailed messages that each SPAccessLibException carries. Codes
 * come in three bands: 0x00xx for failed list and check-in or check-out operations, 0x01xx for
 * HTTP and network failures, and 0x10xx for the library's own checks, with 0xffff as the
 * catch-all. A thrower picks one code, or a short code plus a detail code. The constructor stores
 * the detail code in HResult and fills SimpleError and DetailError from ToErrorMessage and
 * ToDetailErrorMessage.
 */
using System;
using System.Net;

namespace TORVIDEX.SharePointPlugin.SPAccessLib {

	/// <summary>
	/// Exception carrying two codes: SimpleErrorCode selects the short message, and HResult (read
	/// back through ErrorCode) holds the detail code, which can differ from it when two codes are
	/// passed.
	/// </summary>
	public class SPAccessLibException : Exception
	{
		/// <summary>
		/// Operation failures in the 0x0001–0x0006 band.
		/// </summary>
		public const int WSS3_ERROR_CHECKOUT_FAILED = 0x0001;
		public const int WSS3_ERROR_CHECKIN_FAILED = 0x0002;
		public const int WSS3_ERROR_GETLISTITEMS_FAILED = 0x0003;
		public const int WSS3_ERROR_NOTSUPPORTED_URL = 0x0004;
		public const int WSS3_ERROR_COPYINTOITMES_NOTFOUND = 0x0005;
		public const int WSS3_ERROR_CHECKOUT_CONFLICT = 0x0006;
		/// <summary>
		/// HTTP and network failures in the 0x01xx band; WebException2ErroNo returns these.
		/// </summary>
		public const int WSS3_WEB_ERROR_UNAUTHORIZED = 0x0101;
		public const int WSS3_WEB_ERROR_NAMERESOLUTIONFAILURE = 0x0102;
		public const int WSS3_WEB_ERROR_CONNECTFAILURE = 0x0103;
		public const int WSS3_WEB_ERROR_NOTFOUND = 0x0104;
		public const int WSS3_WEB_ERROR_SERVICEUNAVAILABLE = 0x0105;
		public const int WSS3_WEB_ERROR_TIMEOUT = 0x0106;
		public const int WSS3_WEB_ERROR_INTERNALSERVERERROR = 0x0107;
		public const int WSS3_WEB_ERROR_UPLOAD_CONFLICT = 0x0108;
		public const int WSS3_WEB_ERROR_REQUESTENTITY_TOOLARGE = 0x0109;
		public const int WSS3_WEB_ERROR_REQUESTURI_TOOLONG = 0x010a;
		/// <summary>
		/// Failures the library detects itself, in the 0x10xx band.
		/// </summary>
		public const int SPAC_FILEPATH_NOTSET = 0x1001;
		public const int SPAC_ERROR_FILEUPLOAD_FAILED = 0x1002;
		public const int SPAC_ERROR_WEBNOTFOUND_FILEUPLOADING = 0x1003;
		public const int SPAC_ERROR_UPDATELISTITEMS_FAILED = 0x1004;
		public const int SPAC_ERROR_DOCLIB_NOTFOUND = 0x1005;
		public const int SPAC_ERROR_NOTSELECT_DOCLIB = 0x1006;
		public const int SPAC_ERROR_NOTSETTING_URL = 0x1007;
		public const int SPAC_ERROR_CONNECTFAILURE = 0x1008;
		public const int SPAC_ERROR_DUPLICATE = 0x1009;
		public const int SPAC_ERROR_SELECTFOLDER_ACCESS_FAILED = 0x100a;
		/// <summary>
		/// Fallback code: WebException2ErroNo returns it for any unmapped status, and both message
		/// switches send it to their default branch.
		/// </summary>
		public const int SPAC_ERROR_UNKNOWN = 0xffff;
		/// <summary>
		/// These two are uint because their high bit is set and they do not fit in an int.
		/// </summary>
		public const uint SOAP_SERVER_EXCEPTION_DUPLICATE = 0x810200BF;
		public const uint SOAP_SERVER_EXCEPTION_OVERWRITECHECKIN = 0x8107218E;

		/// <summary>
		/// The names the services throw with, mapped onto the codes above.
		/// </summary>
		public static class ErrNo
		{
			public const int Error = SPAC_ERROR_UNKNOWN;
			public const int FilePathNone = SPAC_FILEPATH_NOTSET;
			/// <summary>
			/// Each ErrNo name is only an alias, so an exception built from it holds the same
			/// number as the code it points to.
			/// </summary>
			public const int Error_CheckIn = WSS3_ERROR_CHECKIN_FAILED;
			public const int Error_FileUpload = SPAC_ERROR_FILEUPLOAD_FAILED;
			// Thrown when the upload PUT gets a 404, not when the file exists already.
			public const int Error_FileUpload_AlreadyExists = SPAC_ERROR_WEBNOTFOUND_FILEUPLOADING;
			public const int Error_FileUpdate = SPAC_ERROR_UPDATELISTITEMS_FAILED;
			/// <summary>
			/// Despite its name, this alias carries the check-out failure code 0x0001.
			/// </summary>
			public const int SPAccess_Error_SoapException = WSS3_ERROR_CHECKOUT_FAILED;
			// 0x810200BF on check-in (a property value refused, e.g. a duplicate); the plug-in
			// waits for 4105.
			public const int SPAccess_Error_NotCheckOut = SPAC_ERROR_DUPLICATE;
		}

		/// <summary>
		/// Returns HResult, which the constructors set to the detail code when two codes are given,
		/// so it can differ from SimpleErrorCode.
		/// </summary>
		public int ErrorCode
		{
			get
			{
				return this.HResult;
			}
		}

		/// <summary>
		/// Short message, set once by the constructor from SimpleErrorCode through ToErrorMessage;
		/// the protected setter lets subclasses replace it.
		/// </summary>
		public string SimpleError{
			get;
			protected set;
		}

		public int SimpleErrorCode
		{
			get;
			protected set;
		}

		/// <summary>
		/// Longer message with guidance, from ToDetailErrorMessage; empty when the code has no case
		/// there, such as 0x0005 or 0xffff.
		/// </summary>
		public string DetailError
		{
			get;
			protected set;
		}

		/// <summary>
		/// Maps a WebException to a 0x01xx code by its Status, and for protocol errors by the HTTP
		/// status of the response; for example a 404 response gives WSS3_WEB_ERROR_NOTFOUND
		/// (0x0104).
		/// </summary>
		public static int WebException2ErroNo(WebException we)
		{
			if (we.Status == WebExceptionStatus.ProtocolError) {
				// A ProtocolError carries a server response, which is cast to HttpWebResponse so
				// its StatusCode can be read.
				HttpWebResponse resp = (HttpWebResponse)we.Response;
				if(resp.StatusCode == HttpStatusCode.Unauthorized){
					return SPAccessLibException.WSS3_WEB_ERROR_UNAUTHORIZED;
				}else if(resp.StatusCode == HttpStatusCode.NotFound){
					return SPAccessLibException.WSS3_WEB_ERROR_NOTFOUND;
				}else if(resp.StatusCode == HttpStatusCode.ServiceUnavailable){
					return SPAccessLibException.WSS3_WEB_ERROR_SERVICEUNAVAILABLE;
				}else if(resp.StatusCode == HttpStatusCode.InternalServerError){
					return SPAccessLibException.WSS3_WEB_ERROR_INTERNALSERVERERROR;
				}else if(resp.StatusCode == HttpStatusCode.Conflict){
					return SPAccessLibException.WSS3_WEB_ERROR_UPLOAD_CONFLICT;
				}else if(resp.StatusCode == HttpStatusCode.RequestEntityTooLarge){
					return SPAccessLibException.WSS3_WEB_ERROR_REQUESTENTITY_TOOLARGE;
				}else if(resp.StatusCode == HttpStatusCode.RequestUriTooLong){
					return SPAccessLibException.WSS3_WEB_ERROR_REQUESTURI_TOOLONG;
				}
			}else if(we.Status == WebExceptionStatus.NameResolutionFailure){
				return SPAccessLibException.WSS3_WEB_ERROR_NAMERESOLUTIONFAILURE;
			}else if(we.Status == WebExceptionStatus.ConnectFailure){
				return SPAccessLibException.WSS3_WEB_ERROR_CONNECTFAILURE;
			}else if(we.Status == WebExceptionStatus.Timeout){
				return SPAccessLibException.WSS3_WEB_ERROR_TIMEOUT;
			}
			// Reached both for unlisted statuses and for protocol errors with an unlisted HTTP
			// code such as 403, which all become SPAC_ERROR_UNKNOWN.
			return SPAccessLibException.SPAC_ERROR_UNKNOWN;
		}

		/// <summary>
		/// エラー番号を詳細なエラーメッセージに変換します。
		/// </summary>
		/// <returns> 詳細なエラーメッセージ </returns>
		/// <param name="errorCode"> DetailErrorに変換したいエラー番号 </param>
		public static string ToDetailErrorMessage(int errorCode)
		{
			// Starts empty so that any code without a case, including SPAC_ERROR_UNKNOWN and
			// WSS3_ERROR_COPYINTOITMES_NOTFOUND, returns an empty detail.
			string errorMessage = string.Empty;
			switch (errorCode)
			{
				// ファイルパスが未設定
				case SPAC_FILEPATH_NOTSET:
					errorMessage = "File path not specified.";
					break;

				// チェックアウトに失敗
				case WSS3_ERROR_CHECKOUT_FAILED:
					errorMessage = "Failed to check out file.";
					break;

				// チェックインに失敗
				case WSS3_ERROR_CHECKIN_FAILED:
					errorMessage = "Failed to check in file.";
					break;

				// ファイルのアップロードに失敗
				case SPAC_ERROR_FILEUPLOAD_FAILED:
					errorMessage = "Failed to upload file.";
					break;

				// URLの名前解決ができないとき
				case WSS3_WEB_ERROR_NAMERESOLUTIONFAILURE:
					errorMessage = "Domain name service could not resolve host name.\r\n";
					errorMessage += "Check if URL of targeted Microsoft SharePoint site is incorrect, network is not connected, or antivirus or firewall software are blocking connection.";
					break;

				// 認証に失敗
				case WSS3_WEB_ERROR_UNAUTHORIZED:
					errorMessage = "Failed to authenticate Microsoft SharePoint site.\r\n";
					errorMessage += "The user name, password, domain, or URL of the targeted Microsoft SharePoint site may be invalid or incorrect.";
					break;

				// サーバーに接続できない
				case WSS3_WEB_ERROR_CONNECTFAILURE:
				// The WebException connect failure and the library's own connect failure share one
				// message.
				case SPAC_ERROR_CONNECTFAILURE:
					errorMessage = "Failed to connect to Microsoft SharePoint site.\r\n";
					errorMessage += "Check if URL of targeted Microsoft SharePoint site is incorrect, network is not connected, or antivirus or firewall software are blocking connection.";
					break;

				// サイトが見つからない
				case WSS3_WEB_ERROR_NOTFOUND:
					errorMessage = "Cannot find Microsoft SharePoint site you attempted to access.\r\n";
					errorMessage += "Check that URL of targeted Microsoft SharePoint site is correct or if the Microsoft SharePoint site has been deleted.";
					break;

				// ドキュメントライブラリが見つからない
				case SPAC_ERROR_DOCLIB_NOTFOUND:
					errorMessage = "Cannot find document library valid to upload document on Microsoft SharePoint site you attempted to access. Check if Microsoft SharePoint site is running normally.";
					break;

				// ドキュメントライブラリが未選択
				case SPAC_ERROR_NOTSELECT_DOCLIB:
					errorMessage = "Could not acquire valid document library name from location to upload file. Check if location to upload file is set.";
					break;

				// サポートしていないURL
				case WSS3_ERROR_NOTSUPPORTED_URL:
					errorMessage = "Prefix of specified URL is not supported. The URL of the targeted Microsoft SharePoint site may be incorrect.";
					break;

				// URLが未指定
				case SPAC_ERROR_NOTSETTING_URL:
					errorMessage = "URL of targeted Microsoft SharePoint site is not set. Check if URL is set in transmission settings.";
					break;

				// サイトがない（ホストはあるが、指定のパスのサイトがない）
				case SPAC_ERROR_WEBNOTFOUND_FILEUPLOADING:
					// This code has no wording of its own in ToErrorMessage and falls under the
					// generic upload failure there.
					errorMessage = "Server returned a 404 error while uploading file.\r\n";
					errorMessage += "The size of the file being sent may have exceeded the maximum request size limit for the IIS web site.";
					break;

				// 過負荷
				case WSS3_WEB_ERROR_SERVICEUNAVAILABLE:
					errorMessage = "Microsoft SharePoint site returned 503 error during access attempt.\r\n";
					errorMessage += "Cannot access because of excessive access on the Microsoft SharePoint site have overloaded the server or due to maintenance or some other cause.\r\n";
					errorMessage += "Check that the Microsoft SharePoint service is operating normally.";
					break;

				// タイムアウト
				case WSS3_WEB_ERROR_TIMEOUT:
					errorMessage = "No response within timeout period from Microsoft SharePoint site during access attempt.\r\n";
					errorMessage += "Check that the Microsoft SharePoint service is operating normally.";
					break;

				// プロパティの値が重複
				case SPAC_ERROR_DUPLICATE:
					errorMessage = "Value set in properties of file already being used in upload location.\r\n";
					errorMessage += "Reset with a value that is unique.";
					break;

				// サーバ内での問題が発生
				case WSS3_WEB_ERROR_INTERNALSERVERERROR:
					errorMessage = "Could not complete process because of internal error on the server.\r\n";
					errorMessage += "Check that the Microsoft SharePoint service is operating normally.";
					break;

				// 処理個所で既にファイルがロックされている場合
				case WSS3_WEB_ERROR_UPLOAD_CONFLICT:
					errorMessage = "Cannot execute request because of competition on the server.\r\n";
					errorMessage += "Check whether a file with the same name as the file being uploaded hasn't already been checked out by another person.";
					break;

				// 操作対象リソースの容量超過
				case WSS3_WEB_ERROR_REQUESTENTITY_TOOLARGE:
					errorMessage = "Process was rejected because the size of the data requested exceeded the limit of the server.\r\n";
					errorMessage += "Check the settings of the maximum size of upload of the Microsoft SharePoint site or the setting of the maximum request size of the IIS web site.";
					break;

				// URL が長すぎる
				case WSS3_WEB_ERROR_REQUESTURI_TOOLONG:
					errorMessage = "Process was rejected because the requested URL exceeded the length of URLs that the server can process.\r\n";
					errorMessage += "Check that the URL isn't too long or that a file with just an extension and no file name wasn't sent.";
					break;

				// プロパティの反映に失敗
				case SPAC_ERROR_UPDATELISTITEMS_FAILED:
					errorMessage = "Failed to record property of files after file was uploaded.\r\n";
					errorMessage += "A setting that requires an input may be empty or have an illegal value in it.";
					break;

				// ドキュメントライブラリまたはフォルダが見つからない Parameter Invalid
				// ドキュメントライブラリまたはフォルダの作成に失敗
				case WSS3_ERROR_GETLISTITEMS_FAILED:
					errorMessage = "Failed to acquire information about folder or document library during access attempt.\r\n";
					errorMessage += "Check your network connection and whether the document library and folder haven't already been deleted from the Microsoft SharePoint site.";
					break;

				// 参照先になるフォルダの検出に失敗
				case SPAC_ERROR_SELECTFOLDER_ACCESS_FAILED:
					errorMessage = "Could not detect folder on Microsoft SharePoint site during access attempt.\r\n";
					errorMessage += "Check your network connection and whether the document library and folder haven't already been deleted from the Microsoft SharePoint site.";
					break;

				// すでに同一名のチェックアウトファイルが存在します
				case WSS3_ERROR_CHECKOUT_CONFLICT:
					errorMessage = "Failed to check out file.\r\n";
					errorMessage += "Check whether a file with the same name as the file being uploaded hasn't already been checked out by another person.";
					break;

				// Unmatched codes give an empty string rather than an "unknown" text, unlike
				// ToErrorMessage.
				default:
					errorMessage = string.Empty;
					break;
			}
			return errorMessage;
		}

		/// <summary>
		/// エラー番号を文字列に変換します。
		/// </summary>
		/// <returns> エラーメッセージ </returns>
		/// <param name="errorCode"> エラー番号を表すint </param>
		public static string ToErrorMessage(int errorCode)
		{
			// Maps codes to a short message, grouping several codes onto one text; every code
			// without a case falls to the "unknown" default, so the result is never empty.
			string erroeMessage = string.Empty;
			switch (errorCode)
			{
				// ファイルパスが未設定
				case SPAC_FILEPATH_NOTSET:
					erroeMessage = "File path not specified.";
					break;

				// チェックアウトに失敗
				case WSS3_ERROR_CHECKOUT_FAILED:
				// A check-out conflict reads the same as a plain check-out failure here; only the
				// detail message tells them apart.
				case WSS3_ERROR_CHECKOUT_CONFLICT:
					erroeMessage = "Failed to check out file.";
					break;

				// チェックインに失敗
				case WSS3_ERROR_CHECKIN_FAILED:
					erroeMessage = "Failed to check in file.";
					break;

				// ファイルのアップロードに失敗
				case SPAC_ERROR_FILEUPLOAD_FAILED:
				// The 404 during upload is reported as a plain upload failure in the short
				// message.
				case SPAC_ERROR_WEBNOTFOUND_FILEUPLOADING:
					erroeMessage = "Failed to upload file.";
					break;

				// URL
				case WSS3_ERROR_NOTSUPPORTED_URL:

				// サーバがみつからない
				case WSS3_WEB_ERROR_NAMERESOLUTIONFAILURE:

				//サーバーに接続できない
				case WSS3_WEB_ERROR_CONNECTFAILURE:
					// 過負荷
				case WSS3_WEB_ERROR_SERVICEUNAVAILABLE:

				// ドキュメントライブラリが見つからない
				case SPAC_ERROR_DOCLIB_NOTFOUND:
				// Unsupported URL, name resolution, connect failures, 503, a missing document
				// library and an unset URL all collapse into one "Failed to connect" message.
				case SPAC_ERROR_NOTSETTING_URL:
				case SPAC_ERROR_CONNECTFAILURE:
					erroeMessage = "Failed to connect to Microsoft SharePoint site.";
					break;

				//認証に失敗
				case WSS3_WEB_ERROR_UNAUTHORIZED:
					erroeMessage = "Failed to authenticate Microsoft SharePoint site.";
					break;

				// サイトが見つからない
				case WSS3_WEB_ERROR_NOTFOUND:
					erroeMessage = "Cannot find Microsoft SharePoint site.";
					break;

				// ドキュメントライブラリが未選択
				case SPAC_ERROR_NOTSELECT_DOCLIB:
					erroeMessage = "Document library of upload location is not selected.";
					break;

				// プロパティの値が重複
				case SPAC_ERROR_DUPLICATE:
					erroeMessage = "Duplicate value exists in property settings of file.";
					break;

				// プロパティの反映に失敗
				case SPAC_ERROR_UPDATELISTITEMS_FAILED:
					erroeMessage = "Failed to record property of files.";
					break;

				// サーバ内での問題が発生
				case WSS3_WEB_ERROR_INTERNALSERVERERROR:
					erroeMessage = "Could not complete process because of internal error on the server.";
					break;

				// ドキュメントライブラリまたはフォルダが見つからない Parameter Invalid
				// ドキュメントライブラリまたはフォルダの作成に失敗
				// 参照先になるフォルダの検出に失敗
				case WSS3_ERROR_GETLISTITEMS_FAILED:
				case SPAC_ERROR_SELECTFOLDER_ACCESS_FAILED:
					erroeMessage = "Could not access specified document library or folder.";
					break;

				// タイムアウト
				case WSS3_WEB_ERROR_TIMEOUT:
					erroeMessage = "Operation has timed out.";
					break;

				// 処理過程で既にファイルがロックされている場合
				case WSS3_WEB_ERROR_UPLOAD_CONFLICT:
					erroeMessage = "Cannot execute request because of competition on the server.";
					break;

				// 操作対象リソースの容量超過
				case WSS3_WEB_ERROR_REQUESTENTITY_TOOLARGE:
					erroeMessage = "Process was rejected because the size of the data requested exceeded the limit of the server.";
					break;

				// URL が長すぎる
				case WSS3_WEB_ERROR_REQUESTURI_TOOLONG:
					erroeMessage = "Process was rejected because the requested URL exceeded the length of URLs that the server can process.";
					break;

				// Covers SPAC_ERROR_UNKNOWN, WSS3_ERROR_COPYINTOITMES_NOTFOUND and any number not
				// declared above.
				default:
					erroeMessage = "An unknown error has occurred.";
					break;
			}
			return erroeMessage;
		}

		/// <summary>
		/// Single-code form: HResult, SimpleErrorCode and both messages all come from the same
		/// code; Message keeps the base Exception default.
		/// </summary>
		public SPAccessLibException(int errorCode)
		{
			this.HResult = errorCode;
			this.SimpleErrorCode = errorCode;
			this.SimpleError = ToErrorMessage(errorCode);
			this.DetailError = ToDetailErrorMessage(errorCode);
		}

		/// <summary>
		/// Two-code form without a message: HResult gets the detail code, so ErrorCode reports it.
		/// A detail code of SPAC_ERROR_UNKNOWN gives an empty DetailError, since this overload has
		/// no fallback.
		/// </summary>
		public SPAccessLibException(int simple_errorCode, int detail_errorCode)
		{
			this.HResult = detail_errorCode;
			this.SimpleErrorCode = simple_errorCode;
			this.SimpleError = ToErrorMessage(simple_errorCode);
			this.DetailError = ToDetailErrorMessage(detail_errorCode);
		}

		/// <summary>
		/// Same as the single-code form, but Message is the caller's text.
		/// </summary>
		public SPAccessLibException(string message, int errorCode) : base (message)
		{
			this.HResult = errorCode;
			this.SimpleErrorCode = errorCode;
			this.SimpleError = ToErrorMessage(errorCode);
			this.DetailError = ToDetailErrorMessage(errorCode);
		}

		/// <summary>
		/// Two codes plus a message; HResult and ErrorCode report the detail code even when the
		/// detail text falls back to the short code.
		/// </summary>
		public SPAccessLibException(string message, int simpleErrorno, int detailErrorno)
			: base (message)
		{

			this.HResult = detailErrorno;

			this.SimpleErrorCode = simpleErrorno;
			this.SimpleError = ToErrorMessage(simpleErrorno);
			// If the detail code is the unknown code, the detail text comes from the short code
			// instead; for example (msg, 0x1002, 0xffff) gives HResult 0xffff and DetailError
			// "Failed to upload file."
			this.DetailError = ToDetailErrorMessage(detailErrorno == SPAC_ERROR_UNKNOWN? simpleErrorno: detailErrorno);
		}

	}
}
