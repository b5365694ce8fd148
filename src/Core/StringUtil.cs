using System;
using System.Security.Cryptography;
using System.Text;

namespace Quarelio.Utils
{
    public static class StringUtil
    {
        /// <summary>
        /// The MD5 of the text's UTF-8 bytes as lowercase hex.
        /// </summary>
        public static string CreateMD5(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
