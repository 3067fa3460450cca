/*
 * Handles the Escape key, which Unity raises for the Android back button, once per frame. In the
 * meta game it opens a quit prompt. During play it pushes the pause state. Otherwise it pops the
 * top scene state.
 */
using UnityEngine;

namespace DorlaRia {
public class AndroidBackButtonController : MonoBehaviour {

	/// <summary>
	/// Set when the quit prompt is pushed and cleared only by ClosePopup. While it is true, a
	/// further press cannot open a second prompt and can fall through to the last branch instead.
	/// </summary>
	private bool _showPopup = false;
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(ServiceLocator.Get<ISceneLoadService>().IsInMetaGame && !_showPopup) {
				_showPopup = true;
				var config = new SmallInfoPopupConfig("Quit Game?", "Do you want to quit the game?", "ui.losing.button.tryAgainAnswerYes", () => QuitGame(), "ui.losing.button.tryAgainAnswerNo", () => ClosePopup(), null, true);
				config.ShowOnTopLayer = true;
				// ClosePopup pops the prompt itself, so the popup must not pop before it as well.
				config.PopBeforeCallback = false;
				ServiceLocator.Get<ISceneLoadService>().Push(SceneState.SmallInfoPopup, config, null);
			} else if(!ServiceLocator.Get<ISceneLoadService>().IsTopState(SceneState.Pause) && ServiceLocator.Get<ILevelPlayService>().IsPlaying) {
				ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1f, 0, false);
				ServiceLocator.Get<ISceneLoadService>().Push(SceneState.Pause, true, null);
			} else if(ServiceLocator.Get<ISceneLoadService>().IsInMetaGame || ServiceLocator.Get<ILevelPlayService>().IsPlaying) {
				// Any other press in the meta game or during play pops the top state and clears
				// _showPopup, for example closing an open quit prompt or the pause screen.
				ClosePopup();
			}
		}
	}

	private void ClosePopup() {
		_showPopup = false;
		ServiceLocator.Get<ISceneLoadService>().Pop(false, null);
	}

	private void QuitGame() {
		Application.Quit();
	}
}

}
