/*
 * Adds touch sounds to a non-destroyable display that stands for a key or a lock.
 * GetObservableModifier picks the piece's Key modifier, or else its Lock modifier, and records
 * which one it found. The base Observe also calls it to wire up merge handling, and Observe here
 * then subscribes to that modifier's touch event.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public class KeyDisplay : NonDestroyableDisplay
    {
        private ModifierType _modifierType;

        public KeyDisplay()
            : base()
        {
        }

        public override void Observe(PuzzlePiece puzzlePiece)
        {
            base.Observe(puzzlePiece);

            // Listening for touches?
            IModifier observableModifier = GetObservableModifier(puzzlePiece);
            if(observableModifier != null)
            {
                observableModifier.OnTouch += HandleTouch;
            }
        }

        protected void HandleTouch(bool touched)
        {
            // Releases are ignored; only a touch-down plays a sound.
            if(touched == false)
            {
                return;
            }

            // Key
            if(_modifierType == ModifierType.Key)
            {
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_MODIFIER_KEY);
                return;
            }

            // Lock
            if(ServiceLocator.Get<ILevelPlayService>().LevelPlayModel.IsKeyTouched)
            {
                // A lock makes a sound only once the level model reports a touched key; otherwise
                // it stays silent.
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_MODIFIER_LOCK);
            }
        }

        protected override IModifier GetObservableModifier(PuzzlePiece puzzlePiece)
        {
            IModifier m = null;
            var keyModifier = puzzlePiece.GetModifier(ModifierType.Key);
            if(keyModifier.HasValue)
            {
                m = keyModifier.Value;
            }
            else
            {
                var lockModifier = puzzlePiece.GetModifier(ModifierType.Lock);
                if(lockModifier.HasValue)
                {
                    m = lockModifier.Value;
                }
            }

            if(m != null)
            {
                // Remembered so HandleTouch can tell a key from a lock. When neither modifier
                // exists, the previous value is kept.
                _modifierType = m.Type;
            }

            return m;
        }
    }
}
