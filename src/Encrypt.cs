using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES for the save file's text, as Base64 text with the IV in front of the cipher.
/// </summary>
public class Encrypt {
	const string KEY = "YOUR_SAVE_ENCRYPTION_KEY";

	public static string encryptData(string plain) {
		using (Aes aes = createAes()) {
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
			return Convert.ToBase64String([.. aes.IV, .. cipher]);
		}
	}

	public static string decryptData(string encrypted) {
		byte[] data = Convert.FromBase64String(encrypted);
		using (Aes aes = createAes()) {
			return Encoding.UTF8.GetString(aes.DecryptCbc(data[16..], data[..16]));
		}
	}

	static Aes createAes() {
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(KEY));
		return aes;
	}
}
