// The start's prefabs: built once under an inactive root kept across scenes, as an engine project's prefab assets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every template the scenes hand to their scripts: enemies with dead bodies, hit effects,
/// bullets, the chain, fading labels and the score row. Each hangs under Root, which is inactive,
/// so scripts added to templates are not woken. Body lays out collider, rigidbody, physics, feet
/// and an Animator on a sprite child; Enemy then adds the attack state to that Animator before
/// attaching the enemy script and its anim controller. Clip, Event, Sprite, Box and Body are static
/// so Scenes builds its own objects with them too.
/// </summary>
public class Prefabs
{
	/// <summary>
	/// Layer numbers are looked up by name once, when the class is first used; Body and Scenes
	/// assign them to objects.
	/// </summary>
	public static readonly int Level = LayerMask.NameToLayer("Level");
	public static readonly int OneWay = LayerMask.NameToLayer("OneWay");
	public static readonly int EnemyBody = LayerMask.NameToLayer("EnemyBody");
	public static readonly int PlayerBody = LayerMask.NameToLayer("PlayerBody");

	public readonly GameObject Root;
	public GameObject Zombie, Ninja, Raptor, Announcer, ComboAnnouncer, ScoreRow, Chain;
	public GameObject MachineGunBullet, Missile, PistolBullet, ShotgunBlast, ShotgunContact, Boomerang, PunchHit;
	public GameObject[] SwordHits;

	public Prefabs()
	{
		Root = new GameObject("Prefabs");
		Root.SetActive(false);
		// Kept across scene loads, so templates made at Start stay usable in every later scene.
		Object.DontDestroyOnLoad(Root);

		GameObject puff = Effect("DeathPuff", 0.4f), cloud = Effect("Cloud", 0.3f);
		// Arguments are mass, top speed, life, score value, death effect and attack clip; the
		// Zombie has no attack clip, so no attack state is added for it.
		Zombie = Enemy<Zombie, ZombieAnimController>("Zombie", 1f, 1.2f, 200, 10, puff, null);
		Ninja = Enemy<Ninja, NinjaAnimController>("Ninja", 1f, 3f, 150, 20, puff, Clip(0.6f, Event(0.3f, "OnAttack"), Event(0.6f, "OnAttackFinished")));
		Ninja.GetComponent<Ninja>().CloudPrefab = cloud;
		Raptor = Enemy<Raptor, RaptorAnimController>("Raptor", 2f, 3.5f, 250, 30, puff, Clip(1.2f, Event(0.4f, "OnAttack"), Event(1.2f, "OnAttackFinished")));

		PunchHit = Effect("PunchHit", 0.2f);
		SwordHits = new[] { Effect("SwordHitDown", 0.2f), Effect("SwordHitUp", 0.2f), Effect("SwordHitForward", 0.2f), Effect("SwordHitForward2", 0.2f) };
		ShotgunBlast = Effect("ShotgunBlast", 0.2f);
		ShotgunContact = Effect("ShotgunContact", 0.2f);
		MachineGunBullet = Bullet("MachineGunBullet", AttackType.MachineGun, 40, new Vector2(18, 0), 0.6f);
		PistolBullet = Bullet("PistolBullet", AttackType.Pistol, 90, new Vector2(22, 0), 0.6f);
		PistolBullet.GetComponent<Bullet>().JuggleEnemy = true;
		Missile = Bullet("Missile", AttackType.Missile, 300, new Vector2(12, 0), 1.5f);
		// Only the missile adds screen shake and flash, an explosion effect, a hit sound and a
		// smoke trail.
		Bullet missile = Missile.GetComponent<Bullet>();
		missile.HasShake = missile.FlashScreen = true;
		missile.FlashColor = Color.white;
		missile.FlashTime = missile.ShakeDuration = 0.1f;
		missile.HitEffect = Effect("Explosion", 0.3f);
		missile.HitClips = new[] { (AudioClip)Resources.Load("Sounds/punch_contact_secondary") };
		MissileTrail trail = Missile.AddComponent<MissileTrail>();
		trail.TrailPrefab = Effect("MissileSmoke", 0.3f);
		trail.TrailCooldown = 0.05f;
		Boomerang = Bullet("Boomerang", AttackType.Boomerang, 60, new Vector2(14, 0), 1.2f);
		Bullet boomerang = Boomerang.GetComponent<Bullet>();
		// DestroyOnHit is turned off for the boomerang, which also gets a hit cooldown, a hit
		// range and random hit directions.
		boomerang.DestroyOnHit = false;
		boomerang.HitCooldown = 0.2f;
		boomerang.HitRange = 0.8f;
		boomerang.RandomHitDirection = true;
		Boomerang.AddComponent<Boomerang>();
		Chain = MakeChain();

		Announcer = Label("Announcer", 1.5f);
		ComboAnnouncer = Label("ComboAnnouncer", 1.5f);
		ScoreRow = Prefab("ScoreRow");
		ScoreEntryConfig row = ScoreRow.AddComponent<ScoreEntryConfig>();
		// Host.Status reads these labels and compares BGSprite's colour with HighlightColor to
		// star the highlighted row.
		row.NameLabel = Host.Child(ScoreRow, "Name").AddComponent<UILabel>();
		row.ScoreLabel = Host.Child(ScoreRow, "Score").AddComponent<UILabel>();
		row.BGSprite = Host.Child(ScoreRow, "BG").AddComponent<UISprite>();
		row.HighlightColor = new Color(1f, 0.8f, 0.2f);
		row.RegularColor = Color.white;
	}

