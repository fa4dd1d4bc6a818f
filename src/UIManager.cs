/*
 * Drives the game HUD from values other components push in: sliders, the clock, direction arrows,
 * the pause screen and the combo bar. SetTime also spawns countdown and "Time's Up!" announcers,
 * each at most once because the flags are never cleared.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour {
	// PUBLIC FIELDS
	public Transform AnnouncerAnchor;
	public GameObject AnnouncerLabelPrefab;
	public Transform ComboAnnouncerAnchor;
	public GameObject ComboAnnouncerLabelPrefab;
	public UISlider ComboProgress;
	public UISlider SpecialProgress;
	public UILabel CriticalLabel;
	public UISlider TimeBar;
	public UILabel TimeLabel;
	public UISprite TimeHighlight;
	public UISprite ArrowRight;
	public UISprite ArrowLeft;
	public GameObject PauseScreen;
	public UIComboBar ComboBar;	

	// PRIVATE FIELDS
	private bool hasSpawnedTimeUp;
	/// <summary>
	/// Index n records whether the number n+1 has been announced.
	/// </summary>
	private bool[] hasSpawnedTime = new bool[5];

	// PUBLIC METHODS
	public void SetComboProgress (float _val) {
		ComboProgress.value = _val;	
	}

	public void SetSpecialProgress (float _val) {
		SpecialProgress.value = _val;
	}

	/// <summary>
	/// Within 10 units of zero both arrows hide; beyond that the sign picks the side, so -20 shows
	/// only the left arrow.
	/// </summary>
	public void SetWaveXDist (float _val) {
		if (Mathf.Abs (_val) < 10f) {
			ArrowLeft.enabled = false;
			ArrowRight.enabled = false;
		} else {
			if (_val < 0f) {
				ArrowLeft.enabled = true;
				ArrowRight.enabled = false;
			} else {
				ArrowLeft.enabled = false;
				ArrowRight.enabled = true;
			}
		}
	}

	public void OnDamaged () {
		StartCoroutine(BlinkTime(0.6f));
	}

	public void SetPaused (bool _isPaused) {
		PauseScreen.SetActive(_isPaused);
	}
	
	// PRIVATE METHODS
	private IEnumerator BlinkTime (float _seconds) {
		TimeHighlight.gameObject.SetActive(true);
		yield return new WaitForSeconds(_seconds);
		TimeHighlight.gameObject.SetActive(false);
	}

	public void SetTime (float _seconds, float _total) {
		TimeBar.value = _seconds / _total;
		// Seconds round up, so 74.2 s shows "1:15".
		int vTime = Mathf.CeilToInt(_seconds);
		TimeLabel.text = string.Format("{0:D1}:{1:D2}", vTime / 60, vTime % 60);
		
		// Only vTime 2 to 6 qualify, announcing one less: at 5.3 s vTime is 6, so "5" spawns once
		// through flag index 4.
		if (vTime > 1 && vTime - 1 <= hasSpawnedTime.Length) {
			if (!hasSpawnedTime[vTime - 2]) {
				SpawnAnnouncer((vTime - 1).ToString());
				hasSpawnedTime[vTime - 2] = true;
			}
		}

		TimeHighlight.gameObject.SetActive(_seconds < 15f);
		// vTime is 1 for any remaining time above 0 up to 1 s.
		if (!hasSpawnedTimeUp && vTime == 1) {
			hasSpawnedTimeUp = true;
			SpawnAnnouncer("Time's Up!");
		}
	}

	public void SpawnAnnouncer (string _text, AnnouncerTyp _type = AnnouncerTyp.Time) {
		GameObject vObj = null;
		Transform vAnchor = null;
		switch (_type) {
		case AnnouncerTyp.Time:
			vObj = Instantiate(AnnouncerLabelPrefab);
			vAnchor = AnnouncerAnchor;
			break;
		case AnnouncerTyp.Combo:
			vObj = Instantiate(ComboAnnouncerLabelPrefab);
			vAnchor = ComboAnnouncerAnchor;
			break;
		}

		vObj.transform.parent = vAnchor;
		vObj.transform.localPosition = Vector2.zero;
		UILabel vLabel = vObj.GetComponent<UILabel>();
		vLabel.text = _text;
	}

	public void ResetComboIcons () {
		ComboBar.DisableAll();
		ComboBar.DisableOverlay();
	}

	public void SetComboOverlay (int _type) {
		ComboBar.EnableOverlay(_type);
	}

	public void SetComboIcon (int _index, AttackType _attack) {
		ComboBar.SetIcon(_index, _attack);
	}
	
	// UNITY METHODS
	void Start () {
		ArrowLeft.enabled = false;
		ArrowRight.enabled = false;
		ComboBar.DisableAll();
	}
	
	void Update () {
	
	}
}
