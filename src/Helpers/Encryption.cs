/*
 * Converts text to Base64 DES ciphertext and back, using a key taken from a fixed string and a
 * fixed IV. Because Encrypt and Decrypt share that key and IV, each undoes the other. The public
 * wrappers pass their input through string.Format, so a null argument becomes an empty string.
 */
namespace LorvoNia.Helpers
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public static class Encryption
    {
        public static string EncryptText(string text)
        {
            return Encrypt(string.Format("{0}", text), "CHANGEME");
        }

        public static string DecryptText(string text)
        {
            return Decrypt(string.Format("{0}", text), "CHANGEME");
        }

        private static string Encrypt(string text, string strEncrKey)
        {
            byte[] key = new byte[0];
            byte[] iv = new byte[] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };
            try
            {
                // Only the first eight characters of the key string are used, which gives the
                // 8-byte key DES requires. A shorter string makes Substring throw, and control
                // goes to the catch.
                key = Encoding.UTF8.GetBytes(strEncrKey.Substring(0, 8));
                ICryptoTransform transform = new DESCryptoServiceProvider().CreateEncryptor(key, iv);
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                MemoryStream stream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                // FlushFinalBlock writes the final padded block; without it, ToArray would be
                // missing the end of the ciphertext.
                cryptoStream.FlushFinalBlock();
                return Convert.ToBase64String(stream.ToArray());
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        private static string Decrypt(string text, string strDecrKey)
        {
            byte[] key = new byte[0];
            byte[] iv = new byte[] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };
            byte[] cipherBytes = new byte[text.Length];
            try
            {
                key = Encoding.UTF8.GetBytes(strDecrKey.Substring(0, 8));
                ICryptoTransform transform = new DESCryptoServiceProvider().CreateDecryptor(key, iv);
                // Text that is not valid Base64 throws here and ends in the catch below.
                cipherBytes = Convert.FromBase64String(text);
                MemoryStream stream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                cryptoStream.FlushFinalBlock();
                // The decrypted bytes are read as UTF-8, the same encoding Encrypt used for the
                // plain text.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
            catch (Exception)
            {
                // Text that can't be decrypted gives no text, never the error message in its place.
                return null;
            }
        }
    }
}
