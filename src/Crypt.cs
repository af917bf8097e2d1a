using UnityEngine;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Text;

/// <summary>
/// Encryption and decryption come in pairs: EncryptSHA256 with DecryptSHA256, and Encrypt with
/// Decrypt. Each pair derives its key from the secret through the same hash, so data only decrypts
/// with the matching member of its pair and the same secret.
/// </summary>
public class Crypt: MonoBehaviour {
    /// <summary>
    /// Returns the first 12 bytes of the SHA-256 digest as 24 lowercase hex characters. A null
    /// input throws in Encoding.GetBytes.
    /// </summary>
    static string GetSha256Hash (SHA256 sha256Hash, string input)
    {
        // Convert the input string to a byte array and compute the hash.

        byte[] data = sha256Hash.ComputeHash (System.Text.Encoding.UTF8.GetBytes (input));
        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        byte[] newData = new byte[12];

        // A SHA-256 digest has 32 bytes, so indexes 0 to 11 are always in range.
        for (int i = 0; i < 12; i++) {
            newData [i] = data [i];

        }
        StringBuilder sBuilder = new StringBuilder ();

        // Loop through each byte of the hashed data
        // and format each one as a hexadecimal string.
        for (int i = 0; i < newData.Length; i++) {
            // "x2" gives two lowercase, zero-padded digits per byte, so 0x0A becomes "0a".
            sBuilder.Append (newData [i].ToString ("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString ();
    }

    /// <summary>
    /// Creates a new SHA256 instance per call. The output is 24 hex characters whatever the input
    /// length.
    /// </summary>
    public static string Sha256Hasher (string toHashing)
    {
        // Hash the input.
        string hash = GetSha256Hash (SHA256.Create (), toHashing);
        return hash;
    }

    /// <summary>
    /// The key is the 24 hex characters of the hashed secret encoded as UTF-8, one byte each. That
    /// makes 24 bytes, the three-key Triple DES size. Changing the truncation length changes the
    /// key size and stops existing ciphertext from decrypting.
    /// </summary>
    public static string EncryptSHA256 (string data, string secret)
    {
        TripleDESCryptoServiceProvider desCryptoProvider = new TripleDESCryptoServiceProvider ();
        var secretData = GetSha256Hash(SHA256.Create(), secret);
        byte[] byteHash = System.Text.Encoding.UTF8.GetBytes (secretData);
        desCryptoProvider.Mode = CipherMode.ECB;
        desCryptoProvider.Key = byteHash;
        // PKCS7 pads to the 8-byte block. A 5-byte input gives 8 cipher bytes (12 Base64
        // characters); an 8-byte input gives 16 bytes (24 characters).
        desCryptoProvider.Padding = PaddingMode.PKCS7;
        ICryptoTransform cryptoTransform = desCryptoProvider.CreateEncryptor ();
        byte[] byteBuff = System.Text.Encoding.UTF8.GetBytes (data);
        return Convert.ToBase64String (cryptoTransform.TransformFinalBlock (byteBuff, 0, byteBuff.Length));
    }

    /// <summary>
    /// Same as GetSha256Hash but over MD5. The 16-byte digest is cut to 12 bytes, giving 24 hex
    /// characters and again a 24-byte key.
    /// </summary>
    static string GetMd5Hash (MD5 md5Hash, string input)
    {
        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5Hash.ComputeHash (System.Text.Encoding.UTF8.GetBytes (input));
        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        byte[] newData = new byte[12];

        for (int i = 0; i < 12; i++) {
            newData [i] = data [i];

        }
        StringBuilder sBuilder = new StringBuilder ();

        // Loop through each byte of the hashed data
        // and format each one as a hexadecimal string.
        for (int i = 0; i < newData.Length; i++) {
            sBuilder.Append (newData [i].ToString ("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString ();
    }

    /// <summary>
    /// The ObscuredString secret is converted implicitly to string for hashing.
    /// </summary>
    public static string Encrypt (string data, ObscuredString secret)
    {
        TripleDESCryptoServiceProvider desCryptoProvider = new TripleDESCryptoServiceProvider ();
        var secretData = GetMd5Hash (MD5.Create(), secret);
        byte[] byteHash = System.Text.Encoding.UTF8.GetBytes (secretData);
        desCryptoProvider.Mode = CipherMode.ECB;
        desCryptoProvider.Key = byteHash;
        desCryptoProvider.Padding = PaddingMode.PKCS7;
        ICryptoTransform cryptoTransform = desCryptoProvider.CreateEncryptor ();
        byte[] byteBuff = System.Text.Encoding.UTF8.GetBytes (data);
        return Convert.ToBase64String (cryptoTransform.TransformFinalBlock (byteBuff, 0, byteBuff.Length));
    }

    public static string DecryptSHA256 (string data, ObscuredString secret)
    {
        // Create a new instance of the TripleDESCryptoServiceProvider class.
        TripleDESCryptoServiceProvider desCryptoProvider = new TripleDESCryptoServiceProvider ();
        var secretData = GetSha256Hash(SHA256.Create(), secret);
        byte[] byteHash = System.Text.Encoding.UTF8.GetBytes (secretData);

        // Don't forget to set the mode and padding (System.Security.Cryptography.PaddingMode.PKCS7).
        desCryptoProvider.Mode = CipherMode.ECB;
        desCryptoProvider.Key = byteHash;
        desCryptoProvider.Padding = PaddingMode.PKCS7;
        // Create a decryptor from the created 3Des object.
        ICryptoTransform cryptoTransform = desCryptoProvider.CreateDecryptor ();
        // Get the bytes from the encrypted data string.
        byte[] byteBuff = Convert.FromBase64String (data.Replace (" ", "+"));
        // Return the unencrypted byte array as a string.
        return System.Text.Encoding.UTF8.GetString (cryptoTransform.TransformFinalBlock (byteBuff, 0, byteBuff.Length));

    }

    public static string Decrypt (string data, string secret)
    {
        // Create a new instance of the TripleDESCryptoServiceProvider class.
        TripleDESCryptoServiceProvider desCryptoProvider = new TripleDESCryptoServiceProvider ();
       
        var secretData = GetMd5Hash (MD5.Create(), secret);
        byte[] byteHash = System.Text.Encoding.UTF8.GetBytes (secretData);

        // Don't forget to set the mode and padding (System.Security.Cryptography.PaddingMode.PKCS7).
        desCryptoProvider.Mode = CipherMode.ECB;
        desCryptoProvider.Key = byteHash;
        desCryptoProvider.Padding = PaddingMode.PKCS7;
        // Create a decryptor from the created 3Des object.
        ICryptoTransform cryptoTransform = desCryptoProvider.CreateDecryptor ();
        // Get the bytes from the encrypted data string.
        byte[] byteBuff = Convert.FromBase64String (data.Replace (" ", "+"));
        // Return the unencrypted byte array as a string.
        return System.Text.Encoding.UTF8.GetString (cryptoTransform.TransformFinalBlock (byteBuff, 0, byteBuff.Length));
    }
}
