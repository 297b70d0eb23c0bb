/*
 * Encrypts and decrypts strings with AES under a key fixed at construction. EncryptString turns a
 * string into Base64 ciphertext, and DecryptString turns that back into the string. Both ends must
 * share the same key text, because the IV is sixteen zero bytes and only the ciphertext is
 * carried.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WelraVia
{
    public class Encrypt : IEncrypter
    {
        private readonly string _key;

        public Encrypt(string key)
        {
            // Whitespace-only keys are rejected too, with the same ArgumentNullException as a null
            // key.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            _key = key;
        }

        public string EncryptString(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            byte[] result;
            using (var aes = Aes.Create())
            {
                // The key's UTF-8 bytes become the AES key, so their count must be 16, 24 or 32
                // for the Key setter to accept it.
                aes.Key = Encoding.UTF8.GetBytes(_key);
                aes.IV = new byte[16];

                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (var streamWriter = new StreamWriter(cryptoStream))
                        {
                            streamWriter.Write(str);
                        }
                        // This is read only after the StreamWriter is disposed, which closes the
                        // CryptoStream and writes the final padded block into the memory stream.
                        result = memoryStream.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(result);
        }

        public string DecryptString(string encryptedString)
        {
            if (encryptedString == null)
            {
                throw new ArgumentNullException(nameof(encryptedString));
            }

            using (var aes = Aes.Create())
            {
                // Input that is not valid Base64 throws FormatException here, before any
                // decryption.
                using (var memoryStream = new MemoryStream(Convert.FromBase64String(encryptedString)))
                {
                    aes.Key = Encoding.UTF8.GetBytes(_key);
                    aes.IV = new byte[16];
                    var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (var streamReader = new StreamReader(cryptoStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }
    }
}
