/*
 * Converts strings to and from Base64 ciphertext using Rijndael, with key and IV derived from a
 * constant and a fixed salt, and converts strings to and from hex. Text is encoded as UTF-16LE
 * before encryption and decoded the same way afterwards, so ciphertext only round-trips through
 * this class. The Debug variants return their input unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>Util class which is able to encrypt and decrypt a string (used to get a base64 encoded AES string)</summary>
    public class Encrypter
    {
        /// <summary>
        /// Password fed into PasswordDeriveBytes. Changing it makes all previously produced
        /// ciphertext undecryptable.
        /// </summary>
        private const string KEY = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Rijndael.Create defaults to a 128-bit block with CBC and PKCS7 padding, and the 32-byte
        /// key gives a 256-bit key. Close flushes the final padded block into ms, and ToArray still
        /// works after the stream is closed.
        /// </summary>
        private static byte[] EncryptString(byte[] clearText, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearText, 0, clearText.Length);
            cs.Close();
            return ms.ToArray();
        }

        public static string EncryptString(string clearText)
        {
            string EncryptedString = string.Empty;
            if (!string.IsNullOrEmpty(clearText))
            {
                byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
                // The same password and salt always derive the same bytes. The first GetBytes(32)
                // is the key and the next GetBytes(16) is the IV, and DecryptString must request
                // them in this same order. Null or empty input returns an empty string without
                // encrypting.
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(KEY,
                    new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
                EncryptedString = Convert.ToBase64String(EncryptString(clearBytes,
                    pdb.GetBytes(32), pdb.GetBytes(16)));
            }
            return EncryptedString;
        }

        public static string EncryptDebugString(string clearText)
        {
            return clearText;
        }

        private static byte[] DecryptString(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            return ms.ToArray();
        }

        public static string DecryptString(string cipherText)
        {
            string DecryptedString = string.Empty;
            if (!string.IsNullOrEmpty(cipherText))
            {
                // Invalid Base64 throws a FormatException here. A wrong key or corrupted data
                // typically fails at Close with a CryptographicException when the padding is
                // removed.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(KEY,
                    new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
                byte[] decryptedData = DecryptString(cipherBytes,
                    pdb.GetBytes(32), pdb.GetBytes(16));
                DecryptedString = Encoding.Unicode.GetString(decryptedData);
            }
            return DecryptedString;
        }

        public static string DecryptDebugString(string cipherText)
        {
            return cipherText;
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits. With the default UTF-16LE encoding, "A"
        /// becomes "4100".
        /// </summary>
        public static string ConvertStringToHex(string input, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = System.Text.Encoding.Unicode;
            }
            byte[] stringBytes = encoding.GetBytes(input);
            StringBuilder sbBytes = new StringBuilder(stringBytes.Length * 2);
            foreach (byte b in stringBytes)
                sbBytes.AppendFormat("{0:X2}", b);
            return sbBytes.ToString();
        }

        /// <summary>
        /// The inverse of ConvertStringToHex: it parses the input two digits at a time and expects
        /// an even number of digits. With the default encoding, "4100" gives back "A".
        /// </summary>
        public static string ConvertHexToString(string hexInput, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = System.Text.Encoding.Unicode;
            }
            int numberChars = hexInput.Length;
            byte[] bytes = new byte[numberChars / 2];
            for (int i = 0; i < numberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hexInput.Substring(i, 2), 16);
            return encoding.GetString(bytes);
        }
    }
}
