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
            byte[] buffer2 = new byte[] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };
            try
            {
                key = Encoding.UTF8.GetBytes(strEncrKey.Substring(0, 8));
                ICryptoTransform transform = new DESCryptoServiceProvider().CreateEncryptor(key, buffer2);
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                MemoryStream stream = new MemoryStream();
                CryptoStream stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                stream2.Write(bytes, 0, bytes.Length);
                stream2.FlushFinalBlock();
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
            byte[] buffer2 = new byte[] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };
            byte[] buffer3 = new byte[text.Length];
            try
            {
                key = Encoding.UTF8.GetBytes(strDecrKey.Substring(0, 8));
                ICryptoTransform transform = new DESCryptoServiceProvider().CreateDecryptor(key, buffer2);
                buffer3 = Convert.FromBase64String(text);
                MemoryStream stream = new MemoryStream();
                CryptoStream stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                stream2.Write(buffer3, 0, buffer3.Length);
                stream2.FlushFinalBlock();
                Encoding utf8 = Encoding.UTF8;
                return utf8.GetString(stream.ToArray());
            }
            catch (Exception)
            {
                // Text that can't be decrypted gives no text, never the error message in its place.
                return null;
            }
        }
    }
}
