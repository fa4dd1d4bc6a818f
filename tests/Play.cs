using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives host's scenes through the stand-in's frame loop, as a player at the keyboard.</summary>
public static class Play
{
	public static readonly StringWriter Out = new StringWriter();

	static Play()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "Assets"))) dir = Path.GetDirectoryName(dir);
		Directory.SetCurrentDirectory(dir);
		Console.SetOut(Out);
		Engine.SceneLoaded += _name => Console.WriteLine("scene: " + _name);
	}

	/// <summary>A fresh run in MainMenu, with an empty score folder unless one is given.</summary>
	public static void Menu(ScoreAPI _scores = ScoreAPI.Local, string _user = null, string _dataPath = null)
	{
		Application.persistentDataPath = _dataPath ?? Path.Combine(Path.GetTempPath(), "brawler-test-" + Guid.NewGuid().ToString("N"));
		typeof(CurrentScoreAPI).GetProperty("Instance").SetValue(null, null);
		AudioManager.SoundEnabled = true;
		AudioManager.MusicEnabled = true;
		Engine.QuitRequested = false;
		Host.Start(_scores, _user);
		Frames(2);
		Out.GetStringBuilder().Clear();
	}

	/// <summary>Menu, Start clicked, the level built and the player standing on it; without waves unless asked.</summary>
	public static Player Game(bool _waves = false)
	{
		Menu();
		Click("Start");
		Frames(60);
		// Disabling the spawner would leave its first wave coroutine running.
		if (!_waves) Object.Destroy(Object.FindObjectOfType<WaveSpawner>());
		Frames(1);
		return Object.FindObjectOfType<Player>();
	}

	public static void Frames(int _count) { Host.Frames(_count); }
	public static void Seconds(float _seconds) { Host.Frames((int)Math.Round(_seconds * 60)); }
	public static void Click(string _name) { GameObject.Find(_name).SendMessage("OnClick"); }
	public static void Hold(KeyCode _key) { Input.SetKey(_key, true); }
	public static void Release(KeyCode _key) { Input.SetKey(_key, false); }

	/// <summary>Down for one frame, then up for a few.</summary>
	public static void Press(params KeyCode[] _keys)
	{
		foreach (KeyCode k in _keys) Hold(k);
		Frames(1);
		foreach (KeyCode k in _keys) Release(k);
		Frames(3);
	}

	/// <summary>What the stand-in printed since the last call.</summary>
	public static string Printed()
	{
		string text = Out.ToString();
		Out.GetStringBuilder().Clear();
		return text;
	}

	/// <summary>An enemy from host's prefab, placed beside the player, walking.</summary>
	public static T Spawn<T>(GameObject _prefab, Vector2 _offset) where T : Enemy
	{
		Player player = Object.FindObjectOfType<Player>();
		T enemy = Object.Instantiate(_prefab, (Vector2)player.transform.position + _offset, Quaternion.identity).GetComponent<T>();
		enemy.GoMove();
		return enemy;
	}

	public static T Get<T>(object _obj, string _field) { return (T)Field(_obj, _field).GetValue(_obj); }
	public static void Set(object _obj, string _field, object _value) { Field(_obj, _field).SetValue(_obj, _value); }

	/// <summary>A field of the object's class or a base class, private or public.</summary>
	static FieldInfo Field(object _obj, string _field)
	{
		for (Type t = _obj.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(_field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			if (f != null) return f;
		}
		throw new MissingFieldException(_field);
	}

	public static int Count<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }
}