	GameObject Prefab(string _name)
	{
		return Host.Child(Root, _name);
	}

	public static AnimationClip Clip(float _length, params AnimationEvent[] _events)
	{
		var clip = new AnimationClip();
		clip.length = _length;
		foreach (AnimationEvent e in _events) clip.AddEvent(e);
		return clip;
	}

	public static AnimationEvent Event(float _time, string _function, int _param = 0)
	{
		return new AnimationEvent { time = _time, functionName = _function, intParameter = _param };
	}

	public static SpriteRenderer Sprite(GameObject _obj, float _w, float _h)
	{
		var renderer = _obj.AddComponent<SpriteRenderer>();
		renderer.sprite = new Sprite(_obj.name, new Vector2(_w, _h));
		return renderer;
	}

	public static BoxCollider2D Box(GameObject _obj, float _w, float _h, float _cx = 0, float _cy = 0, bool _trigger = false)
	{
		var box = _obj.AddComponent<BoxCollider2D>();
		box.size = new Vector2(_w, _h);
		box.center = new Vector2(_cx, _cy);
		box.isTrigger = _trigger;
		return box;
	}

	/// <summary>An effect that plays its clip once and removes itself.</summary>
	GameObject Effect(string _name, float _length)
	{
		GameObject obj = Prefab(_name);
		Sprite(obj, 1f, 1f);
		obj.AddComponent<AnimEventDestroy>();
		// The destroy event sits exactly at the clip length, e.g. 0.2 s for PunchHit, so removal
		// is timed to the last moment of the clip.
		obj.AddComponent<Animator>().States.Add(new AnimatorState { Clip = Clip(_length, Event(_length, "DestroyAnim")), Default = true });
		return obj;
	}

	GameObject Bullet(string _name, AttackType _type, float _damage, Vector2 _speed, float _life)
	{
		GameObject obj = Prefab(_name);
		Sprite(obj, 0.4f, 0.15f);
		// The trigger box is 0.3 tall, twice the sprite's 0.15, and gravityScale 0 keeps the
		// rigidbody from falling.
		Box(obj, 0.4f, 0.3f, 0, 0, true);
		obj.AddComponent<Rigidbody2D>().gravityScale = 0;
		Bullet bullet = obj.AddComponent<Bullet>();
		bullet.Attack = _type;
		bullet.Damage = _damage;
		bullet.Speed = _speed;
		bullet.Lifetime = _life;
		bullet.HitClips = new AudioClip[0];
		bullet.HitEffects = new GameObject[0];
		return obj;
	}

	GameObject Label(string _name, float _time)
	{
		GameObject obj = Prefab(_name);
		obj.AddComponent<UILabel>();
		TweenAlpha fade = obj.AddComponent<TweenAlpha>();
		fade.from = 1f;
		fade.to = 0f;
		fade.duration = _time;
		// The label fades from alpha 1 to 0 over _time seconds, then the tween's onFinished calls
		// Destroy on DestroyOnTweenEnd by name.
		fade.onFinished.Add(new EventDelegate(obj.AddComponent<DestroyOnTweenEnd>(), "Destroy"));
		return obj;
	}

