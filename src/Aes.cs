/*
 * Encrypts strings with AES and returns Base64 text, and reverses that. Both the key and the IV
 * come from the fixed password and salt through PBKDF2, so the same plaintext always gives the
 * same ciphertext. Both methods must run the derivation the same way, drawing key bytes first and
 * IV bytes second, or decryption will not match encryption. Decryption swallows every failure and
 * returns an empty string.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// Aes加密
    /// </summary>
    public static class Aes
    {
        /// <summary>
        /// 盐值，服务器和数据库共用的一个变量
        /// 具体盐值请自己填写
        /// </summary>
        private static readonly string salt;

        /// <summary>
        /// 密码，与盐值一起生成密钥和IV
        /// 对应密码请自己填写！
        /// </summary>
        private static readonly string password;

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="input">明文</param>
        /// <returns>密文</returns>
        public static string Encrypt_AES(string input)
        {
            var bytesToBeEncrypted = Encoding.UTF8.GetBytes(input);
            var saltBytes = Encoding.UTF8.GetBytes(salt);
            var aes = new AesManaged();
            var key = new Rfc2898DeriveBytes(password, saltBytes);
            // With AesManaged these settings pick 128-bit blocks and 256-bit keys, so the lines
            // below take 32 key bytes and 16 IV bytes.
            aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
            aes.KeySize = aes.LegalKeySizes[0].MaxSize;
            // Rfc2898DeriveBytes continues its output stream on each GetBytes call, so the IV is
            // made of the bytes that follow the key. Swapping these two lines changes both values
            // and breaks decryption of existing text.
            aes.Key = key.GetBytes(aes.KeySize / 8);
            aes.IV = key.GetBytes(aes.BlockSize / 8);

            var transform = aes.CreateEncryptor();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                //先加密再base64
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                    // Closing flushes the final padded block into the memory stream, and reading
                    // it earlier would lose that block. For example, a 5-byte input becomes one
                    // 16-byte block, which is 24 Base64 characters.
                    cryptoStream.Close();
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="input">密文</param>
        /// <returns>明文</returns>
        public static string Decrypt_AES(string input)
        {
            try
            {
                // Even a one-block ciphertext is 24 Base64 characters, so ten or fewer cannot be
                // valid. A null input throws here and lands in the catch.
                if (input.Length <= 10)
                {
                    return string.Empty;
                }

                //把密文转换成字节流
                byte[] bytesToBeDeCrypted = Convert.FromBase64String(input);
                var saltBytes = Encoding.UTF8.GetBytes(salt);
                var aes = new AesManaged();
                var key = new Rfc2898DeriveBytes(password, saltBytes);
                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                aes.KeySize = aes.LegalKeySizes[0].MaxSize;
                aes.Key = key.GetBytes(aes.KeySize / 8);
                aes.IV = key.GetBytes(aes.BlockSize / 8);
                var transform = aes.CreateDecryptor();
                byte[] resultBytes;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(bytesToBeDeCrypted, 0, bytesToBeDeCrypted.Length);
                        cryptoStream.Close();
                        resultBytes = memoryStream.ToArray();
                    }
                }
                return Encoding.UTF8.GetString(resultBytes, 0, resultBytes.Length);
            }
            catch
            {
                // Bad Base64, a padding error from mismatched key material, and null input all end
                // here as an empty string, just like a too-short input.
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs once before either method is used, filling the salt and password that both
        /// derivations read.
        /// </summary>
        static Aes()
        {
            salt = "YOUR_AES_SALT_HERE";
            password = "YOUR_AES_PASSWORD_HERE";
        }
    }
}
