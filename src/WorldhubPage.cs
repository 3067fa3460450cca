/*
 * Drives one world's page in the hub. Setup fills in the name and button from the world config and
 * subscribes to the pagination's movement; AddMiniature moves the world's miniature under this
 * page and keeps its animation. As pages scroll, the animation is sampled by this page's distance
 * from the current position and the name fades accordingly. The subscription is dropped on
 * destroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class WorldHubPage : MonoBehaviour
    {
        public int WorldIndex;
        public RectTransform PageTransform;
        public TextMeshProUGUI NameText;
        public Button Button;

        private Animation _animation;
        private Pagination _pagination;

        protected void OnValidate()
        {
        }

        /// <summary>
        /// Receives the world info for this page and configures the UI
        /// </summary>
        public void Setup(WorldConfig config, Pagination pagination)
        {
            _pagination = pagination;
            WorldIndex = config.Index;
            // Locked worlds show a shared placeholder text instead of their own name key and can't
            // be clicked.
            NameText.text = config.IsUnlocked ? config.NameLocalKey : JPLocalization.uiWorldhubMoreSoon;
            Button.interactable = config.IsUnlocked;
            _pagination.OnPageMoving += HandleOnPageMoving;
        }

        private void HandleOnPageMoving(float currentPageIndexFloat)
        {
            if (_animation)
            {
                // Pagination reports pages from 0 while WorldIndex is compared from 1: at position
                // 1.5, the world with index 2 gets t = 0.5.
                float currentPageIndex = currentPageIndexFloat + 1;
                float t = Mathf.Abs(currentPageIndex - WorldIndex);

                SampleAnimationAtTime(t);
            }
        }

        private void SampleAnimationAtTime(float t)
        {
            // Beyond one page away sampling is skipped, leaving the pose and alpha from the last
            // in-range frame.
            if (t <= 1f)
            {
                AnimationState animState = _animation[_animation.clip.name];
                animState.enabled = true;
                animState.weight = 1f;
                animState.normalizedTime = t;
                _animation.Sample();
                // The state is enabled only long enough to Sample the pose, so the animation never
                // plays on its own.
                animState.enabled = false;
                NameText.alpha = 1f - t;
            }
        }

        public void AddMiniature(MiniWorldView miniWorldView)
        {
            RectTransform transformToMove = miniWorldView.AnimationContainer;
            transformToMove.SetParent(this.transform, false);
            // As first sibling it is drawn behind the page's other UI.
            transformToMove.SetAsFirstSibling();

            _animation = miniWorldView.Animation;
            if (_animation)
            {
                SampleAnimationAtTime(0f);
            }
        }

        private void OnDestroy()
        {
            _pagination.OnPageMoving -= HandleOnPageMoving;
        }
    }
}
