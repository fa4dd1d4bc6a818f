// The start's scenes: MainMenu, Game, GameOver and the level segments, built as the editor's scene files would hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the registered scenes: each method creates roots through Host.Root and Host.Child, sets
/// their components' fields, and ends with Host.Activate so the scene's scripts wake together. All
/// of them read templates from Host.Prefabs, which must exist before any scene loads. In Game the
/// GameState object carries GameStateManager, WorldGenerator, WaveSpawner and ComboManager, three
/// of which share the one UIManager. The player and its camera stay inactive and go to
/// WorldGenerator, while Segment turns one WorldData into a floor of tiles.
/// </summary>
public static class Scenes
{
	static readonly string[] ICONS = { "Machinegun icon", "Punch Icon", "Sword Icon", "Chain Dash icon", "Up Dragon icon", "Down Dragon icon", "Missile icon",
		"Boomerang icon", "Shotgun icon", "Ragewheel icon", "Dual Fire icon", "Sword-Dash icon", "Stomp icon", "Chain Pull icon" };

	public static void MainMenu()
	{
		Prefabs p = Host.Prefabs;
		CameraController cam = Camera(Host.Root("CameraTarget").transform);
		GameObject ground = Host.Root("Ground", new Vector3(0, -2.5f));
		ground.layer = Prefabs.Level;
		Prefabs.Box(ground, 30f, 0.64f);
		// Ninjas spawn at x 8, right of centre, while the kill-zone trigger at x -6 gets the
		// camera controller; the ground spans 30 units at y -2.5.
		MenuNinjaSpawn spawn = Host.Root("NinjaSpawn", new Vector3(8, 0)).AddComponent<MenuNinjaSpawn>();
		spawn.SpawnPrefabs = new[] { p.Ninja };
		GameObject zone = Host.Root("KillZone", new Vector3(-6, -1));
		Prefabs.Box(zone, 1f, 4f, 0, 0, true);
		zone.AddComponent<MenuKillZone>().camController = cam;

		UIMainMenu menu = Host.Root("Menu").AddComponent<UIMainMenu>();
		menu.SoundToggle = Host.Child(menu.gameObject, "Sound").AddComponent<UIToggle>();
		menu.SoundToggle.onChange.Add(new EventDelegate(menu, "ToggleSound"));
		menu.MusicToggle = Host.Child(menu.gameObject, "Music").AddComponent<UIToggle>();
		menu.MusicToggle.onChange.Add(new EventDelegate(menu, "ToggleMusic"));
		Host.Root("Start").AddComponent<MenuEnterLevel>().LevelToLoad = "Game";
		Host.Root("Quit").AddComponent<LeaveGame>();
		// The score service is built only in MainMenu and carries Host.Scores, the backend picked
		// on the command line.
		ScoreService();
		Host.Activate();
	}

	static void ScoreService()
	{
		GameObject service = Host.Root("ScoreService");
		service.AddComponent<CurrentScoreAPI>().CurrentAPI = Host.Scores;
		service.AddComponent<MakePersistent>();
	}

	static CameraController Camera(Transform _target, bool _active = true)
	{
		// The camera sits at z -10, in front of sprites at 0 and the background at 10; with
		// _active false it stays out of Host.Activate.
		GameObject obj = Host.Root("Main Camera", new Vector3(0, 0, -10), _active);
		obj.tag = "MainCamera";
		obj.AddComponent<Camera>().orthographicSize = 6f;
		CameraController cam = obj.AddComponent<CameraController>();
		cam.Target = _target;
		GameObject flash = Host.Child(obj, "FlashCam");
		cam.FlashCam = flash.AddComponent<Camera>();
		flash.SetActive(false);
		return cam;
	}

