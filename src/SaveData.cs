/*
 * Serializes the sound setting, best score and totals to an XML file, written either directly or
 * as text run through Encrypt. Save and Load default to save.xml under persistentDataPath when the
 * path is null or empty. Load must be given the same encryption choice the file was written with.
 * Version is stored as the ver attribute of the SaveData root.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("SaveData")]
public class SaveData {

	[XmlAttribute("ver")]
	public string Version = "1.0";

	public bool soundEnabled = true;
	public int bestScore;
	public int totalPeed;
	public int totalPinched;

	// Automatically save/load the player progress.
	// Include the "encrypt" boolean if you want to encrypt the save file data
	public void Save (string path, bool encrypt)
	{
		if (path == null || path.Equals(string.Empty)) {
			path = Path.Combine(Application.persistentDataPath, "save.xml");
		}

		if (!encrypt)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
			using(FileStream stream = new FileStream(path, FileMode.Create))
			{
				serializer.Serialize(stream, this);
			}
		}
		else
		{
			string fileText = this.SaveToText();
			string encrypted = Encrypt.encryptData(fileText);
			
			Debug.Log("=========== plain ============\n" + fileText + "\n==========encrypted==========\n" + encrypted + "=========");
			
			File.WriteAllText (path, encrypted);
		}
	}

	public static SaveData Load (string path, bool encrypted)
	{
		if (path == null || path.Equals(string.Empty)) {
			path = Path.Combine(Application.persistentDataPath, "save.xml");
		}

		if (!encrypted) {
			XmlSerializer serializer = new XmlSerializer (typeof(SaveData));
			// FileMode.Open throws if the file is missing; only the encrypted branch checks
			// existence and returns null instead.
			using (FileStream stream = new FileStream (path, FileMode.Open)) {
				using (XmlReader reader = XmlReader.Create (stream, CreateReaderSettings ())) {
					return serializer.Deserialize (reader) as SaveData;
				}
			}
		} else {
			if (File.Exists (path)) {
				string fileText = File.ReadAllText (path);
				string decrypted = Encrypt.decryptData (fileText);

				Debug.Log("=========== encrypted ============\n" + fileText + "\n==========plain==========\n" + decrypted + "=========");

				return LoadFromText (decrypted);
			} else {
				Debug.Log ("File does not exist in " + path);
			}
			
			return null;
		}
	}

	public static SaveData LoadFromText(string text) 
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
		using (XmlReader reader = XmlReader.Create(new StringReader(text), CreateReaderSettings())) {
			return serializer.Deserialize(reader) as SaveData;
		}
	}
	
	public string SaveToText () 
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
		StringWriter sw = new StringWriter();
		serializer.Serialize(sw, this);
		return sw.ToString();
	}

	static XmlReaderSettings CreateReaderSettings ()
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		// A null resolver stops the reader from fetching external DTDs or entities referenced by
		// the file.
		settings.XmlResolver = null;
		return settings;
	}
}
