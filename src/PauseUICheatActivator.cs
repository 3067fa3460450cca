/*
 * Turns on cheat mode when a fixed sequence of direction taps is entered on the pause screen. The
 * object keeps itself active only when cheats are off and the environment type is not
 * "Production". Enabling it loads a fresh copy of the sequence, and each matching Tap removes the
 * next expected entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class PauseUICheatActivator : MonoBehaviour
    {
        private Queue<string> _buttonsToTap;

        private readonly Queue<string> _cheatCode = new Queue<string> ( new List<string> {
            "up", "down", "up", "down", "left", "right", "left", "right", "left"
        });
        
        void Awake ()
        {
            gameObject.SetActive(!JPEnvironment.Config.CanCheat && JPEnvironment.Type != "Production");
        }
        
        void OnEnable()
        {
            Reset ();
        }

        void Reset()
        {
            _buttonsToTap = new Queue<string>(_cheatCode);
        }

        void OnDisable ()
        {
            _buttonsToTap = null;
        }

        public void Tap(string buttonDirection)
        {
            if (buttonDirection == _buttonsToTap.Peek())
            {
                _buttonsToTap.Dequeue();
                TryActivateCheatMode ();
            }
            else
            {
                // A wrong tap restarts from the first entry and is not counted as the start of a
                // new attempt.
                Reset ();
            }
        }

        void TryActivateCheatMode ()
        {
            if (_buttonsToTap.Count < 1)
            {
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_OBJ_COMPLETE);
                JPEnvironment.Config.CanCheat = true;
                gameObject.SetActive (false);

                var mapService = ServiceLocator.Get<IMapService> ();
                if (mapService != null)
                    mapService.RefreshView ();
            }
        }
    }
}
