/*
 * Checks single rules apart from play: when an attack may interrupt another, and the double-tap
 * window that triggers a sword dash. Also covered are the end and midpoint values of the tweening
 * curves, XML saving and loading with and without compression, combo sequence matching and
 * GetRandom reaching every index.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using A = AttackType;

public class RuleTests
{
	[Fact]
	public void AttackInterruptRules()
	{
		Player p = Play.Game();
		// A full special meter lets every attack activate regardless of its cost.
		Play.Set(p.GameStateManager, "specialValue", 1f);
		// The player's private attack table is read so Interrupt can be called on each attack
		// directly.
		var at = Play.Get<Dictionary<A, Attack>>(p, "attacks");
		// Inactive: never blocks, even a non-interruptible attack.
		Assert.True(at[A.RageWheel].Interrupt(A.Punch));

		p.ActivateAttack(A.Punch);
		Assert.True(p.AttackActive(A.Punch));
		// Same type without CanInterruptSelf: refused, the punch goes on.
		Assert.False(at[A.Punch].Interrupt(A.Punch));
		Assert.True(p.AttackActive(A.Punch));

		// Interruptible: another type gets in and OnInterrupt ends the punch.
		p.ActivateAttack(A.Pistol);
		Assert.True(p.AttackActive(A.Pistol));
		Assert.False(p.AttackActive(A.Punch));
		Assert.True(p.CanMove);
		// Same type with CanInterruptSelf: allowed through OnInterruptSelf, not OnInterrupt.
		Assert.True(at[A.Pistol].Interrupt(A.Pistol));
		Assert.True(p.AttackActive(A.Pistol));

		// Non-interruptible and active: blocks the others.
		p.ActivateAttack(A.RageWheel);
		Assert.True(p.AttackActive(A.RageWheel));
		Assert.False(p.AttackActive(A.Pistol));
		p.ActivateAttack(A.Punch);
		Assert.False(p.AttackActive(A.Punch));
		Assert.False(at[A.RageWheel].Interrupt(A.Stomp));
	}

	[Fact]
	public void DoubleTapWindowDashes()
	{
		Player p = Play.Game();
		Play.Hold(KeyCode.D);
		Play.Seconds(1);
		System.Func<KeyCode, bool> tap = k => { Play.Press(k); return p.AttackActive(A.SwordDash); };

		Assert.False(tap(KeyCode.RightArrow));
		// Waiting 0.32 seconds puts the next Right tap outside the window, so it only opens a new
		// one.
		Play.Seconds(0.32f);
		Assert.False(tap(KeyCode.RightArrow));
		// The other arrow in between restarts the window for that arrow.
		Assert.False(tap(KeyCode.LeftArrow));
		Assert.False(tap(KeyCode.RightArrow));
		Assert.True(tap(KeyCode.RightArrow));
	}

	[Fact]
	public void TweenCurvesAtTheirEnds()
	{
		// From the values, the arguments are time, end, start and duration: Linear runs from 2 at
		// time 0 to 10 at time 4, through 6 halfway.
		Assert.Equal(2f, TweeningUtils.Linear(0, 10, 2, 4), 4);
		Assert.Equal(6f, TweeningUtils.Linear(2, 10, 2, 4), 4);
		Assert.Equal(10f, TweeningUtils.Linear(4, 10, 2, 4), 4);

		// EaseQubic clamps time to 0 and the duration; at the midpoint it reaches 2 + 8 × 0.5³ =
		// 3.
		Assert.Equal(2f, TweeningUtils.EaseQubic(-1, 10, 2, 4));
		Assert.Equal(2f, TweeningUtils.EaseQubic(0, 10, 2, 4), 4);
		Assert.Equal(3f, TweeningUtils.EaseQubic(2, 10, 2, 4), 4);
		Assert.Equal(10f, TweeningUtils.EaseQubic(9, 10, 2, 4));

		// For these three curves, a time just short of 4 need only round to 10, while times 0 and
		// 4 must hit the ends exactly.
		foreach (var f in new System.Func<float, float, float, float, float>[] {
			TweeningUtils.EaseSlow, TweeningUtils.EaseFast, TweeningUtils.BounceIn }) {
			Assert.Equal(2f, f(0, 10, 2, 4), 4);
			Assert.Equal(10f, f(3.999f, 10, 2, 4), 0);
			Assert.Equal(10f, f(4, 10, 2, 4), 4);
		}

		// Bump rises from the start to the end at half the duration and is back at the start when
		// the duration ends.
		Assert.Equal(2f, TweeningUtils.Bump(0, 10, 2, 4, 1), 4);
		Assert.Equal(10f, TweeningUtils.Bump(2, 10, 2, 4, 1), 4);
		Assert.Equal(2f, TweeningUtils.Bump(4, 10, 2, 4, 1), 4);

		// Oscillate starts at the midpoint 6, peaks at 10 at time 1, bottoms at 2 at time 3 and
		// returns to 6 after one full duration.
		Assert.Equal(6f, TweeningUtils.Oscillate(0, 10, 2, 4), 4);
		Assert.Equal(10f, TweeningUtils.Oscillate(1, 10, 2, 4), 4);
		Assert.Equal(2f, TweeningUtils.Oscillate(3, 10, 2, 4), 4);
		Assert.Equal(6f, TweeningUtils.Oscillate(4, 10, 2, 4), 4);
	}

	[Fact]
	public void XmlRoundTripPlainAndCompressed()
	{
		// A new temp folder per run keeps files from other runs out.
		string dir = Path.Combine(Path.GetTempPath(), "t6-xml-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		var rows = new List<ScoreInfo> { new ScoreInfo("Ann", 45), new ScoreInfo("Bob", 7) };
		foreach (bool zip in new[] { false, true }) {
			string file = Path.Combine(dir, "s" + zip);
			XMLHandler.Serialize(file, rows.Concat(rows).ToList(), zip);
			// A shorter list over the longer one leaves nothing stale behind.
			XMLHandler.Serialize(file, rows, zip);
			var back = XMLHandler.Deserialize<List<ScoreInfo>>(file, zip);
			Assert.Equal(new[] { "Ann:45", "Bob:7" }, back.Select(r => r.Name + ":" + r.Score));
			// A missing file deserializes to null for the list type; the int case below gets 0,
			// the default for int.
			Assert.Null(XMLHandler.Deserialize<List<ScoreInfo>>(file + "-missing", zip));
		}
		Assert.Equal(0, XMLHandler.Deserialize<int>(Path.Combine(dir, "none")));
		Directory.Delete(dir, true);
	}

	static bool Eval(A[] _seq, params A[] _entered)
	{
		// Builds a combo with the given sequence, enters each attack in order and returns the
		// result of Eval.
		var c = new Combo { AttackSequence = _seq.ToList() };
		foreach (A a in _entered) c.Enter(a);
		return c.Eval();
	}

	[Fact]
	public void ComboEvalMatching()
	{
		A[] ps = { A.Punch, A.Sword };
		// Sequence entries must come in order but may have other attacks between them; Sword then
		// Punch fails, and an empty sequence matches with nothing entered.
		Assert.True(Eval(ps, A.Punch, A.Sword));
		Assert.True(Eval(ps, A.Pistol, A.Punch, A.Missile, A.Sword));
		Assert.False(Eval(ps, A.Punch));
		Assert.False(Eval(ps, A.Sword, A.Punch));
		Assert.True(Eval(new A[0]));
		A[] any = { A.Punch, A.Any };
		// Any accepts a different type after Punch but not a second Punch; on its own it matches a
		// single Stomp.
		Assert.True(Eval(any, A.Punch, A.Sword));
		Assert.False(Eval(any, A.Punch, A.Punch));
		Assert.True(Eval(new[] { A.Any }, A.Stomp));
	}

	[Fact]
	public void GetRandomCoversEveryIndex()
	{
		var list = new List<int> { 0, 1, 2, 3 };
		var seen = new HashSet<int>();
		// Two hundred draws from four items are expected to reach all four indices.
		for (int i = 0; i < 200; i++) seen.Add(list.GetRandom());
		Assert.Equal(4, seen.Count);
	}
}