	public static void Game()
	{
		Prefabs p = Host.Prefabs;
		GameObject stateObj = Host.Root("GameState");
		// Tagged WORLD_TAG, the same tag Segment gives its World roots; a round lasts 60 seconds.
		stateObj.tag = Constants.WORLD_TAG;
		GameStateManager state = stateObj.AddComponent<GameStateManager>();
		state.RoundTime = 60f;

		GameObject sprite;
		// The player is 0.6 by 1.6 with mass 22 and top speed 4; its root is made inactive, so it
		// and its camera are handed to WorldGenerator below rather than woken here.
		GameObject playerObj = Prefabs.Body(Host.Root("Player", default(Vector3), false), Prefabs.PlayerBody, 0.6f, 1.6f, 22f, 4f, out sprite);
		playerObj.tag = "Player";
		PlayerAnimController anim = sprite.AddComponent<PlayerAnimController>();
		anim.player = playerObj.GetComponent<EntityPhysics>();
		anim.playerFeet = anim.player.Feet;
		anim.anim = sprite.GetComponent<Animator>();
		PlayerClips(anim.anim.States);
		CameraController cam = Camera(playerObj.transform, false);

		Player player = playerObj.AddComponent<Player>();
		player.MovementAcceleration = 600f;
		player.GameStateManager = state;
		player.animController = anim;
		player.camController = cam;
		player.MachineGunBulletPrefab = p.MachineGunBullet;
		player.MissileBullet = p.Missile;
		player.PistolBulletPrefab = p.PistolBullet;
		player.ShotgunBlastPrefab = p.ShotgunBlast;
		player.ShotgunContactPrefab = p.ShotgunContact;
		player.BoomerangPrefab = p.Boomerang;
		player.ChainPrefab = p.Chain;
		player.PunchHitPrefab = p.PunchHit;
		player.SwordHits = p.SwordHits;

		WorldGenerator generator = stateObj.AddComponent<WorldGenerator>();
		generator.PlayerPrefab = playerObj;
		generator.CameraPrefab = cam.gameObject;
		UIManager ui = Hud();
		state.UIManager = ui;

		WaveSpawner spawner = stateObj.AddComponent<WaveSpawner>();
		spawner.UIManager = ui;
		spawner.EnemyPrefabs = new[] { p.Zombie, p.Ninja, p.Raptor };
		spawner.WaveTexts = new[] { "Wave!", "Here they come!", "Fight!" };
		spawner.Player = playerObj.transform;
		GameObject locations = Host.Root("SpawnLocations");
		// Four spawn locations at height 8, each with three points at local x -4, 0 and 4, so the
		// one at 40 has points at x 36, 40 and 44.
		spawner.SpawnLocations = new[] { 8f, 40f, 72f, 104f }.Select(x => {
			GameObject loc = Host.Child(locations, "Location", new Vector3(x, 8f));
			for (int i = 0; i < 3; i++) Host.Child(loc, "Point", new Vector3(i * 4f - 4f, 0));
			return loc.transform;
		}).ToArray();

		ComboManager combos = stateObj.AddComponent<ComboManager>();
		combos.Player = player;
		combos.GameState = state;
		combos.UIManager = ui;

		// The platform's collider is a 3 by 0.2 strip on a child on the OneWay layer, at (17,
		// 2.2); its controller also gets the player's physics.
		GameObject platform = Host.Root("OneWayPlatform", new Vector3(17f, 2.2f));
		OneWayController oneWay = platform.AddComponent<OneWayController>();
		oneWay.PlayerPhysics = anim.player;
		oneWay.ColliderHolder = Host.Child(platform, "Colliders");
		oneWay.ColliderHolder.layer = Prefabs.OneWay;
		Prefabs.Box(oneWay.ColliderHolder, 3f, 0.2f);

		GameObject background = Host.Root("Background", new Vector3(0, 0, 10));
		Prefabs.Sprite(background, 40f, 20f);
		Parallax parallax = background.AddComponent<Parallax>();
		parallax.Depth = 0.5f;
		parallax.CameraFollow = cam.GetComponent<Camera>();
		// Walls 1 wide centred at x -0.5 and 128.5 have inner faces at 0 and 128, fencing the play
		// area to x 0 to 128.
		foreach (float x in new[] { -0.5f, 128.5f }) {
			GameObject wall = Host.Root("Bound", new Vector3(x, 0));
			wall.layer = Prefabs.Level;
			Prefabs.Box(wall, 1f, 100f);
		}
		Host.Activate();
	}

