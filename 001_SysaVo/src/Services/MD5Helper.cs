/*
 * Hashes a string with MD5 and returns the digest as 32 uppercase hexadecimal characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SysaVo.Services
{
    public static class MD5Helper
    {
        public static string CreateMD5(string input)
        {
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // ASCII encoding replaces each non-ASCII character with '?', so inputs differing
                // only in such characters hash alike.
                byte[] inputBytes = Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
