/*
 * Hashes a password by encoding it as UTF-8, taking its SHA-256 digest and writing each of the 32
 * bytes as two uppercase hex digits.
 */
using System.Data;
using System.Security.Cryptography;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    public class UserController
    {
        public static string HashPassword(string sourcePassword)
        {
            SHA256 sha256 = SHA256.Create();
            return ByteArrayToString(sha256.ComputeHash(StringToByteArray(sourcePassword)));            
        }

        private static byte[] StringToByteArray(string str)
        {
            return new UTF8Encoding().GetBytes(str);
        }

        private static string ByteArrayToString(byte[] array)
        {
            string output = string.Empty;
            for (int i = 0; i < array.Length; i++)
                output += string.Format("{0:X2}", array[i]);

            return output;
        }
    }
}
