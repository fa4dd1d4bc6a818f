/*
 * Checks level assembly and player movement in a started game. Ten segment scenes are loaded, and
 * each starts where the last ends; the player begins grounded on the second. Arrow keys run and
 * turn the player. S launches an enemy upward and is heard only twice over three presses. Holding
 * A and tapping W fires a shotgun that flashes and shifts the camera while the parallax background
 * moves at half the camera's offset. A one-way platform turns its colliders off as the player
 * jumps through and back on to be stood upon.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MovementTests
{
	[Fact]
	public void TenSegmentsJoinEdgeToEdgeAndThePlayerLandsOnTheSecond()
	{
		Player p = Play.Game();
		// Segment names come from the .info files in the levels folder, so only printed scene
		// loads with one of those names are counted and the Game scene is not.
		string[] segments = Directory.GetFiles("Assets/Scenes/Levels", "*.info").Select(Path.GetFileNameWithoutExtension).ToArray();
		Assert.Equal(10, Regex.Matches(Play.Printed(), "scene: (\\w+)").Count(m => segments.Contains(m.Groups[1].Value)));
		World[] worlds = Object.FindObjectsOfType<World>();
		Assert.Equal(10, worlds.Length);
		// Adjacent array entries are compared, so this expects FindObjectsOfType to return the
		// segments in chain order, each Left within 0.01 of the previous Right.
		for (int i = 1; i < 10; i++) Assert.True(Vector3.Distance(worlds[i].Left, worlds[i - 1].Right) < 0.01f);
		Assert.True(p.physics.IsGrounded);
		Assert.Equal(worlds[1].Left.x, p.transform.position.x, 1);
		Assert.Equal(worlds[1].Left.y, p.physics.Feet.transform.position.y, 1);

		// In a segment alone, a tile put under an untagged group is moved under the segment's World.
		Application.LoadLevel(segments[0]);
		Play.Frames(1);
		GameObject tile = new GameObject("Tile");
		tile.transform.parent = new GameObject("Group").transform;
		tile.AddComponent<Tile>();
		Play.Frames(1);
		Assert.Same(GameObject.FindGameObjectWithTag("World").transform, tile.transform.parent);
	}

	[Fact]
	public void ArrowsRunAndTurnSJumpsTwiceAndHitsEnemiesUpAndTheCameraFollows()
	{
		Player p = Play.Game();
		Transform cam = p.camController.transform;
		float x = p.transform.position.x, camX = cam.position.x;
		Play.Hold(KeyCode.RightArrow);
		Play.Seconds(0.5f);
		Play.Release(KeyCode.RightArrow);
		// Half a second of running must move the player more than 1 unit, but the camera need move
		// only 0.5.
		Assert.True(p.transform.position.x > x + 1 && cam.position.x > camX + 0.5f);
		Assert.Equal(1, p.FaceDir);
		Play.Hold(KeyCode.LeftArrow);
		Play.Seconds(0.5f);
		Play.Release(KeyCode.LeftArrow);
		Assert.Equal(-1, p.FaceDir);
		Play.Seconds(1);

		Zombie z = Play.Spawn<Zombie>(Host.Prefabs.Zombie, new Vector2(0.5f, 0));
		Play.Frames(2);
		// The printed text is read and dropped here so that the punch_woosh count below covers
		// only the S presses that follow.
		Play.Printed();
		Play.Press(KeyCode.S);
		Assert.True(z.physics.Velocity.y > 5);
		Assert.Equal("Punch Icon", p.GameStateManager.UIManager.ComboBar.ComboSlots[0].spriteName);
		Play.Frames(10);
		Play.Press(KeyCode.S);
		Play.Frames(10);
		Play.Press(KeyCode.S);
		// Three presses ten frames apart give exactly two punch_woosh sounds.
		Assert.Equal(2, Regex.Matches(Play.Printed(), "punch_woosh").Count);
	}

	[Fact]
	public void ShotgunFlashesAndJoltsTheCameraAndTheBackgroundMovesAtItsDepth()
	{
		Player p = Play.Game();
		CameraController cam = p.camController;
		Transform bg = Object.FindObjectOfType<Parallax>().transform;
		Play.Seconds(3);
		Vector3 camAt = cam.transform.position, bgAt = bg.position;
		bool flashed = false;
		float swing = 0;
		Play.Hold(KeyCode.A);
		Play.Frames(2);
		Play.Hold(KeyCode.W);
		for (int i = 0; i < 30; i++) {
			Play.Frames(1);
			Play.Release(KeyCode.W);
			flashed |= cam.FlashCam.gameObject.activeSelf;
			float moved = cam.transform.position.x - camAt.x;
			// swing keeps the largest camera shift in the facing direction, so a recoil against
			// FaceDir does not count.
			swing = Mathf.Max(swing, moved * p.FaceDir);
			// Every frame, the background's x offset must be half the camera's x offset, to three
			// decimals.
			Assert.Equal(0.5f * moved, bg.position.x - bgAt.x, 3);
		}
		Play.Release(KeyCode.A);
		Assert.True(flashed && swing > 0.3f);
		Assert.Contains("sound: shotgun_shoot", Play.Printed());
	}

	[Fact]
	public void OneWayPlatformLetsThePlayerJumpUpThroughAndStandOnIt()
	{
		Player p = Play.Game();
		// The platform's first child holds its colliders, and the test watches that child's active
		// flag.
		GameObject colliders = GameObject.Find("OneWayPlatform").transform.Cast<Transform>().First().gameObject;
		Play.Hold(KeyCode.RightArrow);
		Play.Seconds(1);
		Play.Release(KeyCode.RightArrow);
		Play.Seconds(0.5f);
		// One second of running right brings the player to x between 16 and 18, the spot the
		// platform checks below rely on.
		Assert.InRange(p.transform.position.x, 16f, 18f);
		Assert.True(colliders.activeSelf);
		Play.Press(KeyCode.S);
		Assert.False(colliders.activeSelf);
		Play.Frames(10);
		Play.Press(KeyCode.S);
		Play.Seconds(1);
		Assert.True(colliders.activeSelf && p.physics.IsGrounded);
		Assert.True(p.transform.position.y > colliders.transform.position.y);
	}
}
