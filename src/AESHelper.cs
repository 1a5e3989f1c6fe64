using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (CBC, PKCS7) for encrypted asset bytes. The key is PlatformMetaData.EncryptKey as UTF-8,
/// padded with zeros or cut to 32 bytes; the IV is the first 16 bytes of the key.
/// </summary>
public class AESHelper
{
    public static byte[] AESDecrypt(byte[] data)
    {
        byte[] key = new byte[32];
        string encryptKey = PlatformMetaData.Instance.EncryptKey;
        if (!string.IsNullOrEmpty(encryptKey))
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(encryptKey);
            Array.Copy(keyBytes, key, Math.Min(keyBytes.Length, key.Length));
        }
        byte[] iv = new byte[16];
        Array.Copy(key, iv, iv.Length);

        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.IV = iv;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
