/*
 * Encrypts or decrypts, in place, all five string properties of a Configuration with AES, so the
 * saved file holds only Base64 ciphertext. The key and IV are derived anew on each call from the
 * machine name, with the SHA-256 hash of that name as salt, so decrypting needs the same machine
 * name that encrypted. Each property must be non-null, since both directions pass it straight to
 * the encoding or Base64 calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TortaliaSoftware.NetSFtpLibraryCoreDemo
{
    internal sealed class Encryptor
    {
        public void Encrypt(Configuration configuration)
        {
            configuration.Server = Encrypt(configuration.Server);
            configuration.Username = Encrypt(configuration.Username);
            configuration.Password = Encrypt(configuration.Password);
            configuration.LicenseUsername = Encrypt(configuration.LicenseUsername);
            configuration.LicenseKey = Encrypt(configuration.LicenseKey);
        }

        public void Decrypt(Configuration configuration)
        {
            configuration.Server = Decrypt(configuration.Server);
            configuration.Username = Decrypt(configuration.Username);
            configuration.Password = Decrypt(configuration.Password);
            configuration.LicenseUsername = Decrypt(configuration.LicenseUsername);
            configuration.LicenseKey = Decrypt(configuration.LicenseKey);
        }

        private static string Encrypt(string text)
        {
            using (Aes aes = CreateAlgorithm())
            {
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    // UTF-16 gives two bytes per character: a 5-character value becomes 10 bytes,
                    // padded to one 16-byte block, then 24 Base64 characters.
                    var bytes = Encoding.Unicode.GetBytes(text);
                    var encryptedBytes = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                    return Convert.ToBase64String(encryptedBytes);
                }
            }
        }

        private static string Decrypt(string text)
        {
            using (Aes aes = CreateAlgorithm())
            {
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    var bytes = Convert.FromBase64String(text);
                    var decryptedBytes = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                    return Encoding.Unicode.GetString(decryptedBytes);
                }
            }
        }

        private static Aes CreateAlgorithm()
        {
            Aes aes = Aes.Create();
            // The key and the IV are read from the same derived byte stream, 1000 iterations.
            using (var deriveBytes = new Rfc2898DeriveBytes(Password, Salt, 1000))
            {
                // With the default 256-bit key and 128-bit block, the key takes the first 32
                // derived bytes and the IV the next 16. Decrypt rebuilds the same pair only
                // because it reads them in this same order.
                aes.Key = deriveBytes.GetBytes(aes.KeySize/8);
                aes.IV = deriveBytes.GetBytes(aes.BlockSize/8);
            }

            return aes;
        }

        private static string Password
        {
            get { return Environment.MachineName; }
        }

        private static byte[] Salt
        {
            get
            {
                using (SHA256 sha = SHA256.Create())
                {
                    // The salt is the 32-byte hash of the machine name's UTF-16 bytes, so it too
                    // is fixed for a given machine.
                    return sha.ComputeHash(Encoding.Unicode.GetBytes(Password));
                }
            }
        }
    }
}
