// Stand-in for NGUI's widgets (UIWidget, UISprite, UIAtlas, UILabel, UISlider): plain data the game sets and reads.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}

public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;
	public int width;
	public int height;

	/// <summary>
	/// With no atlas set this throws, where NGUI's UISprite gives null.
	/// </summary>
	public UISpriteData GetAtlasSprite () {
		return atlas.GetSprite(spriteName);
	}
}

public class UIAtlas : MonoBehaviour {
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite (string _name) {
		return spriteList.Find(s => s.name == _name);
	}
}

[System.Serializable]
public class UISpriteData {
	public string name;
	public int width;
	public int height;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISlider : MonoBehaviour {
	public float value;
}