	static void PlayerClips(List<AnimatorState> _states)
	{
		// Combo steps pass their zero-based index to the event: punchCombo3 fires OnPunch with 2
		// at 0.15 s of a 0.3 s clip, and swordCombo3 fires OnSwordSlash with 2 at 0.12 s.
		for (int i = 1; i <= 5; i++) _states.Add(Trigger("punchCombo" + i, 0.3f, Prefabs.Event(0.15f, "OnPunch", i - 1)));
		for (int i = 1; i <= 4; i++) _states.Add(Trigger("swordCombo" + i, 0.3f, Prefabs.Event(0.12f, "OnSwordSlash", i - 1)));
		for (int i = 1; i <= 2; i++) _states.Add(Trigger("shotCombo" + i, 0.25f, Prefabs.Event(0.05f, "OnPistolFire"), Prefabs.Event(0.25f, "OnPistolFireEnd")));
		_states.Add(Trigger("missileFire", 0.3f, Prefabs.Event(0.1f, "OnMissileFire")));
		_states.Add(Trigger("shotgunTrigger", 0.3f, Prefabs.Event(0.15f, "OnShotgunFire")));
		_states.Add(Trigger("boomerangTrigger", 0.3f, Prefabs.Event(0.15f, "OnBoomerangThrow")));
		_states.Add(Trigger("chainThrowTrigger", 0.2f, Prefabs.Event(0.1f, "OnChainThrow")));
		_states.Add(Trigger("stomp", 0.3f, Prefabs.Event(0.3f, "OnStompEnd")));
		// Two states share energyChargeTrigger; each records a Sign of 1 or -1 for the
		// energyChargeDir float and passes that same value to OnEnergyBlast.
		foreach (int dir in new[] { 1, -1 }) {
			AnimatorState charge = Trigger("energyChargeTrigger", 0.35f, Prefabs.Event(0.05f, "OnEnergyBlast", dir), Prefabs.Event(0.35f, "OnEnergyBlastEnd"));
			charge.SignFloat = "energyChargeDir";
			charge.Sign = dir;
			_states.Add(charge);
		}
		AnimatorState wheel = Trigger("rageWheelTrigger", 0.25f, Prefabs.Event(0.1f, "OnRageWheelTurn"));
		wheel.RepeatWhile = "rageWheel";
		_states.Add(wheel);
		// If its 0.1 s clip repeats back to back, the machine gun fires every 0.1 s, ten shots a
		// second; the rage wheel turns every 0.25 s the same way.
		AnimatorState gun = Trigger("machineGunTrigger", 0.1f, Prefabs.Event(0.05f, "OnMachineGunFire"));
		gun.RepeatWhile = "weapon";
		_states.Add(gun);
	}

	static AnimatorState Trigger(string _trigger, float _length, params AnimationEvent[] _events)
	{
		return new AnimatorState { Trigger = _trigger, Clip = Prefabs.Clip(_length, _events) };
	}

	static UIManager Hud()
	{
		GameObject root = Host.Root("UI");
		UIManager ui = root.AddComponent<UIManager>();
		ui.AnnouncerAnchor = Host.Child(root, "AnnouncerAnchor").transform;
		ui.AnnouncerLabelPrefab = Host.Prefabs.Announcer;
		ui.ComboAnnouncerAnchor = Host.Child(root, "ComboAnnouncerAnchor").transform;
		ui.ComboAnnouncerLabelPrefab = Host.Prefabs.ComboAnnouncer;
		ui.ComboProgress = Host.Child(root, "ComboProgress").AddComponent<UISlider>();
		ui.SpecialProgress = Host.Child(root, "SpecialProgress").AddComponent<UISlider>();
		ui.CriticalLabel = Host.Child(root, "CriticalLabel").AddComponent<UILabel>();
		ui.TimeBar = Host.Child(root, "TimeBar").AddComponent<UISlider>();
		ui.TimeLabel = Host.Child(root, "TimeLabel").AddComponent<UILabel>();
		ui.TimeHighlight = Host.Child(root, "TimeHighlight").AddComponent<UISprite>();
		ui.TimeHighlight.gameObject.SetActive(false);
		ui.ArrowLeft = Host.Child(root, "ArrowLeft").AddComponent<UISprite>();
		ui.ArrowRight = Host.Child(root, "ArrowRight").AddComponent<UISprite>();
		ui.PauseScreen = Host.Child(root, "PauseScreen");
		ui.PauseScreen.SetActive(false);

		GameObject bar = Host.Child(root, "ComboBar");
		ui.ComboBar = bar.AddComponent<UIComboBar>();
		UIAtlas atlas = bar.AddComponent<UIAtlas>();
		foreach (string icon in ICONS) atlas.spriteList.Add(new UISpriteData { name = icon, width = 48, height = 48 });
		// Four combo slots, Slot0 to Slot3, plus two overlays that start disabled, so Status
		// reports overlay none until one is shown.
		ui.ComboBar.ComboSlots = Enumerable.Range(0, 4).Select(i => TweenedSprite(bar, "Slot" + i, atlas)).ToArray();
		ui.ComboBar.ComboOverlay = TweenedSprite(bar, "ComboOverlay", atlas);
		ui.ComboBar.RepetetiveOverlay = TweenedSprite(bar, "RepetetiveOverlay", atlas);
		ui.ComboBar.ComboOverlay.enabled = ui.ComboBar.RepetetiveOverlay.enabled = false;
		return ui;
	}

