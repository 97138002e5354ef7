/*
 * Hashes the text's UTF-8 bytes with MD5 and writes the 16-byte digest as 32 hexadecimal
 * characters, two per byte.
 */
using System.Security.Cryptography;
using System.Text;

namespace GALRALIX.Velvatro.Common
{
    /// <summary>
    /// 工具方法
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// MD5加密，返回小写十六进制字符串
        /// </summary>
        public static string Md5Encrypt(string text)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    // The x2 format pads each byte to two lowercase digits, so byte 10 becomes 0a.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
