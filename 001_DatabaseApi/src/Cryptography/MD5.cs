/*
 * Provides two static string helpers: a lowercase hex digest of text, and a random salt built one
 * character at a time from a fixed character set using a cryptographic random generator.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DatabaseApi.Cryptography
{
    public class MD5
    {
        public static string GetMD5Hash(string input)
        {
            // Returns the MD5 hash of the UTF-8 bytes of the input as a 32-character lowercase
            // hex string.
            return Convert.ToHexStringLower(global::System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public static string GetSalt(int length)
        {
            var pattern = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ0123456789!@$?_-";

            // A length of zero skips the loop and returns an empty string.
            var chars = new char[length];

            using (var randomNumberGenerator = RandomNumberGenerator.Create())
            {
                var randomBytes = new byte[4];

                for (var i = 0; i < length; i++)
                {
                    randomNumberGenerator.GetBytes(randomBytes);
                    // Each character uses four fresh random bytes read as an unsigned integer and
                    // reduced modulo the 66-character pattern; for example, the value 70 gives
                    // index 4, which is 'e'.
                    chars[i] = pattern[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)pattern.Length)];
                }
            }

            return new string(chars);
        }
    }
}
