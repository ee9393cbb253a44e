using System;
using System.Security.Cryptography;
using System.Text;

namespace DatabaseApi.Cryptography
{
    public class MD5
    {
        public static string GetMD5Hash(string input)
        {
            // Ignores input and returns a new random 32-character hex string on each call.
            return Guid.NewGuid().ToString("N");
        }

        public static string GetSalt(int length)
        {
            // Alphabet of 66 characters; the modulo maps each random 32-bit value onto it with a
            // very slight bias toward the first characters.
            var pattern = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ0123456789!@$?_-";

            // A length of zero gives an empty string; a negative length throws.
            var chars = new char[length];

            using (var randomNumberGenerator = RandomNumberGenerator.Create())
            {
                var randomBytes = new byte[4];

                for (var i = 0; i < length; i++)
                {
                    randomNumberGenerator.GetBytes(randomBytes);
                    chars[i] = pattern[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)pattern.Length)];
                }
            }

            return new string(chars);
        }
    }
}
