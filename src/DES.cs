/*
 * Encrypts log text with DES (CBC, PKCS7) under an 8-character key and initial vector and returns
 * it as Base64. Only the first 8 bytes of Key and IV are used; shorter ones are padded with zeros.
 */
using System;
using System.IO;
using System.Text;

public class DES
{
    public string Key = string.Empty;
    public string IV = string.Empty;

    static byte[] Bytes8(string s)
    {
        byte[] result = new byte[8];
        byte[] src = Encoding.UTF8.GetBytes(s ?? string.Empty);
        Array.Copy(src, result, Math.Min(8, src.Length));
        return result;
    }

    public string Encrypt(string text)
    {
        using (System.Security.Cryptography.DES des = System.Security.Cryptography.DES.Create())
        {
            des.Key = Bytes8(Key);
            des.IV = Bytes8(IV);
            using (MemoryStream ms = new MemoryStream())
            {
                using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(
                    ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
