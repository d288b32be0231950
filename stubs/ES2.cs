// Stand-in for the Easy Save 2 save library: a small working replacement. Each tag is kept in a file
// of its own under Application.persistentDataPath; "?encrypt=true&password=..." after the tag
// encrypts the value with AES under a key made from the password.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using UnityEngine;

public static class ES2
{
	public static void Save<T>(T value, string path)
	{
		string file, password = parse(path, out file);
		string text = Convert.ToString(value, CultureInfo.InvariantCulture);
		if (password == null) {
			File.WriteAllText(file, text);
			return;
		}
		using (Aes aes = create(password)) {
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
			File.WriteAllBytes(file, [.. aes.IV, .. cipher]);
		}
	}

	public static T Load<T>(string path)
	{
		string file, password = parse(path, out file);
		string text;
		if (password == null) {
			text = File.ReadAllText(file);
		} else {
			byte[] data = File.ReadAllBytes(file);
			using (Aes aes = create(password)) {
				text = Encoding.UTF8.GetString(aes.DecryptCbc(data[16..], data[..16]));
			}
		}
		return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
	}

	public static bool Exists(string path)
	{
		string file;
		parse(path, out file);
		return File.Exists(file);
	}

	// The tag's file, and the password when the path asks for encryption.
	static string parse(string path, out string file)
	{
		string[] parts = path.Split('?', 2);
		file = Path.Combine(Application.persistentDataPath, parts[0] + ".es2");
		NameValueCollection query = HttpUtility.ParseQueryString(parts.Length > 1 ? parts[1] : "");
		return query["encrypt"] == "true" ? query["password"] : null;
	}

	static Aes create(string password)
	{
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password));
		return aes;
	}
}
