/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns 32 lowercase hex characters, two for
 * each hash byte.
 */
using System.Security.Cryptography;
using System.Text;

public class Md5Sum
{
    public static string Encode(string text)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; ++i)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
