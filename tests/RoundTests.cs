/*
 * Exercises the round state held by GameStateManager and shown by UIManager. Hits fill a combo
 * meter that pauses, then drains, and sets the multipliers. Four distinct attacks score a combo;
 * repeating the same set scores nothing. The clock counts down with last-second callouts into
 * GameOver, and Return and Escape pause and leave. Attacks are limited by the special meter.
 * Helpers spawn stunned, near-immortal zombies as fixed targets, read the private score field and
 * collect announcer texts other than Fight!.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests
{
	static GameStateManager Game()
	{
		return Play.Game().GameStateManager;
	}

	/// <summary>Zombies at these distances in front of the player (it faces left) that neither walk off nor die.</summary>
	static void Zombies(params float[] _distances)
	{
		// Old zombies are cleared first, so a call inside a loop starts from just the given set;
		// 30 frames then pass before any attack.
		foreach (Zombie z in Object.FindObjectsOfType<Zombie>()) Object.Destroy(z.gameObject);
		foreach (float d in _distances) {
			Zombie z = Play.Spawn<Zombie>(Host.Prefabs.Zombie, new Vector2(-d, 0));
			z.MaxLife = 1e5f;
			z.Stun(100);
		}
		Play.Frames(30);
	}

	static int Score(GameStateManager _state) { return Play.Get<int>(_state, "score"); }

	static List<string> Callouts(UIManager _ui)
	{
		// Each child of the announcer anchor is read as a label; Fight! is dropped so only
		// countdown callouts remain.
		return _ui.AnnouncerAnchor.Cast<Transform>().Select(t => t.GetComponent<UILabel>().text).Where(t => t != "Fight!").ToList();
	}

	[Fact]
	public void HitsFillTheComboMeterWhichDrainsWhenIdleAndSetsTheMultiplier()
	{
		GameStateManager state = Game();
		UISlider meter = state.UIManager.ComboProgress;
		Zombies(.6f, 1f);
		for (int i = 0; i < 6; i++) {
			Play.Press(KeyCode.F);
			Play.Frames(16);
		}
		float full = meter.value;
		Assert.True(full >= .6f);
		// A meter of at least .6 gives a multiplier of 1.1, the band checked in the multiplier
		// test below.
		Assert.Equal(1.1f, state.ScoreMultiplier);

		Play.Seconds(1.2f);
		// For 1.2 seconds after the last hit the meter does not drain at all; two seconds later it
		// is below half and the multiplier is back to 1.
		Assert.Equal(full, meter.value);
		Play.Seconds(2);
		Assert.True(meter.value < .5f);
		Assert.Equal(1f, state.ScoreMultiplier);
	}

	[Fact]
	public void FourDistinctAttacksGiveAComboAndTheSameSetAgainARepetition()
	{
		GameStateManager state = Game();
		UIComboBar bar = state.UIManager.ComboBar;
		for (int round = 0; round < 2; round++) {
			Zombies(.6f, 1f, 3.5f, 5f);
			int score = Score(state);
			Play.Printed();
			Play.Press(KeyCode.F);
			Play.Frames(20);
			Play.Press(KeyCode.D);
			Play.Frames(20);
			Play.Press(KeyCode.A);
			Play.Frames(5);
			Play.Press(KeyCode.A);
			Play.Frames(30);
			Play.Press(KeyCode.W);
			Play.Frames(40);
			string printed = Play.Printed();
			if (round == 0) {
				// The first F, D, A, A, W run scores a 45-point combo; the same run repeated adds
				// nothing and shows the repetition overlay instead.
				Assert.Equal(score + 45, Score(state));
				Assert.True(bar.ComboOverlay.enabled);
				Assert.Contains("sound: combo", printed);
			} else {
				Assert.Equal(score, Score(state));
				Assert.True(bar.RepetetiveOverlay.enabled);
				Assert.Contains("sound: repetetive", printed);
				Assert.DoesNotContain("sound: combo", printed);
			}
			// Waiting 2.2 seconds outlasts the combo cooldown, which the sequence test shows is
			// over within 2.1 seconds.
			Play.Seconds(2.2f);
		}
	}

	[Fact]
	public void TheClockCountsDownCallsTheLastSecondsAndEndsInGameOverWithTheScore()
	{
		GameStateManager state = Game();
		UIManager ui = state.UIManager;
		// Setting timeLeft to 7 shortens the round; the loop reads the label every frame and stops
		// as soon as the score screen exists.
		Play.Set(state, "timeLeft", 7f);
		state.GiveScore(37);
		var labels = new List<string>();
		var callouts = new List<string>();
		for (int i = 0; i < 600; i++) {
			Play.Frames(1);
			if (Object.FindObjectOfType<UIScoreScreenManager>()) break;
			labels.Add(ui.TimeLabel.text);
			// Except adds each callout once, although a label can stay on screen over many frames.
			callouts.AddRange(Callouts(ui).Except(callouts));
		}
		// Distinct keeps first-seen order, so the clock must show every second from 0:06 down to
		// 0:00 in turn.
		Assert.Equal(new[] { "0:06", "0:05", "0:04", "0:03", "0:02", "0:01", "0:00" }, labels.Distinct());
		Assert.Equal(new[] { "5", "4", "3", "2", "1", "Time's Up!" }, callouts);
		Assert.Contains("scene: GameOver", Play.Printed());
		Play.Frames(2);
		Assert.Equal("37", Object.FindObjectOfType<UIScoreScreenManager>().CurrentScore.text);
	}

	[Fact]
	public void ReturnPausesAndResumesAndEscapeWhilePausedLeavesToTheMenu()
	{
		GameStateManager state = Game();
		UIManager ui = state.UIManager;
		Play.Press(KeyCode.Return);
		float clock = ui.TimeBar.value;
		Play.Seconds(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(ui.PauseScreen.activeSelf);
		// Return sets timeScale to 0, so a second of play leaves the time bar where it was.
		Assert.Equal(clock, ui.TimeBar.value);

		Play.Press(KeyCode.Return);
		Play.Seconds(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(ui.PauseScreen.activeSelf);
		Assert.True(ui.TimeBar.value < clock);
		Play.Press(KeyCode.Escape);
		// Escape during play does nothing; only after Return pauses again does Escape load
		// MainMenu, and timeScale is back at 1.
		Assert.DoesNotContain("scene: MainMenu", Play.Printed());

		Play.Press(KeyCode.Return);
		Play.Press(KeyCode.Escape);
		Assert.Contains("scene: MainMenu", Play.Printed());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AttacksMustCostLessThanTheMeterAndTheMultiplierFollowsItsBands()
	{
		Play.Menu();
		GameStateManager state = new GameObject("State").AddComponent<GameStateManager>();
		Play.Set(state, "specialValue", .3f);
		Assert.False(state.TryUseAttack(AttackType.RageWheel));
		Assert.True(state.TryUseAttack(AttackType.Boomerang));
		Assert.False(state.TryUseAttack(AttackType.Shotgun));
		// At .3, RageWheel is refused; Boomerang is taken and drops the meter to .1; Shotgun is
		// then refused, and a refusal costs nothing.
		Assert.Equal(.1f, Play.Get<float>(state, "specialValue"), 4);
		Play.Set(state, "specialValue", 0f);
		// Punch and Missile are both accepted with an empty meter.
		Assert.True(state.TryUseAttack(AttackType.Punch));
		Assert.True(state.TryUseAttack(AttackType.Missile));

		// UpdateMultipliers is private, so it is called through reflection to check each band
		// without playing.
		MethodInfo update = typeof(GameStateManager).GetMethod("UpdateMultipliers", BindingFlags.NonPublic | BindingFlags.Instance);
		// Each pair is a comboValue and the expected score and damage multiplier: .59 gives 1, .6
		// gives 1.1, .7 gives 1.2, and .9 and 1 give 1.3.
		foreach (float[] band in new[] { new[] { .59f, 1f }, new[] { 1f, 1.3f }, new[] { .6f, 1.1f }, new[] { .7f, 1.2f }, new[] { .9f, 1.3f } }) {
			Play.Set(state, "comboValue", band[0]);
			update.Invoke(state, null);
			Assert.Equal(band[1], state.ScoreMultiplier);
			Assert.Equal(band[1], state.DamageMultiplier);
		}
	}

	[Fact]
	public void SequencesTakeOnlyNewTypesAndIgnoreAttacksDuringTheCooldown()
	{
		GameStateManager state = Game();
		UISprite[] slots = state.UIManager.ComboBar.ComboSlots;
		foreach (AttackType type in new[] { AttackType.Punch, AttackType.Punch, AttackType.Sword, AttackType.Punch })
			state.ComboHit(0, type);
		// Repeated Punch hits are not added again, so only Punch and Sword fill slots.
		Assert.Equal(new[] { "Punch Icon", "Sword Icon" }, slots.Where(s => s.enabled).Select(s => s.spriteName));

		state.ComboHit(0, AttackType.Missile);
		state.ComboHit(0, AttackType.Pistol);
		// Missile and Pistol complete four distinct types for 45 points; hits during the following
		// cooldown neither score nor replace the first slot.
		Assert.Equal(45, Score(state));
		foreach (AttackType type in new[] { AttackType.Chain, AttackType.Stomp, AttackType.Shotgun, AttackType.Boomerang })
			state.ComboHit(0, type);
		Assert.Equal(45, Score(state));
		Assert.Equal("Punch Icon", slots[0].spriteName);

		Play.Seconds(2.1f);
		// After 2.1 seconds the cooldown is over, and one hit starts a new sequence holding only
		// Chain.
		state.ComboHit(0, AttackType.Chain);
		Assert.Equal(new[] { "Chain Dash icon" }, slots.Where(s => s.enabled).Select(s => s.spriteName));
	}

	[Fact]
	public void SetTimeShowsMinutesAndCallsEachLastSecondAndTimesUpOnce()
	{
		UIManager ui = Game().UIManager;
		ui.SetTime(75.2f, 120f);
		// 75.2 seconds shows as 1:16, so partial seconds round up; the bar is the plain ratio
		// 75.2/120.
		Assert.Equal("1:16", ui.TimeLabel.text);
		Assert.Equal(75.2f / 120f, ui.TimeBar.value, 4);
		foreach (float t in new[] { 5.5f, 4.9f, 4.1f, 3.5f, 2.9f, 2.2f, 1.5f, 1.01f, .5f, .1f, -.5f })
			ui.SetTime(t, 60f);
		Assert.Equal("0:00", ui.TimeLabel.text);
		Assert.Equal(new[] { "5", "4", "3", "2", "1", "Time's Up!" }, Callouts(ui));
	}
}