	/// <summary>A body: collider on the root, feet on a child, a sprite child with the Animator.</summary>
	public static GameObject Body(GameObject obj, int _layer, float _w, float _h, float _mass, float _maxSpeed, out GameObject _sprite)
	{
		obj.layer = _layer;
		Box(obj, _w, _h);
		Rigidbody2D body = obj.AddComponent<Rigidbody2D>();
		body.mass = _mass;
		body.gravityScale = 3f;
		EntityPhysics physics = obj.AddComponent<EntityPhysics>();
		physics.MaxHorizontalSpeed = _maxSpeed;
		// Feet sit at -_h/2, the bottom edge of the box centred on the root; for a 1.2 tall enemy
		// that is y -0.6.
		physics.Feet = Host.Child(obj, "Feet", new Vector3(0, -_h / 2)).AddComponent<EntityFeet>();
		_sprite = Host.Child(obj, "Sprite");
		Sprite(_sprite, _w, _h);
		// The Animator goes on the sprite child, not the root, so callers add states and anim
		// controllers there.
		_sprite.AddComponent<Animator>();
		return obj;
	}

	GameObject Enemy<TEnemy, TAnim>(string _name, float _mass, float _maxSpeed, float _life, int _score, GameObject _puff, AnimationClip _attack)
		where TEnemy : Enemy where TAnim : EnemyAnimController
	{
		GameObject sprite;
		GameObject obj = Body(Prefab(_name), EnemyBody, 0.6f, 1.2f, _mass, _maxSpeed, out sprite);
		if (_attack != null) sprite.GetComponent<Animator>().States.Add(new AnimatorState { Clip = _attack, Trigger = "attack" });
		TEnemy enemy = obj.AddComponent<TEnemy>();
		enemy.physics = obj.GetComponent<EntityPhysics>();
		enemy.animController = sprite.AddComponent<TAnim>();
		enemy.animController.physics = enemy.physics;
		enemy.MaxLife = _life;
		enemy.ScoreValue = _score;
		enemy.DeathAnim = _puff;

		GameObject dead = Prefab(_name + "Body");
		// The dead-body template, e.g. ZombieBody, is 1.2 by 0.4, wide and low where the live body
		// is 0.6 by 1.2, and keeps default gravity.
		Box(dead, 1.2f, 0.4f);
		dead.AddComponent<Rigidbody2D>();
		dead.AddComponent<DeadBodyController>();
		GameObject deadSprite = Host.Child(dead, "Sprite");
		Sprite(deadSprite, 1.2f, 0.4f);
		deadSprite.AddComponent<Animator>();
		enemy.DeadBodyPrefab = dead;
		return obj;
	}

	GameObject MakeChain()
	{
		GameObject obj = Prefab("Chain");
		Chain chain = obj.AddComponent<Chain>();
		GameObject[] links = new GameObject[8];
		for (int i = 0; i < links.Length; i++) {
			// Names encode pair and member as i / 2 + 1 and i % 2 + 1, so i 0 gives ChainLink11
			// and i 5 gives ChainLink32; the third pair, i 4 and 5, is 0.6 wide, the rest 0.5.
			links[i] = Prefab("ChainLink" + (i / 2 + 1) + (i % 2 + 1));
			Sprite(links[i], i / 2 == 2 ? 0.6f : 0.5f, 0.2f);
		}
		chain.Chain11 = links[0]; chain.Chain12 = links[1]; chain.Chain21 = links[2]; chain.Chain22 = links[3];
		chain.Chain31 = links[4]; chain.Chain32 = links[5]; chain.Chain41 = links[6]; chain.Chain42 = links[7];
		chain.Stage1Time = chain.Stage2Time = chain.Stage3Time = 0.05f;
		chain.ChainLink1Offset = chain.ChainLink2Offset = chain.ChainLink3Offset = chain.ChainLink4Offset = 0.1f;
		chain.PullChainSpeed = 20f;
		chain.ChainDamage = 120f;
		return obj;
	}
}
