// Stand-in for NGUI's controls (UIToggle, UIInput, UIButton, UITable): they answer clicks, typing and layout.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour {
	public static UIToggle current;
	public bool value;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	void OnClick () {
		value = !value;
		current = this;
		EventDelegate.Execute(onChange);
		current = null;
	}
}

public class UIInput : MonoBehaviour {
	public UILabel label;
	public bool isSelected;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	void Update () {
		if (!isSelected) {
			return;
		}
		// Typed characters go before the '|' caret, which stays at the end while selected.
		string text = label.text.EndsWith("|") ? label.text.Substring(0, label.text.Length - 1) : label.text;
		foreach (char c in Input.inputString) {
			if (!char.IsControl(c)) {
				text += c;
			}
		}
		label.text = text + "|";
		if (Input.GetKeyDown(KeyCode.Return)) {
			EventDelegate.Execute(onSubmit);
		}
	}
}

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick () {
		EventDelegate.Execute(onClick);
	}
}

public class UITable : MonoBehaviour {
	public float rowHeight = 40f;

	public void Reposition () {
		int i = 0;
		foreach (Transform child in transform) {
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(pos.x, -i * rowHeight, pos.z);
			i++;
		}
	}

	// Again each frame, so rows destroyed at the end of the last frame leave no gap.
	void Update () {
		Reposition();
	}
}
