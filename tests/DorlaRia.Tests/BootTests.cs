/*
 * Boots the game to the start screen and checks that the loading screen was logged, the start
 * theme plays, and no exception was logged.
 */
using UnityEngine;
using Xunit;

namespace DorlaRia.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootShowsTheStartScreenWithItsMusicAfterTheLoadingScreen()
		{
			Game.Start(SceneState.Initial);

			Assert.Contains(Game.Log, line => line.Contains("Showing scene: " + SceneState.Load));
			AudioSource music = GameObject.Find("PersistentMonoBehaviours").transform.Find("Music").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.Equal(AudioConfig.MUSIC_START_THEME, music.clip.name);
			Game.AssertNoException();
		}
	}
}
