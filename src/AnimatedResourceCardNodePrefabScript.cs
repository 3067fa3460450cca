/*
 * Runs a resource card node on the map. From the node's resource card state it picks the base
 * sprite (plain or hourglass), the sand fill sprite and the card sprite, and it shows a countdown
 * label while the card cannot be bought yet. Setup starts a repeating one-second scheduled action
 * that refreshes the timer. When the remaining time goes negative, the action is cancelled and
 * Setup runs again, which hides the label. OnDisable cancels the action and unsubscribes
 * PlayOnMapShown. A TesterSpriteSwitch component on the same GameObject is required.
 */
using System;
using DorlaRia;
using TMPro;
using UnityEngine;

namespace DorlaRia
{
    public class AnimatedResourceCardNodePrefabScript : AnimatedMapNodePrefabScript
    {
        /// <summary>
        /// These are indexes into SpriteStates: 0 is the plain base and 1 is the hourglass base.
        /// </summary>
        private const int BASIC_BASE = 0;
        private const int HOURGLASS_BASE = 1;

        /// <summary>
        /// Holds the id returned by the scheduler, which is needed to cancel the repeating timer
        /// update.
        /// </summary>
        private int _scheduledUpdateID;

        public Sprite[] SpriteStates;
        public SpriteRenderer SandSprites;
        public Sprite[] SandSpriteStates;
        public TextMeshProUGUI TimerLabel;

        protected override void SetInitialState()
        {
            base.SetInitialState();

            // A completed card whose wait is over (negative time) is shown as unlocked again, so
            // it can be bought.
            if (TargetAnimationState == AnimatedNodeStates.Completed &&
                _node.TimeUntilCanBuyCard() < 0)
            {
                TargetAnimationState = AnimatedNodeStates.Unlocked;
            }
            
            UpdateResourceCardState();
        }

        private void UpdateResourceCardState()
        {
            GetSpriteForState();
        }

        private void GetSpriteForState()
        {
            // Nodes without resource card state keep the sprites already on the prefab.
            if (_node.State == null || _node.State.ResourceCardState == null)
            {
                return;
            }

            var spriteSwitch = GetComponent<TesterSpriteSwitch>();

            if (_node.State.ResourceCardState.WasUsed)
            {
                if (_node.TimeUntilCanBuyCard() < 0)
                {
                    spriteSwitch.newSprite = SpriteStates[BASIC_BASE];
                }
                else
                {
                    spriteSwitch.newSprite = SpriteStates[HOURGLASS_BASE];
                    // Progress maps onto the sand frames. With 8 frames, progress 0.5 gives
                    // floor(4) = 4, and progress 1.0 gives 8, which is clamped to the last index,
                    // 7.
                    var spriteIndex = Mathf.Min(Mathf.FloorToInt(_node.ProgressUntilCanBuyCard() *
                                                       SandSpriteStates.Length), SandSpriteStates.Length - 1);
                    SandSprites.sprite = SandSpriteStates[spriteIndex];
                }

                GetSpriteForResource();

                // The new sprites are assigned above, so switching here applies them.
                spriteSwitch.SwitchCard();
                spriteSwitch.SwitchSprite();
            }
        }

        public override void Setup(NodeModel node)
        {
            base.Setup(node);

            GetSpriteForResource();

            var isWaitOver = node.TimeUntilCanBuyCard() < 0;

            if (!isWaitOver)
            {
                // The action repeats every second. The direct call right after fills the label at
                // once instead of waiting one tick.
                _scheduledUpdateID = ServiceLocator.Get<IScheduler>().ScheduleAction(
                    UpdateTimeCounter, 1f, true);
                UpdateTimeCounter();
                TimerLabel.gameObject.SetActive(true);
            }
            else
            {
                TimerLabel.gameObject.SetActive(false);
            }
        }

        private void GetSpriteForResource()
        {
            var spriteSwitch = GetComponent<TesterSpriteSwitch>();
            // Only the first supplied resource decides the card art, so suppliedResources needs at
            // least one entry or the index throws.
            var resourceType = _node.NodeConfig.resourceCardNode.suppliedResources[0].type;
            var spriteName = API.SoftCurrency.ResourceCardForType(resourceType);

            spriteSwitch.newCardSprite = ResourceLocator.GetSpriteForName(spriteName,
                ResourceLocator.MAP_ASSETS_PATH);
        }

        public void OnDisable()
        {
            // The Has check avoids calling Get when no scheduler is registered.
            if (ServiceLocator.Has<IScheduler>())
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);

            if (_viewReference != null)
                _viewReference.OnViewActive -= PlayOnMapShown;
        }

        private void UpdateTimeCounter()
        {
            // The time is rounded to whole seconds, so the reset branch below only runs once the
            // remaining time has rounded to -1 or lower.
            var remainingSeconds = Mathf.RoundToInt(_node.TimeUntilCanBuyCard());
            var remainingTime = TimeSpan.FromSeconds(remainingSeconds);

            if (remainingSeconds < 0)
            {
                if (ServiceLocator.Has<IScheduler>())
                    ServiceLocator.Get<IScheduler>().CancelAction(_scheduledUpdateID);
                // Setup runs again now that the wait is over, so it hides the label and schedules
                // nothing.
                Setup(_node);
                return;
            }

            if (SandSprites.enabled)
            {
                var index = Mathf.FloorToInt(_node.ProgressUntilCanBuyCard() *
                                             SandSpriteStates.Length);

                SandSprites.sprite =
                    SandSpriteStates[index >= SandSpriteStates.Length
                        ? SandSpriteStates.Length - 1
                        : index];
            }

            string format;

            // Only the largest whole unit is shown, with two digits. For example, 90061 s (1d 1h
            // 1m 1s) shows "01d", 3700 s shows "01h", and 59 s shows "59s".
            if (remainingTime.Days >= 1)
            {
                format = "{0:00}d";
                TimerLabel.text = string.Format(format, remainingTime.Days);
            }
            else if (remainingTime.Hours >= 1)
            {
                format = "{0:00}h";
                TimerLabel.text = string.Format(format, remainingTime.Hours);
            }
            else if (remainingTime.Minutes >= 1)
            {
                format = "{0:00}m";
                TimerLabel.text = string.Format(format, remainingTime.Minutes);
            }
            else
            {
                format = "{0:00}s";
                TimerLabel.text = string.Format(format, remainingTime.Seconds);
            }
        }
    }
}
