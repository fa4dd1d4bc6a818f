/*
 * Shows the combo as a row of icon slots plus two overlay effects. ICON_NAMES maps attack types to
 * atlas sprite names. SetIcons fills slots in list order, and SetIcon sizes each sprite and
 * replays its tweens. EnableOverlay plays the combo or the repetition overlay, and DisableOverlay
 * hides both.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIComboBar : MonoBehaviour {

    /// <summary>
    /// Chain and ChainDash share an icon, as do EnergyBlast and EnergyBlastUp. SetIcon ignores any
    /// type missing from this map.
    /// </summary>
    private static readonly Dictionary<AttackType, string> ICON_NAMES = new Dictionary<AttackType, string> {
        {AttackType.MachineGun, "Machinegun icon"},
        {AttackType.Punch, "Punch Icon"},
        {AttackType.Sword, "Sword Icon"},
        {AttackType.Chain, "Chain Dash icon"},
        {AttackType.EnergyBlast, "Up Dragon icon"},
        {AttackType.EnergyBlastUp, "Up Dragon icon"},
        {AttackType.EnergyBlastDown, "Down Dragon icon"},
        {AttackType.Missile, "Missile icon"},
        {AttackType.Boomerang, "Boomerang icon"},
        {AttackType.Shotgun, "Shotgun icon"},
        {AttackType.RageWheel, "Ragewheel icon"},
        {AttackType.Pistol, "Dual Fire icon"},
        {AttackType.SwordDash, "Sword-Dash icon"},
        {AttackType.Stomp, "Stomp icon"},
        {AttackType.ChainPull, "Chain Pull icon"},
        {AttackType.ChainDash, "Chain Dash icon"},
    };

    public UISprite[] ComboSlots;
    public UISprite ComboOverlay;
    public UISprite RepetetiveOverlay;

    public void DisableOverlay() {
        ComboOverlay.enabled = false;
        RepetetiveOverlay.enabled = false;
    }

    public void EnableOverlay(int _type) {
        // Zero selects the combo overlay; any other value selects the repetition overlay.
        if (_type == 0) {
            ComboOverlay.enabled = true;
            // Each tween is enabled, reset and played forward, so a repeat call restarts the
            // effect from its start.
            ComboOverlay.GetComponent<TweenScale>().enabled = true;
            ComboOverlay.GetComponent<TweenScale>().Reset();
            ComboOverlay.GetComponent<TweenScale>().PlayForward();
            ComboOverlay.GetComponent<TweenAlpha>().enabled = true;
            ComboOverlay.GetComponent<TweenAlpha>().Reset();
            ComboOverlay.GetComponent<TweenAlpha>().PlayForward();
        } else {
            RepetetiveOverlay.enabled = true;
            RepetetiveOverlay.GetComponent<TweenScale>().enabled = true;
            RepetetiveOverlay.GetComponent<TweenScale>().Reset();
            RepetetiveOverlay.GetComponent<TweenScale>().PlayForward();
            RepetetiveOverlay.GetComponent<TweenAlpha>().enabled = true;
            RepetetiveOverlay.GetComponent<TweenAlpha>().Reset();
            RepetetiveOverlay.GetComponent<TweenAlpha>().PlayForward();
        }
    }

    public void DisableAll() {
        for (int i = 0; i < ComboSlots.Length; i++) {
            DisableIcon(i);
        }
    }

    public void DisableIcon(int _index) {
        // An out-of-range index is ignored.
        if (_index < 0 || _index >= ComboSlots.Length) {
            return;
        }
        ComboSlots[_index].enabled = false;
    }

    public void SetIcons(List<AttackType> _attacks) {
        // Stops at the shorter of the list and the slot array. Slots past the list's count are
        // left as they were, so icons from an earlier call stay visible unless disabled.
        for (int i = 0; i < _attacks.Count && i < ComboSlots.Length; i++) {
            SetIcon(i, _attacks[i]);
        }
    }

    public void SetIcon(int _index, AttackType _attack) {
        if (_index < 0 || _index >= ComboSlots.Length || !ICON_NAMES.ContainsKey(_attack)) {
            return;
        }
        ComboSlots[_index].enabled = true;
        ComboSlots[_index].spriteName = ICON_NAMES[_attack];
        // Sizes the slot to the sprite's own atlas dimensions, since icons differ in size.
        ComboSlots[_index].width = ComboSlots[_index].GetAtlasSprite().width;
        ComboSlots[_index].height = ComboSlots[_index].GetAtlasSprite().height;
        ComboSlots[_index].GetComponent<TweenAlpha>().Reset();
        ComboSlots[_index].GetComponent<TweenAlpha>().PlayForward();
        ComboSlots[_index].GetComponent<TweenScale>().Reset();
        ComboSlots[_index].GetComponent<TweenScale>().PlayForward();
    }
}
