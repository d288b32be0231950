/*
 * Holds the same fields as SaveData but stores each one through Easy Save 2 under its own key,
 * with encryption and a password passed as key options. Game calls Load only after isSaveDataExist
 * returns true. Version is neither saved nor loaded.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SaveDataByEasySave2 {
	const string password = "YOUR_SAVE_PASSWORD";

	public string Version = "1.1";
	public bool soundEnabled = true;
	public int bestScore;
	public int totalPeed;
	public int totalPinched;

	public void Save()
	{
		ES2.Save<bool>(soundEnabled, "soundEnabled?encrypt=true&password="+password);
		ES2.Save<int>(bestScore, "bestScore?encrypt=true&password="+password);
		ES2.Save<int>(totalPeed, "totalPeed?encrypt=true&password="+password);
		ES2.Save<int>(totalPinched, "totalPinched?encrypt=true&password="+password);
	}

	public void Load()
	{
		soundEnabled = ES2.Load<bool>("soundEnabled?encrypt=true&password="+password);
		bestScore = ES2.Load<int>("bestScore?encrypt=true&password="+password);
		totalPeed = ES2.Load<int>("totalPeed?encrypt=true&password="+password);
		totalPinched = ES2.Load<int>("totalPinched?encrypt=true&password="+password);
	}

	public bool isSaveDataExist() {
        return ES2.Exists("soundEnabled");
    }
}
