using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AttackTests
{
	Player p;
	GameStateManager gs;

	void Game()
	{
		p = Play.Game();
		gs = p.GameStateManager;
	}

	/// <summary>A lone zombie _x in front of the player, too tough to die.</summary>
	Zombie Near(float _x)
	{
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) Object.Destroy(e.gameObject);
		Zombie z = Play.Spawn<Zombie>(Host.Prefabs.Zombie, new Vector2(_x * p.FaceDir, 0));
		z.MaxLife = 1e4f;
		Play.Frames(2);
		Play.Printed();
		return z;
	}

	static float Hurt(Zombie _z) { return 1e4f - Play.Get<float>(_z, "life"); }

	/// <summary>_hold held, _press pressed with a half-full meter; gives what the meter paid.</summary>
	float Pay(KeyCode _hold, KeyCode _press)
	{
		Play.Set(gs, "specialValue", .5f);
		Play.Hold(_hold);
		Play.Frames(1);
		Play.Press(_press);
		Play.Release(_hold);
		return .5f - Play.Get<float>(gs, "specialValue");
	}

	[Fact]
	public void MeleePunchSwordDashAndStomp()
	{
		Game();
		// Punch chain: F hits the enemy in front, and the next punch of the chain hits again.
		Zombie z = Near(1.2f);
		Play.Press(KeyCode.F);
		Play.Frames(8);
		float punched = Hurt(z);
		Assert.True(punched > 0);
		Assert.NotNull(GameObject.Find("PunchHit(Clone)"));
		Assert.Contains("sound: punch_contact_secondary", Play.Printed());
		Assert.True(Play.Get<float>(gs, "comboValue") > 0);
		Play.Press(KeyCode.F);
		Play.Frames(8);
		Assert.True(Hurt(z) > punched);

		// Sword chain: four slashes, each with its own hit.
		foreach (string hit in new[] { "SwordHitUp", "SwordHitDown", "SwordHitForward", "SwordHitForward2" }) {
			Near(1.2f);
			Play.Press(KeyCode.D);
			Play.Frames(10);
			Assert.NotNull(GameObject.Find(hit + "(Clone)"));
		}
		Play.Seconds(1);

		// Sword dash: D held and an arrow tapped twice carries the player through the enemy.
		z = Near(3f);
		float x = p.transform.position.x;
		Play.Hold(KeyCode.D);
		Play.Frames(1);
		Play.Press(KeyCode.LeftArrow);
		Play.Press(KeyCode.LeftArrow);
		Play.Frames(10);
		Play.Release(KeyCode.D);
		Assert.True(x - p.transform.position.x > 2.5f);
		Assert.True(Hurt(z) > 0);
		Assert.Contains("sound: sword_contact_combined", Play.Printed());
		Play.Seconds(1.5f);

		// Stomp: Down + S in the air lands on the floor and knocks up the enemy beside it.
		z = Near(1.5f);
		float floor = p.transform.position.y;
		Play.Press(KeyCode.S);
		Play.Frames(10);
		Assert.True(p.transform.position.y > floor + 0.5f);
		Play.Hold(KeyCode.DownArrow);
		Play.Press(KeyCode.S);
		Play.Release(KeyCode.DownArrow);
		Assert.InRange(p.transform.position.y, floor - 0.1f, floor + 0.1f);
		Assert.True(z.physics.Velocity.y > 5f);
		Assert.Contains("sound: stomp", Play.Printed());

		// Past the level's end there is no floor below: the stomp leaves the player where it is.
		Play.Seconds(1);
		p.transform.position = new Vector3(140, 10);
		Play.Frames(1);
		Play.Hold(KeyCode.DownArrow);
		Play.Press(KeyCode.S);
		Play.Release(KeyCode.DownArrow);
		Assert.Contains("sound: stomp", Play.Printed());
		Assert.True(p.transform.position.x > 139);
	}

	[Fact]
	public void GunsMachineGunPistolMissileShotgunBoomerang()
	{
		Game();
		// Machine gun: bullets fly while A is held.
		Zombie z = Near(3f);
		Play.Hold(KeyCode.A);
		Play.Frames(30);
		Play.Release(KeyCode.A);
		Play.Frames(10);
		Assert.True(Hurt(z) > 0);
		string s = Play.Printed();
		foreach (string sound in new[] { "start", "repeat", "end" }) Assert.Contains("sound: machine_gun_" + sound, s);

		// Pistol: A again within a second.
		float before = Hurt(z);
		Play.Press(KeyCode.A);
		Play.Frames(15);
		Assert.True(Hurt(z) > before);
		Assert.Contains("sound: dual_shot_01", Play.Printed());
		Play.Seconds(1.2f);

		// Missile: W, spawned on an enemy at the muzzle; its hit sound comes after the shake and flash.
		z = Near(1f);
		Play.Frames(1); // so that a fixed step runs in the frame after the missile spawns
		Play.Press(KeyCode.W);
		Play.Frames(20);
		Assert.True(Hurt(z) > 0);
		s = Play.Printed();
		Assert.Contains("sound: missile_fire", s);
		Assert.Contains("sound: punch_contact_secondary", s);
		Play.Seconds(1);

		// Shotgun: A held + W, paid from the special meter.
		z = Near(2f);
		Assert.InRange(Pay(KeyCode.A, KeyCode.W), .14f, .15f);
		Play.Frames(10);
		Assert.True(Hurt(z) >= 250);
		Assert.Contains("sound: shotgun_shoot", Play.Printed());
		Play.Seconds(1.2f);

		// Boomerang: D held + W.
		z = Near(2.5f);
		Assert.InRange(Pay(KeyCode.D, KeyCode.W), .19f, .2f);
		Play.Frames(30);
		Assert.True(Hurt(z) > 0);
		Assert.NotNull(GameObject.Find("Boomerang(Clone)"));
	}

	[Fact]
	public void SpecialsArePaidFromTheMeterOrRefusedWithAHorn()
	{
		Game();
		var hits = new List<AttackType>();
		gs.OnComboHit += hits.Add;

		// Energy blast up (F held + W) and down (W held + F).
		Zombie z = Near(2f);
		Assert.InRange(Pay(KeyCode.F, KeyCode.W), .14f, .15f);
		Play.Seconds(1);
		Assert.True(Hurt(z) > 0);
		Assert.Contains(AttackType.EnergyBlastUp, hits);
		Assert.Contains("sound: energy_blast_blast", Play.Printed());
		z = Near(2f);
		Assert.InRange(Pay(KeyCode.W, KeyCode.F), .14f, .15f);
		Play.Seconds(1);
		Assert.True(Hurt(z) > 0);
		Assert.Contains(AttackType.EnergyBlastDown, hits);

		// Chain (D held + A) pulls the enemy in; chain dash (A held + D) pulls the player to it.
		z = Near(5f);
		Assert.InRange(Pay(KeyCode.D, KeyCode.A), .14f, .15f);
		Play.Seconds(1.2f);
		Assert.True(Mathf.Abs(z.transform.position.x - p.transform.position.x) < 3.5f);
		z = Near(5f);
		float x = p.transform.position.x;
		Assert.InRange(Pay(KeyCode.A, KeyCode.D), .14f, .15f);
		Play.Seconds(1.2f);
		Assert.True((x - p.transform.position.x) * -p.FaceDir > 2.5f);
		Assert.True(Hurt(z) > 100);

		// Rage wheel (D held + F) spins and hits; with the meter short it is refused with a horn.
		z = Near(1.5f);
		Assert.InRange(Pay(KeyCode.D, KeyCode.F), .29f, .3f);
		Play.Seconds(2.5f);
		Assert.True(Hurt(z) > 0);
		Play.Printed();
		Play.Set(gs, "specialValue", .2f);
		Play.Hold(KeyCode.D);
		Play.Frames(1);
		Play.Press(KeyCode.F);
		Play.Release(KeyCode.D);
		Assert.Contains("sound: horn", Play.Printed());
		Assert.True(Play.Get<float>(gs, "specialValue") > .2f);
		Assert.False(p.AttackActive(AttackType.RageWheel));
	}
}
