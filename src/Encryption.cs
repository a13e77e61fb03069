/*
 * Encrypts a string with Rijndael in CBC mode, using a 256-bit block and a key and IV taken from
 * fixed strings, and returns the ciphertext as Base64. NetworkConnection.SetScore uses it to
 * encrypt the score it posts.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public static class Encryption
{
    public static string EncryptString(string message)
    {
        string lineSeparator = "@";
        string passPhrase = "PASSPHRASE_PLACEHOLDER_32_CHARS_";
        string saltValue = "SALT_VALUE_PLACEHOLDER_32_CHARS_";

        // The "@" marker is always appended. For example, "hello" becomes "hello@", which is 6
        // bytes, padded to one 32-byte block and returned as 44 Base64 characters.
        message += lineSeparator;

        var keyBytes = Encoding.UTF8.GetBytes(passPhrase);
        var initVectorBytes = Encoding.UTF8.GetBytes(saltValue);

        string outStr = null;
        RijndaelManaged aesAlg = new RijndaelManaged();

        aesAlg.Key = keyBytes;
        // BlockSize is set before IV because the IV must match the block length, which is 32 bytes
        // for 256 bits.
        aesAlg.BlockSize = 256;
        aesAlg.IV = initVectorBytes;
        aesAlg.Mode = CipherMode.CBC;

        try
        {
            MemoryStream msEncrypt = new MemoryStream();
            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(keyBytes, initVectorBytes), CryptoStreamMode.Write))
            {
                using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                {
                    swEncrypt.Write(message);
                    // Closing the writer closes the crypto stream, which writes the final padded
                    // block. ToArray still works after the memory stream is closed.
                    swEncrypt.Close();
                }
                csEncrypt.Close();
            }
            byte[] bytes = msEncrypt.ToArray();
            outStr = Convert.ToBase64String(bytes);
            msEncrypt.Close();
        }
        catch (CryptographicException ex)
        {
            // Only CryptographicException is caught, and it makes the method return null instead
            // of a string.
            UnityEngine.Debug.Log("A Cryptographic error occurred: " + ex.Message);
            return null;
        }
        finally
        {
            // Clear releases the algorithm's key material on both the success path and the failure
            // path.
            aesAlg.Clear();
        }
        return outStr;
    }
}
