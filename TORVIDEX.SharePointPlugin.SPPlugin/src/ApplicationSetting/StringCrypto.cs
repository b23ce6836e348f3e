/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV derived by PBKDF2 from a
 * password, and hashes strings to hex SHA-256. The password is itself the SHA-256 hex of the first
 * non-empty network adapter address followed by the user name, and it is recomputed on each use.
 * Text encrypted here can therefore be decrypted with this key only by the same user on a machine
 * that reports the same first address. Both crypto methods return an empty string instead of
 * throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting
{
    /// <summary>
    /// 文字列を暗号化、復号化するクラス
    /// </summary>
    internal class StringCrypto
    {
        /// <summary>
        /// パスワード
        /// </summary>
        private static string Password { get { return (GetHashCodeSHA256(GetMacAdress() + Environment.UserName)); } }

        /// <summary>
        /// プライベート コンストラクタ
        /// </summary>
        private StringCrypto()
        {
        }

        /// <summary>
        /// Macアドレスを取得
        /// </summary>
        /// <returns>Macアドレス</returns>
        private static string GetMacAdress()
	    {
            
		    // Takes the first adapter, in the order GetAllNetworkInterfaces returns them, whose
		    // physical address is non-empty. PhysicalAddress.ToString gives its bytes as hex
		    // digits with no separators. If the order or set of adapters changes, the derived key
		    // changes with it.
		    foreach(System.Net.NetworkInformation.NetworkInterface nif in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
		    {
			    string mac_address = nif.GetPhysicalAddress().ToString();

			    if( mac_address != string.Empty )
			    {
				    return mac_address;
			    }

		    }

		    // With no such adapter, the password depends on the user name alone.
		    return string.Empty;
	    }



        /// <summary>
        /// パスワードから共有キーと初期化ベクタを作る
        /// </summary>
        /// <param name="password">基になるパスワード</param>
        /// <param name="keySize">共有キーのサイズ（ビット）</param>
        /// <param name="key">作成された共有キー</param>
        /// <param name="blockSize">初期化ベクタのサイズ（ビット）</param>
        /// <param name="iv">作成された初期化ベクタ</param>
        private static void GenerateKeyFromPassword(
            string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            //パスワードから共有キーと初期化ベクタを作成する
            //saltを決める
            byte[] salt = (new UTF8Encoding(false)).GetBytes("saltは必ず8バイト以上");

            //Rfc2898DeriveBytesオブジェクトを作成する
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);
            //反復処理回数を指定する デフォルトで1000回
            deriveBytes.IterationCount = 1000;

            //共有キーを作成する
            key = deriveBytes.GetBytes(keySize / 8);
            //初期化ベクタを作成する
            iv = deriveBytes.GetBytes(blockSize / 8);

        }

        /// <summary>
        /// SHA256文字変換
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>output</returns>
        public static string GetHashCodeSHA256(string input)
        {
            // Hashes the UTF-8 bytes and writes each of the 32 hash bytes as two lowercase hex
            // digits, giving 64 characters. A null input throws from GetBytes.
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            var hasher = System.Security.Cryptography.SHA256.Create();
            var hashBytes = hasher.ComputeHash(inputBytes);

            var builder = new System.Text.StringBuilder();

            foreach (var b in hashBytes)
            {
                builder.Append(b.ToString("x2"));
            }

            return builder.ToString();
        }

        /// <summary>
        /// 文字列暗号化
        /// </summary>
        /// <param name="sourceString">暗号化する文字列 / UTF8</param>
        /// <returns>暗号化されたデータ / Base64</returns>
        public static string EncryptString(string sourceString)
        {
            
            // Any exception, including one from a null input, is logged and the method returns an
            // empty string. With the default PKCS7 padding, a 5-byte input fills one 16-byte block
            // and encodes to 24 Base64 characters; an empty input still produces one full padding
            // block.
            try
            {
                //RijndaelManagedオブジェクトを作成
                RijndaelManaged rijndael = new RijndaelManaged();

                //パスワードから共有キーと初期化ベクタを作成
                byte[] key, iv;
                // RijndaelManaged defaults to a 256-bit key and a 128-bit block, so 32 key bytes
                // and then 16 IV bytes are drawn from one PBKDF2 stream over a fixed salt with
                // 1000 iterations. The same password therefore always yields the same key and IV,
                // which is what lets DecryptString reverse this output.
                GenerateKeyFromPassword(Password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
                rijndael.Key = key;
                rijndael.IV = iv;

                //文字列をバイト型配列に変換する
                byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);

                //対称暗号化オブジェクトの作成
                using (ICryptoTransform encryptor = rijndael.CreateEncryptor())
                {
                    //バイト型配列を暗号化する
                    byte[] encBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
                    // ToBase64String メソッド:バイト型配列をBase64でエンコードされた文字列に変換する
                    return Convert.ToBase64String(encBytes);
                }
            }
            catch(Exception exc)
            {
                //暗号化失敗
                SPAccessLib.SPWriteLog.Instance.Error(exc);
            }

            return String.Empty;
        }

        /// <summary>
        /// 文字列複合化
        /// </summary>
        /// <param name="sourceString">暗号化されたデータ / Base64</param>
        /// <returns>復号化された文字列 / UTF8</returns>
        public static string DecryptString(string sourceString)
        {
            // A null or empty input returns an empty string without touching the cipher.
            if (!String.IsNullOrEmpty(sourceString))
            {
                try
                {
                    //RijndaelManagedオブジェクトを作成
                    RijndaelManaged rijndael = new RijndaelManaged();

                    //パスワードから共有キーと初期化ベクタを作成
                    byte[] key, iv;
                    // Must derive exactly the same key and IV as EncryptString. Invalid Base64, or
                    // a padding error after decrypting with a different key, ends in the catch and
                    // yields an empty string.
                    GenerateKeyFromPassword(Password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
                    rijndael.Key = key;
                    rijndael.IV = iv;

                    //Base64で文字列をバイト型配列に変換する
                    byte[] strBytes = System.Convert.FromBase64String(sourceString);

                    //対称暗号化オブジェクトの作成
                    using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
                    {
                        //バイト型配列を複号化する
                        //復号化に失敗すると例外CryptographicExceptionが発生
                        byte[] decBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);

                        //バイト型配列を文字列に戻す
                        return System.Text.Encoding.UTF8.GetString(decBytes);
                    }
                }
                catch (Exception exc)
                {
                    //複合化失敗
                    SPAccessLib.SPWriteLog.Instance.Error(exc);
                }
            }            

            return String.Empty;
        }
    }
}
