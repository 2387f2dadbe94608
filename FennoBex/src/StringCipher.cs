/*
 * Encrypts text for storage and reads it back. Encrypt and Decrypt each rebuild the AES key
 * through CreateAes from the shared pass phrase and a salt, so the salt stored in front of the
 * data is what lets Decrypt derive the same key. Both sides must use the same pass phrase.
 */
namespace FennoBex
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// AES encryption of short texts with a key derived from a pass phrase. Encrypted text is
    /// Base64 of salt, IV and cipher text; empty text stays empty both ways.
    /// </summary>
    public class StringCipher
    {
        private const int SaltSize = 16;
        private const int Iterations = 1000;
        private readonly string passPhrase;

        public StringCipher(string passPhrase)
        {
            // A null pass phrase becomes empty, so key derivation never receives null.
            this.passPhrase = passPhrase ?? string.Empty;
        }

        public string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;
            // A fresh random salt per call means the same text encrypts to different output each
            // time.
            byte[] salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            using (var aes = CreateAes(salt))
            {
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(salt, 0, salt.Length);
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(data, 0, data.Length);
                    }
                    // ToArray runs only after the CryptoStream is disposed, which writes the final
                    // padded block. For example, "hello" is 5 bytes, padded to 16, giving 16 + 16
                    // + 16 = 48 bytes, or 64 Base64 characters.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;
            byte[] all = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltSize];
            Array.Copy(all, salt, SaltSize);
            using (var aes = CreateAes(salt))
            {
                // The AES block size is 128 bits, so the IV is 16 bytes and the cipher text starts
                // at offset 32.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(all, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltSize + iv.Length;
                using (var decryptor = aes.CreateDecryptor())
                {
                    // Decrypts everything after salt and IV in one pass and removes the padding.
                    byte[] plain = decryptor.TransformFinalBlock(all, offset, all.Length - offset);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private Aes CreateAes(byte[] salt)
        {
            var aes = Aes.Create();
            using (var derive = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
                aes.Key = derive.GetBytes(32);
            return aes;
        }
    }
}
