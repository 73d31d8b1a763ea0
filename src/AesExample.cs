/*
 * Encrypts a line of text with AES under the class's fixed key and IV and returns it as one Base64
 * string; Decrypt reverses the same steps. Both use UTF-8 text and Aes.Create's defaults, CBC mode
 * with PKCS7 padding.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// セーブデータ一行ずつのAES暗号化．
/// </summary>
public class AesExample
{
    static readonly byte[] key = Encoding.UTF8.GetBytes("GameSaveDataKey_0123456789abcdef");
    static readonly byte[] iv = Encoding.UTF8.GetBytes("SaveDataIV_01234");

    //暗号化(Base64の一行にする)
    public static string EncryptStringToBytes_Aes(string plainText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.IV = iv;
            byte[] data = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }
    }

    //復号
    public static string Decrypt(string cipherText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.IV = iv;
            // Text that is not Base64 throws FormatException; data that does not decrypt throws
            // CryptographicException from TransformFinalBlock.
            byte[] data = Convert.FromBase64String(cipherText);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
    }
}
