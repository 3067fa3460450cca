using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class SpotlightConfig
    {
        public readonly RectTransform Rect;
        public readonly bool ShouldTween;
        public readonly float Scale;

        public SpotlightConfig(RectTransform rect, bool shouldTween, float scale = 1f)
        {
            Rect = rect;
            ShouldTween = shouldTween;
            Scale = Mathf.Approximately(scale, 0f) ? 1f : scale;
        }
    }

    public class UILightboxController : MonoBehaviour
    {
        public Color BlockerColor;
        public Canvas ReferenceCanvas;
        public Image Reticle;
        public Image BottomBlocker;
        public Image TopBlocker;
        public Image LeftBlocker;
        public Image RightBlocker;
        public CanvasGroup BlockerCanvasGroup;
        public CanvasGroup ReticleCanvasGroup;
        public Image Spotlight;
        public Transform ReticleTopLeft;
        public Transform ReticleBottomRight;
        [Range(0.1f, 3f)] public float FocusDurationInSec = 0.25f;

        public event Action OnLightboxPositioned = () => { };

        private float _finalLeftSize;
        private float _finalRightSize;
        private float _finalTopSize;
        private float _finalBottomSize;
        private float _yPosition;

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (BlockerCanvasGroup == null)
            {
                BlockerCanvasGroup = GetComponent<CanvasGroup>();
            }
#endif
        }

        public bool Setup(RectTransform target, float scale, bool allowTapOnBlockers,
                                          float boundaryOvershoot = 0, bool tween = true, Action onFinished = null)
        {
            BlockerCanvasGroup.interactable = false;
            ReticleCanvasGroup.blocksRaycasts = true;

            RectTransform rt;
            Option<RectTransform> result = SetupTargetReticle(target, scale, boundaryOvershoot);
            if (!result.TryGetValue(out rt))
            {
                return false;
            }

            var resFactor = ReferenceCanvas.GetComponent<CanvasScaler>().referenceResolution.y / Screen.height;
            SetupFinalBlockerSizes(resFactor);
            SetupColors();

            if (tween)
            {
                TweenBlockers(rt);
                MoveSpotlight(rt, resFactor);
                FadeInSpotlight(onFinished, allowTapOnBlockers);
            }
            else
            {
                SetFinalBlockerState(rt);
                BlockerCanvasGroup.alpha = BlockerColor.a;
                Spotlight.color = BlockerColor;
                BlockerCanvasGroup.interactable = allowTapOnBlockers;
                ReticleCanvasGroup.blocksRaycasts = false;
                if (onFinished != null)
                {
                    onFinished();
                }
            }
            gameObject.SetActive(true);
            return true;
        }

        internal float GetVerticalPosition()
        {
            return _yPosition;
        }

        private void SetFinalBlockerState(RectTransform rt)
        {
            SetupTopBlocker(_finalTopSize, rt.rect.height);
            SetupBottomBlocker(_finalBottomSize, rt.rect.height);
            SetupLeftBlocker(_finalLeftSize, rt.rect.width, rt.rect.height + _finalTopSize, rt.rect.height + _finalBottomSize);
            SetupRightBlocker(_finalRightSize, rt.rect.width, rt.rect.height + _finalTopSize, rt.rect.height + _finalBottomSize);
        }

        private Option<RectTransform> SetupTargetReticle(RectTransform target, float scale, float boundaryOvershoot)
        {
            var worldCorners = new Vector3[4];
            bool validTarget = true;
            try
            {
                target.GetWorldCorners(worldCorners);
            }
            catch (NullReferenceException)
            {
                validTarget = false;
                JPDebug.LogWarning("UILightboxController", "NRE trying to set up target reticle.");
            }
            catch (MissingReferenceException)
            {
                validTarget = false;
                JPDebug.LogWarning("UILightboxController", "MRE trying to set up target reticle.");
            }

            if (!validTarget)
            {
                return Option.None;
            }

            var xDelta = (Mathf.Abs(worldCorners[0].x - worldCorners[2].x) / 2) / ReferenceCanvas.transform.localScale.x ;
            var yDelta = (Mathf.Abs(worldCorners[0].y - worldCorners[1].y) / 2) / ReferenceCanvas.transform.localScale.y;
            xDelta *= scale;
            yDelta *= scale;

            var rt = Reticle.rectTransform;
            rt.offsetMax = new Vector2(xDelta * (1 + boundaryOvershoot), yDelta * (1 + boundaryOvershoot));
            rt.offsetMin = new Vector2(-xDelta * (1 + boundaryOvershoot), -yDelta * (1 + boundaryOvershoot));
            rt.position = new Vector3(target.position.x, target.position.y, 0);
            return rt;
        }

        private void SetupFinalBlockerSizes(float resFactor)
        {
            var bottomRightScreenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, ReticleBottomRight.transform.position);
            var topLeftScreenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, ReticleTopLeft.transform.position);
            _yPosition = topLeftScreenPoint.y / Screen.height;
            _finalTopSize = Mathf.Round((Screen.height - topLeftScreenPoint.y) * resFactor);
            _finalBottomSize = Mathf.Round((bottomRightScreenPoint.y) * resFactor);
            _finalLeftSize = Mathf.Round(topLeftScreenPoint.x * resFactor);
            _finalRightSize = Mathf.Round((Screen.width - bottomRightScreenPoint.x) * resFactor);

            OnLightboxPositioned();
        }

        private void FadeInSpotlight(Action onFinished, bool allowTapOnBlockers)
        {
             var spotlightColor = Spotlight.color;
             Spotlight.color = new Color(spotlightColor.r, spotlightColor.g, spotlightColor.b, 0);
             
             Spotlight.DOFade(BlockerColor.a, FocusDurationInSec + 0.1f).OnComplete(() => {
                 BlockerCanvasGroup.interactable = allowTapOnBlockers;
                 ReticleCanvasGroup.blocksRaycasts = false;
                 if (onFinished != null)
                 {
                     onFinished();
                 }
             });
        }

        private void MoveSpotlight(RectTransform rt, float resFactor)
        {
            Spotlight.transform.localScale = new Vector3(Screen.width / rt.rect.width * resFactor, Screen.height / rt.rect.height * resFactor, 1);
            Spotlight.transform.DOScale(1, FocusDurationInSec);

            var newPosition = Spotlight.transform.position;
            Spotlight.transform.position = transform.position;
            Spotlight.transform.DOMove(newPosition, FocusDurationInSec);
        }

        private void TweenBlockers(RectTransform rt)
        {
            var sizeFromTop = (rt.rect.height + _finalTopSize);
            var sizeToBottom = (rt.rect.height + _finalBottomSize);

            DOTween.To(size => { SetupTopBlocker(size, rt.rect.height); }, 0, _finalTopSize, FocusDurationInSec);
            DOTween.To(size => { SetupBottomBlocker(size, rt.rect.height); }, 0, _finalBottomSize, FocusDurationInSec);
            DOTween.To(size => { SetupLeftBlocker(size, rt.rect.width, sizeFromTop, sizeToBottom); }, 0, _finalLeftSize, FocusDurationInSec);
            DOTween.To(size => { SetupRightBlocker(size, rt.rect.width, sizeFromTop, sizeToBottom); }, 0, _finalRightSize, FocusDurationInSec);
            TweenBlockerCanvasGroup();
        }

        private void TweenBlockerCanvasGroup()
        {
            BlockerCanvasGroup.alpha = 0;
            BlockerCanvasGroup.DOFade(BlockerColor.a, FocusDurationInSec);
        }

        private void SetupColors()
        {
            var spotlightBlockerColor = new Color(BlockerColor.r, BlockerColor.g, BlockerColor.b, 0);
            var blockerColor = new Color(BlockerColor.r, BlockerColor.g, BlockerColor.b, 1);

            Spotlight.color = spotlightBlockerColor;
            TopBlocker.color = blockerColor;
            BottomBlocker.color = blockerColor;
            LeftBlocker.color = blockerColor;
            RightBlocker.color = blockerColor;
        }

        private void SetupTopBlocker(float size, float height)
        {
            var t = size / _finalTopSize;
            var sizeFromParentEdge = height + (1 - t) * _finalTopSize;
            TopBlocker.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, sizeFromParentEdge, size);

            var offsetMax = TopBlocker.rectTransform.offsetMax;
            var offsetMin = TopBlocker.rectTransform.offsetMin;
            TopBlocker.rectTransform.offsetMax = new Vector2((1 - t) * _finalRightSize, offsetMax.y);
            TopBlocker.rectTransform.offsetMin = new Vector2(-(1 - t) * _finalLeftSize, offsetMin.y);
        }

        private void SetupBottomBlocker(float size, float height)
        {
            var t = size / _finalBottomSize;
            var sizeFromParentEdge = height + (1 - t) * _finalBottomSize;
            BottomBlocker.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, sizeFromParentEdge, size);

            var offsetMax = BottomBlocker.rectTransform.offsetMax;
            var offsetMin = BottomBlocker.rectTransform.offsetMin;
            BottomBlocker.rectTransform.offsetMax = new Vector2((1 - t) * _finalRightSize, offsetMax.y);
            BottomBlocker.rectTransform.offsetMin = new Vector2(-(1 - t) * _finalLeftSize, offsetMin.y);
        }

        private void SetupLeftBlocker(float size, float width, float sizeFromTop, float sizeToBottom)
        {
            var t = size / _finalLeftSize;
            var sizeFromParentEdge = width + (1 - t) * _finalLeftSize;
            LeftBlocker.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, sizeFromParentEdge, size);

            LeftBlocker.rectTransform.offsetMax = new Vector2(-sizeFromParentEdge, sizeFromTop);
            LeftBlocker.rectTransform.offsetMin = new Vector2(-(width + _finalLeftSize), -sizeToBottom);
        }

        private void SetupRightBlocker(float size, float width, float sizeFromTop, float sizeToBottom)
        {
            var t = size / _finalRightSize;
            var sizeFromParentEdge = width + (1 - t) * _finalRightSize;
            RightBlocker.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, sizeFromParentEdge, size);

            RightBlocker.rectTransform.offsetMax = new Vector2((width + _finalRightSize), sizeFromTop);
            RightBlocker.rectTransform.offsetMin = new Vector2(sizeFromParentEdge, -sizeToBottom);
        }
    }
}