	static UISprite TweenedSprite(GameObject _parent, string _name, UIAtlas _atlas)
	{
		GameObject obj = Host.Child(_parent, _name);
		UISprite sprite = obj.AddComponent<UISprite>();
		sprite.atlas = _atlas;
		// Both tweens start disabled and, once enabled, run 0.3 s: alpha 0 to 1 and scale 2 to 1,
		// so the sprite fades in while shrinking to its size.
		TweenAlpha alpha = obj.AddComponent<TweenAlpha>();
		alpha.from = 0f;
		alpha.to = 1f;
		alpha.duration = 0.3f;
		alpha.enabled = false;
		TweenScale scale = obj.AddComponent<TweenScale>();
		scale.from = Vector3.one * 2f;
		scale.to = Vector3.one;
		scale.duration = 0.3f;
		scale.enabled = false;
		return sprite;
	}

	public static void GameOver()
	{
		GameObject root = Host.Root("ScoreScreen");
		UIScoreScreenManager screen = root.AddComponent<UIScoreScreenManager>();
		screen.CurrentScore = Host.Child(root, "CurrentScore").AddComponent<UILabel>();
		GameObject table = Host.Child(root, "Table");
		table.AddComponent<UITable>();
		screen.ScoreTable = table.AddComponent<ScoreTable>();
		screen.ScoreTable.ScoreRowPrefab = Host.Prefabs.ScoreRow;
		// The score table slides from (0, -200) to its place over 0.5 s once its tween is enabled.
		screen.ScoreTween = table.AddComponent<TweenPosition>();
		screen.ScoreTween.from = new Vector3(0, -200);
		screen.ScoreTween.to = Vector3.zero;
		screen.ScoreTween.duration = 0.5f;
		screen.ScoreTween.enabled = false;
		GameObject input = Host.Child(root, "NameInput");
		screen.NameInput = input.AddComponent<UIInput>();
		// One UILabel serves as both the input's label and NameLabel, which Status prints as name;
		// submitting the input and clicking Add both call OnNameEnteredStrip.
		screen.NameLabel = screen.NameInput.label = Host.Child(input, "Label").AddComponent<UILabel>();
		screen.NameInput.onSubmit.Add(new EventDelegate(screen, "OnNameEnteredStrip"));
		screen.AddButton = Host.Child(root, "Add").AddComponent<UIButton>();
		screen.AddButton.onClick.Add(new EventDelegate(screen, "OnNameEnteredStrip"));
		Host.Root("Menu").AddComponent<MenuEnterLevel>().LevelToLoad = "MainMenu";
		Host.Root("Quit").AddComponent<LeaveGame>();
		Host.Activate();
	}

	/// <summary>One level segment from its .info data: a World root with a floor of tiles from Left to Right.</summary>
	public static void Segment(WorldData _data)
	{
		GameObject root = Host.Root("World");
		root.tag = Constants.WORLD_TAG;
		World world = root.AddComponent<World>();
		world.yLeft = _data.Left.y;
		world.yRight = _data.Right.y;
		// With, say, a tile size of 1, yLeft 2 and yRight 0, bottom is -1: one tile below the
		// lower edge.
		float bottom = Mathf.Min(world.yLeft, world.yRight) - Constants.TILE_SIZE;
		for (int i = 0; i < _data.Width; i++) {
			// The left half of the columns, by integer division, uses yLeft: Width 5 gives columns
			// 0 and 1 at yLeft and 2 to 4 at yRight.
			float top = i < _data.Width / 2 ? world.yLeft : world.yRight;
			// Tiles stack down from top while above bottom; in that example left columns get tiles
			// at 2, 1 and 0, right ones only at 0, and the 0.001 stops float drift adding one
			// more.
			for (float y = top; y > bottom + 0.001f; y -= Constants.TILE_SIZE) {
				GameObject tile = Host.Child(root, "Tile", new Vector3(_data.Left.x + i * Constants.TILE_SIZE, y));
				tile.layer = Prefabs.Level;
				tile.AddComponent<Tile>();
				// The box is offset half a tile right and down, so each tile's position is the
				// top-left corner of its collider.
				Prefabs.Box(tile, Constants.TILE_SIZE, Constants.TILE_SIZE, Constants.TILE_SIZE / 2, -Constants.TILE_SIZE / 2);
			}
		}
		Host.Activate();
	}
}
