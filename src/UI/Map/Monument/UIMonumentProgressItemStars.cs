using System;
using DG.Tweening;
using DorlaRia.API;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia.UI.Map.Monument
{
    public class UIMonumentProgressItemStars : MonoBehaviour
    {
        public Image FillImage;
        public Image StarImage;
        public TextMeshProUGUI CurrentText;
        public TextMeshProUGUI MaxText;
        public Animator Animator;

        private Resource _targetResource;
        private bool _shouldRefresh;
        private bool _animated;
        private bool _finishedAll;

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (FillImage == null)
            {
                FillImage = GetComponent<Image>();
                JPDebug.Assert(FillImage != null, "'{0}.FillImage': Must be set!", GetType().Name);
            }

            if (StarImage == null || CurrentText == null || MaxText == null || Animator == null)
            {
                Image[] images = GetComponentsInChildren<Image>();
                foreach (Image image in images)
                {
                    if (image == FillImage)
                    {
                        continue;
                    }

                    if (image.name.ToLowerInvariant().Contains("image") && StarImage == null)
                    {
                        StarImage = image;
                    }
                }

                TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
                foreach (TextMeshProUGUI text in texts)
                {
                    if (text.name.ToLowerInvariant().Contains("current"))
                    {
                        CurrentText = text;
                    }
                    else if (text.name.ToLowerInvariant().Contains("max"))
                    {
                        MaxText = text;
                    }
                }
                
                Animator = GetComponent<Animator>();
            }
#endif
        }

        public void Setup(Resource resource)
        {
            _targetResource = new Resource(resource);
            StarImage.sprite = ResourceLocator.GetSpriteForResource(resource.type);
        }

        private void SetColorByTargetResourceType()
        {
            var resourceColor = SoftCurrency.ColorForType(_targetResource.type);
            FillImage.color = resourceColor;
        }

        private void OnEnable()
        {
            if (_shouldRefresh)
            {
                Refresh(_finishedAll, _animated);
            }
        }

        public void ScheduleRefresh(bool finishedAll, bool animated)
        {
            if (this && isActiveAndEnabled)
            {
                Refresh(finishedAll, animated);
            }
            else
            {
                _finishedAll = finishedAll;
                _animated = animated;
                _shouldRefresh = true;
            }
        }

        private void Refresh(bool finishedAll, bool animated)
        {
            var currentAmount = ServiceLocator.Get<IPlayerStateService>()
                .GetCurrentResourceAmount(_targetResource.type);
            var clampedTarget = Mathf.Max(1, _targetResource.amount);
            var targetPercentage = (float)currentAmount / clampedTarget;
            bool finished = currentAmount >= clampedTarget;

            FillImage.DOFillAmount(targetPercentage, 0.5f);

            CurrentText.text = currentAmount.ToString();
            MaxText.text = string.Format("/{0}", clampedTarget);

            if (finished)
            {
                CurrentText.fontMaterial =
                    Resources.Load("Font/Materials/FontOutline_Green", typeof(Material)) as Material;
            }
            else
            {
                CurrentText.fontMaterial = Resources.Load("Font/Materials/FontOutline_Red", typeof(Material)) as Material;
            }
            if (Animator)
            {
                if (finished && !finishedAll)
                {
                    Animator.SetTrigger("full");
                }
                else if (finishedAll)
                {
                    Animator.SetTrigger("finished");
                }
            }
        }
    }
}
