/*
 * Encrypts text under a password and returns Base64, with a matching decryption. Strings are
 * encoded as UTF-16. The key and IV come from PBKDF2 over the password and a fixed salt, so the
 * same password always reproduces them.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

static class LicenseCrypto
{
    private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

    private static byte[] Encrypt(byte[] clearBytes, byte[] key, byte[] iv)
    {
        var ms = new MemoryStream();
        var alg = Rijndael.Create();
        alg.Key = key;
        alg.IV = iv;
        var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
        cs.Write(clearBytes, 0, clearBytes.Length);
        // Closing flushes the final padded block into the memory stream before it is read.
        cs.Close();
        var encryptedData = ms.ToArray();
        return encryptedData;
    }

    public static string Encrypt(string text, string password)
    {
        var clearBytes = Encoding.Unicode.GetBytes(text);
        var pdb = new Rfc2898DeriveBytes(password, Salt);
        var key = pdb.GetBytes(16);
        // The key and IV are the first and the next 16 bytes of one derivation stream, so Decrypt
        // must read them in the same order.
        var iv = pdb.GetBytes(16);
        var encryptedData = Encrypt(clearBytes, key, iv);
        return Convert.ToBase64String(encryptedData);
    }

    static byte[] Decrypt(byte[] cipherData, byte[] key, byte[] iv)
    {
        var ms = new MemoryStream();
        var alg = Rijndael.Create();
        alg.Key = key;
        alg.IV = iv;
        CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
        cs.Write(cipherData, 0, cipherData.Length);
        cs.Close();
        var decryptedData = ms.ToArray();
        return decryptedData;
    }
    public static string Decrypt(string cipherString, string password)
    {
        var cipherBytes = Convert.FromBase64String(cipherString);
        var pdb = new Rfc2898DeriveBytes(password, Salt);
        var key = pdb.GetBytes(16);
        var iv = pdb.GetBytes(16);
        // A different password derives a different key and IV, so decryption either fails on
        // padding or yields meaningless text.
        var decryptedData = Decrypt(cipherBytes, key, iv);
        return Encoding.Unicode.GetString(decryptedData);
    }

}
