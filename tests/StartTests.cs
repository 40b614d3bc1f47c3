/*
 * Checks that start shows the main menu and writes default sound settings to PlayerPrefs.txt, and
 * that a restart reads changed settings back.
 */
using System.IO;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartShowsTheMainMenuAndCreatesThenReadsTheSoundSettings()
	{
		Assert.Equal("main", Current);
		Assert.Equal(new[] { "allSoundOn=1", "musicOn=1" }, File.ReadAllLines("PlayerPrefs.txt"));

		File.WriteAllLines("PlayerPrefs.txt", new[] { "allSoundOn=0", "musicOn=1" });
		Restart();
		Assert.False(Settings.SoundEffectsOn);
		Assert.True(Settings.MusicOn);
		Assert.Contains("screen: main", Run("show"));
	}
}
