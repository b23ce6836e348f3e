using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace BelriDor.Miscellaneous
{
    public static class Extensions
    {
        /// <summary>
        /// UTF-8 bytes of the text.
        /// </summary>
        public static byte[] ToByteArray(this string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// The plain text of a SecureString; the unmanaged copy is zeroed and freed afterwards.
        /// </summary>
        public static string SecureStringToString(this SecureString value)
        {
            var pointer = IntPtr.Zero;
            try
            {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
