/*
 * Forwards test triggers to every BasicDisplay in Displays. Each handler passes its own
 * TestableDisplayAction, and Blink and Explode always pass true as the state.
 */
using UnityEngine;

namespace DorlaRia {
public class DisplayTester : MonoBehaviour {

	public BasicDisplay[] Displays;

	public void OnHighlight(bool state) {
		InvokeAction(TestableDisplayAction.Hilight, state);
	}

	public void OnTouch(bool state) {
		InvokeAction(TestableDisplayAction.Touch, state);
	}

	public void OnBlink() {
		InvokeAction(TestableDisplayAction.Blink, true);
	}

	public void OnExplode() {
		InvokeAction(TestableDisplayAction.Explode, true);
	}

	public void OnMerge(bool state) {
		InvokeAction(TestableDisplayAction.Merge, state);
	}

	/// <summary>
	/// An empty array does nothing; a null Displays makes the foreach throw.
	/// </summary>
	private void InvokeAction(TestableDisplayAction act, bool state) {
		foreach (var display in Displays) {
			display.ShowTestableAction(act, state);
		}
	}

}

}
