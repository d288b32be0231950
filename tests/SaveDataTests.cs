/*
 * Round-trips a fixed sample through SaveData, both plain and encrypted, to a given path, to the
 * default save.xml and through text. The constructor points the persistent data path at a fresh
 * temp folder, so the default file lands there.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The XML save: plain and encrypted, to a path and to save.xml in the persistent data path.
/// </summary>
public class SaveDataTests
{
	readonly string folder = Directory.CreateTempSubdirectory("game-save").FullName;

	public SaveDataTests() { Application.persistentDataPath = folder; }

	static SaveData sample() { return new SaveData { soundEnabled = false, bestScore = 12, totalPeed = 345, totalPinched = 6 }; }

	static void assertSample(SaveData loaded)
	{
		Assert.Equal(new object[] { false, 12, 345, 6 }, new object[] { loaded.soundEnabled, loaded.bestScore, loaded.totalPeed, loaded.totalPinched });
	}

	[Fact]
	public void savesAndLoadsPlainAndEncryptedToAPathOrTheDefaultFile()
	{
		string path = Path.Combine(folder, "game.xml");
		foreach (bool encrypt in new[] { false, true }) {
			sample().Save(path, encrypt);
			assertSample(SaveData.Load(path, encrypt));
			// Only the plain file shows the element in clear text.
			Assert.Equal(!encrypt, File.ReadAllText(path).Contains("<bestScore>12</bestScore>"));

			// Both an empty path and a null path resolve to save.xml in that folder.
			sample().Save("", encrypt);
			Assert.True(File.Exists(Path.Combine(folder, "save.xml")));
			assertSample(SaveData.Load(null, encrypt));
		}
		assertSample(SaveData.LoadFromText(sample().SaveToText()));
	}

	[Fact]
	public void aMissingFileThrowsWhenPlainAndGivesNullWhenEncrypted()
	{
		string path = Path.Combine(folder, "missing.xml");
		Assert.Throws<FileNotFoundException>(() => SaveData.Load(path, false));
		// An encrypted load of a missing file gives null rather than throwing.
		Assert.Null(SaveData.Load(path, true));
	}
}
