using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Utils.Extensions
{
    /// <summary>
    /// Payload helpers for the encrypted account requests (AccountsManager.Login, CreateAccount, SendEncrypted).
    /// ToBytes gives the dictionary as a UTF-8 JSON object, e.g. {"email":"a@b.c","password":"x"}.
    /// EncryptAES gives IV (16 random bytes) followed by the AES-256-CBC ciphertext with PKCS7 padding, where the
    /// 32-byte AES key is SHA-256 of the UTF-8 bytes of the key string (the string the server sent through the RSA
    /// exchange). To read it back: key = SHA256(UTF8(keyString)), iv = first 16 bytes, decrypt the rest with CBC/PKCS7.
    /// </summary>
    public static class DataExtensions
    {
        public static byte[] ToBytes(this Dictionary<string, string> dictionary)
        {
            return JsonSerializer.SerializeToUtf8Bytes(dictionary);
        }

        public static byte[] EncryptAES(this byte[] data, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                byte[] iv = RandomNumberGenerator.GetBytes(16);
                byte[] cipher = aes.EncryptCbc(data, iv, PaddingMode.PKCS7);
                byte[] result = new byte[iv.Length + cipher.Length];
                iv.CopyTo(result, 0);
                cipher.CopyTo(result, iv.Length);
                return result;
            }
        }
    }
}
