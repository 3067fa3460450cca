/*
 * Base for views that play an Animator "Show" trigger after the standard show, and skip hiding
 * when they are not shown.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public class AnimatedView : BasicView
    {
        public Animator Animator;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        public override void Show(object param, Action onShow)
        {
            base.Show(param, onShow);
            Animator.SetTrigger("Show");
        }

        public override void Hide(Action onHide)
        {
            // Returns without calling the base, so OnViewHide and the onHide callback do not fire
            // for a view that is already hidden.
            if (!IsShown)
            {
                return;
            }

            base.Hide(onHide);
        }
    }
}
