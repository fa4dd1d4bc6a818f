/*
 * xUnit tests that drive the game through the Play helpers: each starts a game with Play.Game,
 * spawns enemies from Host.Prefabs, advances by frames or seconds and presses keys. They then
 * check positions, facing, velocities, printed sound lines, HUD labels and arrows, and private
 * fields read or written by name with Play.Get and Play.Set. The HUD is the single UIManager found
 * among the objects, and the round clock is read off its time label in seconds. Some tests call
 * Play.Game again part way through to run a further scenario.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests
{
	static UIManager Hud() { return Object.FindObjectOfType<UIManager>(); }

	// The round clock's label in seconds.
	static int Clock()
	{
		// Reads a label such as "1:05" as minutes and seconds, 1 × 60 + 5 = 65; a label without a
		// colon makes t[1] throw.
		string[] t = Hud().TimeLabel.text.Split(':');
		return int.Parse(t[0]) * 60 + int.Parse(t[1]);
	}

	[Fact]
	public void ZombieTurnsAtWallsNinjaChasesHitsAndTeleportsRaptorLeaps()
	{
		Play.Game();
		Zombie zombie = Play.Spawn<Zombie>(Host.Prefabs.Zombie, new Vector2(-3, 0));
		float start = zombie.transform.position.x;
		Play.Seconds(1);
		// After one second the zombie must be more than a unit left of where it started and face
		// -1.
		Assert.True(zombie.transform.position.x < start - 1 && zombie.FaceDir == -1);
		Play.Seconds(3.5f); // the step at x 6.4 stops it
		Assert.Equal(1, zombie.FaceDir);
		// Once turned at the step it must be moving right at more than 1 unit per second.
		Assert.True(zombie.physics.Velocity.x > 1);

		Player player = Play.Game();
		int clock = Clock();
		Play.Spawn<Ninja>(Host.Prefabs.Ninja, new Vector2(-3, 0)); // spawned facing away
		Play.Seconds(1);
		Assert.Contains("sound: joe_damaged", Play.Printed());
		// Only one second passed, so a drop of five or more means the hit took time off the round
		// clock.
		Assert.True(clock - Clock() >= 5);
		// Far from the player, it appears behind him.
		Ninja ninja = Play.Spawn<Ninja>(Host.Prefabs.Ninja, new Vector2(-7, 0));
		ninja.TeleportProbability = 1;
		Play.Frames(2);
		Assert.Contains("sound: ninja_teleport", Play.Printed());
		// Behind means opposite the facing: with the player at x 0 facing 1, the ninja should
		// stand near -1.5, checked to one decimal place.
		Assert.Equal(player.transform.position.x - 1.5f * player.FaceDir, ninja.transform.position.x, 1);

		Play.Game();
		clock = Clock();
		Raptor raptor = Play.Spawn<Raptor>(Host.Prefabs.Raptor, new Vector2(-6, 0));
		Play.Frames(29);
		// Twenty-nine frames after spawning, a rightward speed above 5 while off the ground shows
		// the leap has begun.
		Assert.True(raptor.physics.Velocity.x > 5 && !raptor.physics.IsGrounded);
		Play.Seconds(1);
		Assert.Contains("sound: joe_damaged", Play.Printed());
		Assert.True(clock - Clock() >= 5);
	}

	[Fact]
	public void DeadBodyFallsLandsFadesAndScoreIsGiven()
	{
		Play.Game();
		GameStateManager state = Object.FindObjectOfType<GameStateManager>();
		Play.Set(state, "comboValue", 1f); // a full combo meter, kept full: multiplier 1.3
		state.ComboDepletionRate = 0;
		Play.Press(KeyCode.RightArrow); // faces right
		Zombie zombie = Play.Spawn<Zombie>(Host.Prefabs.Zombie, new Vector2(2, 0));
		Play.Frames(10);
		Play.Press(KeyCode.W); // a missile
		Play.Seconds(0.3f);
		Assert.False(zombie);
		// 13 is 10 points times the 1.3 multiplier kept by the full combo meter above.
		Assert.Equal(13, Play.Get<int>(state, "score"));
		DeadBodyController body = Object.FindObjectOfType<DeadBodyController>();
		Vector3 at = body.transform.position;
		Play.Seconds(5); // about 1 s to land, then 4 s before the fade
		Assert.True(body.transform.position.y < at.y && body.transform.position.x > at.x + 1); // thrown along the hit
		// An alpha under 1 shows the fade has begun; 1.5 seconds more must then remove the body.
		Assert.True(body.GetComponentInChildren<SpriteRenderer>().color.a < 1);
		Play.Seconds(1.5f);
		Assert.False(body);
	}

	[Fact]
	public void FirstWaveIsAnnouncedAndTheArrowPointsToIt()
	{
		Player player = Play.Game(true);
		UIManager hud = Hud();
		Assert.Contains("sound: gameStart", Play.Printed());
		Assert.Equal("Fight!", hud.AnnouncerAnchor.GetComponentInChildren<UILabel>().text);
		// Neither arrow shows at the start, before the three-second wait.
		Assert.False(hud.ArrowLeft.enabled || hud.ArrowRight.enabled);
		Play.Seconds(3);
		Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
		// Allows 27 or 28 enemies; with more than half of them to the right of the player, only
		// the right arrow may show.
		Assert.InRange(enemies.Length, 27, 28);
		Assert.True(enemies.Count(e => e.transform.position.x > player.transform.position.x) > enemies.Length / 2);
		Assert.True(hud.ArrowRight.enabled && !hud.ArrowLeft.enabled);
	}

	[Fact]
	public void EffectsSoundsAndLabelsRemoveThemselves()
	{
		Play.Game();
		Play.Spawn<Zombie>(Host.Prefabs.Zombie, new Vector2(-1, 0));
		Play.Frames(10);
		Play.Press(KeyCode.F);
		Play.Frames(6);
		Hud().SpawnAnnouncer("Go!");
		Play.Frames(1);
		// At least one of each self-removing kind must exist before the two-second wait, and none
		// may be left after it.
		Assert.True(Play.Count<AnimEventDestroy>() > 0 && Play.Count<PlayOnceSource>() > 0 && Play.Count<DestroyOnTweenEnd>() > 0);
		Play.Seconds(2);
		Assert.Equal(0, Play.Count<AnimEventDestroy>() + Play.Count<PlayOnceSource>() + Play.Count<DestroyOnTweenEnd>());
	}

	[Fact]
	public void DamageTurnsPicksTheReactionScalesLifeKillsOnceAndFloats()
	{
		Play.Game();
		Zombie zombie = Play.Spawn<Zombie>(Host.Prefabs.Zombie, new Vector2(-3, 0));
		Play.Frames(2);
		// Reads the Animator's private triggers set by name; React joins it with commas and
		// appends FaceDir, so one damagedFront trigger while facing -1 reads "damagedFront-1".
		HashSet<string> triggers = Play.Get<HashSet<string>>(zombie.GetComponentInChildren<Animator>(), "triggers");
		string React(float _x, float _y)
		{
			Play.Frames(1);
			zombie.Damage(Vector2.zero, 1, new Vector2(_x, _y));
			return string.Join(",", triggers) + zombie.FaceDir;
		}
		Assert.Equal("damagedFront-1", React(1, 0.5f));  // from behind: no turn
		Assert.Equal("damagedFront1", React(-1, 0.5f));  // on the facing side: turns
		Assert.Equal("damagedUp1", React(0, 1));
		Assert.Equal("damagedUp1", React(-1, 1));        // |x| = |y| counts as vertical
		Assert.Equal("damagedDown1", React(0, -1));

		float life = Play.Get<float>(zombie, "life");
		Play.Set(Object.FindObjectOfType<GameStateManager>(), "comboValue", 0.65f); // multiplier 1.1
		Play.Frames(1);
		Assert.False(zombie.Damage(Vector2.zero, 100, Vector2.up));
		// A hit of 100 scaled by 1.1 takes 110 from life, compared to three decimal places, and
		// Damage returns false for it.
		Assert.Equal(life - 110, Play.Get<float>(zombie, "life"), 3);

		// A float ends on landing; a later, weaker float uses its own amount.
		zombie.GiveFloat(55, 1);
		Play.Frames(2);
		zombie.GiveFloat(50, 1);
		zombie.Damage(Vector2.up * 10, 0, Vector2.up);
		// Waits at most 60 frames for VerticalMoveAmount to leave zero, then expects 50 from the
		// second GiveFloat rather than 55 from the first.
		for (int i = 0; i < 60 && zombie.physics.VerticalMoveAmount == 0; i++) Play.Frames(1);
		Assert.Equal(50, zombie.physics.VerticalMoveAmount);

		// Two killing hits in one frame leave one body.
		Play.Set(zombie, "life", 1f);
		zombie.Damage(Vector2.zero, 5, Vector2.up);
		zombie.Damage(Vector2.zero, 5, Vector2.up);
		Play.Frames(1);
		// Both hits land before any frame runs, so a kill counted twice would leave two bodies.
		Assert.Equal(1, Play.Count<DeadBodyController>());
	}
}
