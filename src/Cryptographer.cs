/*
 * Encrypts and decrypts strings with AES, using a key and IV both derived from the password string
 * through Rfc2898DeriveBytes with a fixed salt. Encrypt turns UTF-16 text into base64 ciphertext
 * and Decrypt reverses each step. Decrypt only works when it derives the same key and IV as
 * Encrypt, so the salt and the derivation order must stay identical in both methods. A null text
 * or key is logged and returns null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AutoUpdater
{
    public static class Cryptographer
    {
        public static string Encrypt(string text, string key)
        {
            if (key == null)
            {
                Logger.Error(Messages.NullReference(nameof(key)));
                return null;
            }

            if (text == null)
            {
                Logger.Error(Messages.NullReference(nameof(text)));
                return null;
            }
            
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            using (Aes aes = Aes.Create())
            {
                Rfc2898DeriveBytes pwd = new Rfc2898DeriveBytes(key, new byte[]
                {
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                });
                // The first 32 derived bytes become the 256-bit key and the next 16 the IV;
                // Decrypt must take them in this same order.
                aes.Key = pwd.GetBytes(32);
                aes.IV = pwd.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        // Closing the CryptoStream flushes the final padded block into the memory
                        // stream, so ToArray must come after it or the last block is lost.
                        cs.Close();
                    }
                    text = Convert.ToBase64String(ms.ToArray());
                }
            }

            return text;
        }
        
        public static string Decrypt(string text, string key)
        {
            if (key == null)
            {
                Logger.Error(Messages.NullReference(nameof(key)));
                return null;
            }

            if (text == null)
            {
                Logger.Error(Messages.NullReference(nameof(text)));
                return null;
            }
            
            // Base64 '+' characters often come back as spaces after URL or form encoding, so they
            // are restored before decoding.
            text = text.Replace(" ","+");
            // Text that is not valid base64 makes Convert.FromBase64String throw FormatException
            // instead of returning null.
            byte[] bytes = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                Rfc2898DeriveBytes pwd = new Rfc2898DeriveBytes(key, new byte[]
                {
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                });
                aes.Key = pwd.GetBytes(32);
                aes.IV = pwd.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        cs.Close();
                    }
                    // Decoding as UTF-16 mirrors the Encoding.Unicode used in Encrypt.
                    text = Encoding.Unicode.GetString(ms.ToArray());
                }
            }

            return text;
        }
    }
}
