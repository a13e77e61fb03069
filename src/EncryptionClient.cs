/*
 * Encrypts strings symmetrically: text is UTF-8 encoded, encrypted with TripleDES under a key
 * derived from a fixed passphrase, and returned as Base64, and DecryptString reverses each step.
 * Both methods must keep the same key derivation, mode and padding, or data written by one cannot
 * be read by the other.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public static class EncryptionClient
{
	private const string passphrase = "YOUR_PASSPHRASE";
	
	public static string EncryptData(string Message)
	{
		byte[] Results;
		var UTF8 = new System.Text.UTF8Encoding();
		var HashProvider = new MD5CryptoServiceProvider();
		// The MD5 hash of the passphrase yields a 16-byte key, which TripleDES accepts. The same
		// passphrase always gives the same key.
		var TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(passphrase));
		var TDESAlgorithm = new TripleDESCryptoServiceProvider();
		TDESAlgorithm.Key = TDESKey;
		TDESAlgorithm.Mode = CipherMode.ECB;
		TDESAlgorithm.Padding = PaddingMode.PKCS7;
		var DataToEncrypt = UTF8.GetBytes(Message);
		try
		{
			var Encryptor = TDESAlgorithm.CreateEncryptor();
			// TransformFinalBlock handles the whole message at once and adds PKCS7 padding, so the
			// output is the next multiple of 8 bytes. A 5-byte message gives 8 bytes, and an
			// 8-byte message gives 16.
			Results = Encryptor.TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
		}
		finally
		{
			// The providers are cleared in finally, even if the transform throws.
			TDESAlgorithm.Clear();
			HashProvider.Clear();
		}
		return System.Convert.ToBase64String(Results);
	}

	public static string DecryptString(string Message)
	{

		byte[] Results;
		var UTF8 = new System.Text.UTF8Encoding();
		var HashProvider = new MD5CryptoServiceProvider();
		var TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(passphrase));
		var TDESAlgorithm = new TripleDESCryptoServiceProvider();
		TDESAlgorithm.Key = TDESKey;
		TDESAlgorithm.Mode = CipherMode.ECB;
		TDESAlgorithm.Padding = PaddingMode.PKCS7;
		// Input is expected to be Base64 from EncryptData. Text that is not valid Base64 throws a
		// FormatException here, before the try block runs.
		var DataToDecrypt = System.Convert.FromBase64String(Message);
		try
		{
			var Decryptor = TDESAlgorithm.CreateDecryptor();
			Results = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
		}
		finally
		{
			
			TDESAlgorithm.Clear();
			HashProvider.Clear();
		}
		return UTF8.GetString(Results);
	}
}
