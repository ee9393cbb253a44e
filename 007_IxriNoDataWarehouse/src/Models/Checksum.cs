/*
 * Derives short check strings from the MD5 hash of a key's ASCII bytes. One method returns a
 * four-digit number from a second hash of one chosen byte. The other returns one MAPPING
 * character, picked by the last decimal digit of a single hash byte.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace IxriNo.DataWarehouse.Models
{
    public class Checksum
    {
        private const string MAPPING = "THORENILSB";


        /// <summary>
        /// Both indexes must be 0 to 15, because an MD5 hash is 16 bytes long. The final byte is 0
        /// to 255 and is left-padded with zeros to four digits, so 37 becomes 0037.
        /// </summary>
        public static string CalculateInstallationKeyChecksum(string key, int firstByteIndex, int secondByteIndex)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            ASCIIEncoding ASCII = new ASCIIEncoding();
            string checksum = string.Empty;

            byte[] originBytes = ASCII.GetBytes(key);
            byte[] calculatedBytes = md5.ComputeHash(originBytes);

            byte[] hashBytes = new byte[1];
            hashBytes[0] = calculatedBytes[firstByteIndex];
            byte[] hashbytes = md5.ComputeHash(hashBytes);
            byte[] hashedBytes = new byte[1];
            hashedBytes[0] = hashbytes[secondByteIndex];

            checksum = hashedBytes[0].ToString();
            while (checksum.Length < 4)
            {
                checksum = 0.ToString() + checksum;
            }
            return checksum; 
        }

        public static string CalculateOnlineRegistrationKeyChecksum(string installationKey)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            ASCIIEncoding ASCII = new ASCIIEncoding();
            string checksum = string.Empty;

            // The key's last character is dropped before hashing, so the key must be non-empty.
            // The last decimal digit of hash byte 3, for example 7 from 187, indexes the
            // ten-character MAPPING.
            string registrationKey = installationKey.Substring(0, installationKey.Length - 1);
            byte[] originBytes = ASCII.GetBytes(registrationKey);
            byte[] result = md5.ComputeHash(originBytes);

            string hashStringsFirstByte = Convert.ToString(result[3]);
            hashStringsFirstByte = hashStringsFirstByte.Substring(hashStringsFirstByte.Length - 1, 1);

            checksum += MAPPING[Convert.ToInt32(hashStringsFirstByte)].ToString();
            return checksum;
        }
    }
}
