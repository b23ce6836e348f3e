/*
 * Writes files and their column values to SharePoint document libraries for the logged-in account.
 * It checks whether a library demands checkout and checks files out and in through the Lists web
 * service. It uploads file bytes by HTTP PUT, and it updates an item's columns with an
 * UpdateListItems batch. AccountInfo.AuthMethod picks the authentication: Windows credentials
 * through WebClient for Default, or the stored authentication cookie for ClaimBasedSPOnline. The
 * checkout, check-in, upload and update methods log and turn failures into SPAccessLibException
 * with an ErrNo, so callers handle one exception type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_Lists;

namespace TORVIDEX.SharePointPlugin.SPAccessLib {
	/// <summary>選択中のツリーノードに属する情報を更新することができます
	/// </summary>
	public class SPAccessFileUplaoadAndUpdateService : AbstructSPAccessListsWebService {
		/// <summary>SharePointリストの操作を行うオブジェクトを生成します。
		/// </summary>
		/// <param name="accountInfo">ログイン情報</param>
		public SPAccessFileUplaoadAndUpdateService( LoginAccountInformation accountInfo ) : base( accountInfo ) {
			SPWriteLog.Instance.Debug( "Start" );
			// The base constructor also receives accountInfo; this assignment sets the AccountInfo
			// property that every method below reads for proxies and credentials.
			this.AccountInfo = accountInfo;
			SPWriteLog.Instance.Debug( "End" );
		}

		/// <summary>
		/// チェックアウトが必要かのチェックを行います
		/// </summary>
		/// <param name="doclibName">ドキュメントライブラリ名</param>
		/// <returns>チェックアウトが必要な場合はtrue、不要の場合はfalse</returns>
		public bool IsRequireCheckout( string doclibName ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "doclibName:" + ( doclibName != null ? doclibName.ToString() : "null" ) );
			bool ret = false;
			// Each call creates a proxy and fetches the list schema. The comparison ignores case,
			// so "true" and "TRUE" both count. A missing RequireCheckout attribute makes the
			// indexer return null, and the resulting NullReferenceException is not caught or
			// wrapped here.
			if ( string.Compare( this.CreateSharePointLists( this.AccountInfo ).GetList( doclibName ).Attributes[ "RequireCheckout" ].Value, "True", true ) == 0 ) {
				ret = true;
			}
			SPWriteLog.Instance.Trace( "ret:" + ret.ToString() );
			SPWriteLog.Instance.Debug( "End" );
			return ret;
		}

		/// <summary>
		/// 指定ファイルのチェックアウトを行います。
		/// </summary>
		/// <param name="filePath">チェックアウトを行うファイルパス</param>
		public void CheckOutFile( string filePath ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "filePath:" + ( filePath != null ? filePath.ToString() : "null" ) );

			Lists lists = this.CreateSharePointLists( this.AccountInfo );
			try {
				// Only an empty string is rejected here; a null path is passed on to the service.
				if ( filePath == string.Empty ) {
					throw new SPAccessLibException( SPAccessLibException.ErrNo.FilePathNone );
				}
				// The Lists service takes string arguments: "false" for checking out to a local
				// copy, and an empty last-modified value.
				lists.CheckOutFile( filePath, "false", string.Empty );
			} catch ( SoapException e ) {
				SPWriteLog.Instance.Error( e );
#pragma warning disable CA1304				
				// The SOAP fault's detail text becomes the exception message.
				throw new SPAccessLibException( e.Detail.InnerText, SPAccessLibException.ErrNo.SPAccess_Error_SoapException );
#pragma warning restore CA1304
			} catch ( SPAccessLibException e ) {
				SPWriteLog.Instance.Error( e );
				throw e;
			} catch ( Exception e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.ErrNo.Error );
			} finally {
				SPWriteLog.Instance.Debug( "End" );
			}
		}
		/// <summary>
		/// 指定ファイルのチェックインを行います。
		/// </summary>
		/// <param name="filePath">チェックインを行うファイルパス</param>
		/// <param name="comment">コメント</param>
		/// <param name="checkinType">チェックインタイプ</param>
		public void CheckInFile( string filePath, string comment, SPCheckinType checkinType ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "filePath:" + ( filePath != null ? filePath.ToString() : "null" ) );
			SPWriteLog.Instance.Trace( "comment:" + ( comment != null ? comment.ToString() : "null" ) );
			SPWriteLog.Instance.Trace( "checkinType:" + checkinType.ToString() + "(" + ( ( int )checkinType ).ToString() + ")" );

			Lists lists = this.CreateSharePointLists( this.AccountInfo );
			try {
				if ( filePath == string.Empty ) {
					throw new SPAccessLibException( SPAccessLibException.ToErrorMessage( SPAccessLibException.ErrNo.FilePathNone ), SPAccessLibException.ErrNo.FilePathNone );
				}

				// The enum's integer value, as text, is the check-in type the service receives.
				if ( !lists.CheckInFile( filePath, comment, ( ( int )checkinType ).ToString() ) ) {
					throw new SPAccessLibException( SPAccessLibException.ToErrorMessage( SPAccessLibException.ErrNo.Error_CheckIn ), SPAccessLibException.ErrNo.Error_CheckIn ); //エラーの詳細が得られないので、エラーコードのみ
				}
			} catch ( SoapException e ) {
				// The fault detail is parsed so that the two known error codes below can be told
				// apart from other failures. Exceptions thrown inside this handler skip the catch
				// clauses below, so they reach the caller without the Error log.
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml( e.Detail.OuterXml );
				XmlNodeList errorCodeNodes = xmlDoc.GetElementsByTagName( "errorcode" );
				uint errorCode = 0x00000000;
				bool detectedErrorCode = false;
				// The first errorcode element whose text parses as hex wins, and unparseable ones
				// are passed over. For example, "1A" gives 26, and a "0x" prefix is accepted with
				// base 16.
				foreach ( XmlNode errorCodeNode in errorCodeNodes ) {
					try {
						errorCode = System.Convert.ToUInt32( errorCodeNode.InnerText, 16 );
						detectedErrorCode = true;
						break;
					} catch ( Exception ) {
						detectedErrorCode = false;
					}
				}

				if ( detectedErrorCode && errorCode == SPAccessLibException.SOAP_SERVER_EXCEPTION_DUPLICATE ) {  //  リスト要素が未チェックアウトを特定するコード。該当するエラーコード
					throw new SPAccessLibException( e.Detail.InnerText, SPAccessLibException.ErrNo.SPAccess_Error_NotCheckOut );
				} else if ( detectedErrorCode && errorCode == SPAccessLibException.SOAP_SERVER_EXCEPTION_OVERWRITECHECKIN ) {
					if ( checkinType == SPCheckinType.OverwriteCheckIn ) {
						this.CheckInFile( filePath, comment, SPCheckinType.MinorCheckIn );//マイナーチェックインでリトライ
					}
					//マイナーチェックインであるならば、エラーではない。何もせずに復帰
				} else {
					// This branch also covers faults where no errorcode could be parsed.
					throw new SPAccessLibException( e.Detail.InnerText, SPAccessLibException.ErrNo.Error_CheckIn );
				}
			} catch ( SPAccessLibException e ) {
				SPWriteLog.Instance.Error( e );
				throw e;
			} catch ( Exception e ) {
				SPWriteLog.Instance.Error( e );
				// Unexpected errors are mapped to Error_CheckIn, not to the generic Error that
				// CheckOutFile uses.
				throw new SPAccessLibException( e.Message, SPAccessLibException.ErrNo.Error_CheckIn );
			} finally {
				SPWriteLog.Instance.Debug( "End" );
			}
		}

		#region FileUpload

		/// <summary> 指定したファイルをアップロードする
		/// </summary>
		/// <param name="sourceFilePath">アップロードファイルのフルパス</param>
		/// <param name="uploadFilePath">アップロード先のURL</param>
		public void FileUpload( string sourceFilePath, string uploadFilePath ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "sourceFilePath:" + ( sourceFilePath != null ? sourceFilePath.ToString() : "null" ) );
			SPWriteLog.Instance.Trace( "uploadFilePath:" + ( uploadFilePath != null ? uploadFilePath.ToString() : "null" ) );
			try {
				// Both paths are required; a missing one is reported as FilePathNone.
				if ( string.IsNullOrEmpty( sourceFilePath ) || string.IsNullOrEmpty( uploadFilePath ) ) {
					throw new SPAccessLibException( SPAccessLibException.ErrNo.Error_FileUpload, SPAccessLibException.ErrNo.FilePathNone );
				}

				// Only two authentication methods are handled. With any other AuthMethod value,
				// nothing is uploaded and the method returns normally.
				if ( this.AccountInfo.AuthMethod == LoginAccountInformation.AuthenticationMethod.Default ) {
					byte[] byteData;
					using ( FileStream fileStream = new FileStream( sourceFilePath, FileMode.Open, FileAccess.Read ) ) {
						BinaryReader binaryReader = new BinaryReader( fileStream );
						// The whole file is read into memory, and Convert.ToInt32 throws for files of
						// 2 GB or more; the file is closed either way.
						byteData = binaryReader.ReadBytes( Convert.ToInt32( fileStream.Length ) );

						binaryReader.Close();
					}

					string userName = this.AccountInfo.UserName;
					string password = this.AccountInfo.Password;
					string domain = this.AccountInfo.Domain;
					NetworkCredential credential = new NetworkCredential( userName, password, domain );

					WebClient client = new WebClient();
					client.Credentials = credential;

					// WebClient sends the bytes as a single PUT, and an HTTP error status surfaces
					// as the WebException handled below.
					client.UploadData( uploadFilePath, "PUT", byteData );
				} else if ( this.AccountInfo.AuthMethod == LoginAccountInformation.AuthenticationMethod.ClaimBasedSPOnline ) {
					HttpWebRequest request = ( HttpWebRequest )WebRequest.Create( uploadFilePath );

					request.CookieContainer = new CookieContainer();
#pragma warning disable CA1304					
					// A cookie container sends the cookie only to URLs matching its domain and
					// path, so uploadFilePath must lie within SiteUrl's site for it to be sent.
					request.CookieContainer.Add( new Uri( this.AccountInfo.SiteUrl ), this.AccountInfo.AuthenticatedCookie );
#pragma warning restore CA1304
					request.UnsafeAuthenticatedConnectionSharing = true;
					// With buffering off, ContentLength must be set before GetRequestStream is
					// called, or the request stream cannot be obtained. The file is then streamed
					// instead of being held in memory as in the Default branch.
					request.AllowWriteStreamBuffering = false;
					request.Method = "PUT";
					using ( var fileStream = new FileStream( sourceFilePath, FileMode.Open, FileAccess.Read ) ) {
						request.ContentLength = fileStream.Length;
						using ( var requestStream = request.GetRequestStream() ) {
							using ( BinaryReader br = new BinaryReader( fileStream ) ) {
								// Chunks are 102400 bytes. For example, a 250000-byte file goes
								// out as 102400, 102400 and 45200 bytes.
								int bufferLength = 1024 * 100;
								byte[] buffer = new byte[ bufferLength ];
								int readSize = 0;
								while ( ( readSize = fileStream.Read( buffer, 0, bufferLength ) ) > 0 ) {
									requestStream.Write( buffer, 0, readSize );
								}
							}
						}
					}
					// GetResponse completes the PUT and turns an HTTP error status into a
					// WebException; the response body itself is not used.
					using ( HttpWebResponse response = ( HttpWebResponse )request.GetResponse() ) {
					}
				}

			} catch ( WebException e ) {
				SPWriteLog.Instance.Error( e );
				int errNo = SPAccessLibException.WebException2ErroNo( e );
				// WSS3_WEB_ERROR_NOTFOUND is what WebException2ErroNo gives for an HTTP 404 on the PUT;
				// it gets its own ErrNo, whose message names the request size limit.
				if ( errNo == SPAccessLibException.WSS3_WEB_ERROR_NOTFOUND ) {
					throw new SPAccessLibException( e.Message, SPAccessLibException.ErrNo.Error_FileUpload_AlreadyExists );
				}
				// Other web failures keep the mapped number as the third argument.
				throw new SPAccessLibException( e.Message, SPAccessLibException.ErrNo.Error_FileUpload, errNo );
			} catch ( SPAccessLibException e ) {
				SPWriteLog.Instance.Error( e );
				throw e;
			} catch ( Exception e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.ErrNo.Error_FileUpload );
			} finally {
				SPWriteLog.Instance.Debug( "End" );
			}
		}

		/// <summary> 指定したファイル情報をアップデートする
		/// </summary>
		/// <param name="doclibName">ドキュメントライブラリ名</param>
		/// <param name="uploadFilePath">アップデート先のURL</param>
		/// <param name="uploadFileInfo">アップデートするファイルの情報</param>
		/// <param name="fieldinfoList">フィールドのインフォメーションのリスト</param>
		public void FileUpdate( string doclibName, string uploadFilePath, ContentInformation uploadFileInfo, List<FieldInformation> fieldinfoList ) {
			SPWriteLog.Instance.Debug( "Start" );
			SPWriteLog.Instance.Trace( "doclibName:" + ( doclibName != null ? doclibName.ToString() : "null" ) );
			SPWriteLog.Instance.Trace( "uploadFilePath:" + ( uploadFilePath != null ? uploadFilePath.ToString() : "null" ) );
			List<FieldInformation> fieldInformationList = new List<FieldInformation>();
			try {
				// A null fieldinfoList throws inside the try and is reported as Error_FileUpdate.
				foreach ( FieldInformation field in fieldinfoList ) {
					// These flags are compared against uppercase "TRUE" exactly. FileLeafRef is
					// left out here, and FileRef is appended separately below.
					if ( field.ReadOnly == "TRUE" || field.Hidden == "TRUE" || field.FieldName == "FileLeafRef" ) {
						continue;
					}
					// The exact-type test means subclasses of TypeUserInfo are not checked by
					// IsUnauthorized and are always sent.
					if ( typeof( TypeUserInfo ) == field.GetType() && ( ( TypeUserInfo )field ).IsUnauthorized( this.AccountInfo ) ) {
						continue;
					}
					fieldInformationList.Add( field );
				}

				Lists ls = this.CreateSharePointLists( this.AccountInfo );
				// An empty view name is passed. The first child's Name is the list ID that
				// UpdateListItems needs.
				XmlNode info = ls.GetListAndView( doclibName, "" );
				string listId = info.ChildNodes[ 0 ].Attributes[ "Name" ].Value;
				string viewId = info.ChildNodes[ 1 ].Attributes[ "Name" ].Value;

				XmlDocument rootDoc = new XmlDocument();
				XmlElement batchElement = rootDoc.CreateElement( "Batch" );
				// OnError Continue lets the batch run on after an error; failures are read from
				// the returned ErrorCode instead.
				batchElement.SetAttribute( "OnError", "Continue" );
				string parameterUploadFileRef = "<Field Name='FileRef'>" + System.Security.SecurityElement.Escape( uploadFilePath ) + "</Field>";
				string parameterFields = string.Empty;
				foreach ( FieldInformation fi in fieldInformationList ) {
					// Only exact UnknownTypeInfo objects are dropped here; base FieldInformation
					// objects still go out.
					if ( typeof( UnknownTypeInfo ) == fi.GetType() ) {
						continue;
					}
					XmlElement fieldElement = rootDoc.CreateElement( "Field" );
					// A DateTime field with an empty value falls to the plain branch and is sent
					// empty.
					if ( fi.Type == FieldType.DateTime.ToString() && fi.FieldValue != string.Empty ) {
						// The literal DateTimeToday is replaced with the current local time.
						if ( fi.FieldValue == "DateTimeToday" ) {
							// Under a non-Gregorian calendar, formatting with the current culture
							// would write that calendar's year numbers, so InvariantCulture forces
							// Gregorian digits.
							if ( !( CultureInfo.CurrentCulture.DateTimeFormat.Calendar is GregorianCalendar ) ) {
								fieldElement.InnerText = DateTime.Now.ToString( "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture );
							} else {
								fieldElement.InnerText = DateTime.Now.ToString( "yyyy-MM-ddTHH:mm:ssZ" );
							}
						} else {
							if ( !( CultureInfo.CurrentCulture.DateTimeFormat.Calendar is GregorianCalendar ) ) {
								// Parsing with the current culture reads the value in the form the
								// user saw it, before it is rewritten in the fixed pattern.
								fieldElement.InnerText = DateTime.Parse( fi.FieldValue, CultureInfo.CurrentCulture ).ToString( "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture );
							} else {
								fieldElement.InnerText = DateTime.Parse( fi.FieldValue ).ToString( "yyyy-MM-ddTHH:mm:ssZ" );
							}
						}
					} else {
						// Any field other than DateTime, and any DateTime field with an empty
						// value, is sent as its FieldValue text.
						fieldElement.InnerText = fi.FieldValue;
					}

					// Setting InnerText and then reading InnerXml escapes the value, so "A&B"
					// becomes "A&amp;B". The field name is escaped separately.
					parameterFields = parameterFields + "<Field Name='" + System.Security.SecurityElement.Escape( fi.FieldName ) + "'>" + fieldElement.InnerXml + "</Field>";
				}
				// The single Update method carries the item ID first, then the column values, then
				// the FileRef path.
				batchElement.InnerXml = "<Method ID='1' Cmd='Update'><Field Name='ID'>" + uploadFileInfo.ID + "</Field>" + parameterFields + parameterUploadFileRef + "</Method>";
				XmlNode results = ls.UpdateListItems( listId, batchElement );
				XmlDocument doc = new XmlDocument();
				doc.LoadXml( results.OuterXml );
				XmlNodeList nodes = doc.GetElementsByTagName( "ErrorCode" );
				uint errNo = 0;
				if ( nodes.Count > 0 ) {
					// Only the first ErrorCode is read, parsed as hex. "0x00000000" gives 0,
					// meaning success, as does a missing ErrorCode. Non-hex text throws
					// FormatException, which is reported as Error_FileUpdate.
					errNo = System.Convert.ToUInt32( nodes[ 0 ].InnerText, 16 );
				}
				if ( errNo != 0 ) {
					nodes = doc.GetElementsByTagName( "ErrorText" );
					string errTxt = string.Empty;
					if ( nodes.Count > 0 ) {
						// The message comes from the first ErrorText, or is empty if there is
						// none.
						errTxt = nodes[ 0 ].InnerText;
					}
#pragma warning disable CA1303
					throw new SPAccessLibException( errTxt, SPAccessLibException.ErrNo.Error_FileUpdate );
#pragma warning restore CA1303
				}
			} catch ( SPAccessLibException e ) {
				// This clause comes before the general handlers so the update error thrown above
				// keeps its message and ErrNo.
				SPWriteLog.Instance.Error( e );
				throw e;
			} catch ( WebException e ) {
				SPWriteLog.Instance.Error( e );
				// As in FileUpload, the mapped web error number goes along as the third argument.
				int errNo = SPAccessLibException.WebException2ErroNo( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.ErrNo.Error_FileUpdate, errNo );
			} catch ( Exception e ) {
				SPWriteLog.Instance.Error( e );
				throw new SPAccessLibException( e.Message, SPAccessLibException.ErrNo.Error_FileUpdate );
			} finally {
				SPWriteLog.Instance.Debug( "End" );
			}
		}
		#endregion
	}
}
