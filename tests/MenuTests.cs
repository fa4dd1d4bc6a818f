/*
 * Drives the main menu through Play. Start loads the Game scene, and Quit alone sets the engine's
 * quit flag. The Sound and Music toggles start on, turn audio off and then back on. After nine
 * seconds on the menu, a spawned ninja has been destroyed, leaving dead bodies and a death sound.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
	[Fact]
	public void StartLoadsGameAndQuitEndsTheProgram()
	{
		Play.Menu();
		Play.Click("Start");
		Play.Frames(1);
		Assert.Contains("scene: Game", Play.Printed());
		Assert.False(Engine.QuitRequested);

		Play.Menu();
		Play.Click("Quit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TogglesTurnSoundAndMusicOffAndOn()
	{
		Play.Menu();
		UIMainMenu menu = Object.FindObjectOfType<UIMainMenu>();
		Assert.True(menu.SoundToggle.value && menu.MusicToggle.value);

		Play.Click("Sound");
		Play.Click("Music");
		Assert.False(AudioManager.SoundEnabled);
		Assert.False(AudioManager.MusicEnabled);
		// While sound is off, PlaySound returns null; once Sound is clicked back on, it returns an
		// object again.
		Assert.Null(AudioManager.PlaySound("horn", Vector2.zero));

		Play.Click("Music");
		Assert.Contains("sound: Big Rock", Play.Printed());
		Play.Click("Sound");
		Assert.NotNull(AudioManager.PlaySound("horn", Vector2.zero));
	}

	[Fact]
	public void NinjasSpawnAndTheKillZoneKnocksThemOut()
	{
		Play.Menu();
		Play.Seconds(1);
		Ninja ninja = Object.FindObjectOfType<Ninja>();
		Assert.NotNull(ninja);
		Play.Seconds(8);
		Assert.False(ninja);
		Assert.True(Play.Count<DeadBodyController>() > 0);
		Assert.Contains("sound: enemy_death", Play.Printed());
	}
}
