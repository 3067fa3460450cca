/*
 * Each public method sets one named trigger on the assigned Animator, so map node animation states
 * can be driven one call at a time.
 */
using UnityEngine;

namespace DorlaRia
{
	public class TestMapNodeAnimation : MonoBehaviour
	{
		public Animator Animator;

		void OnEnable() {
		}

		/// <summary>
		/// Reset maps to the "Locked" trigger.
		/// </summary>
		public void OnReset() {
			Animator.SetTrigger("Locked");
		}

		public void OnWake() {
			Animator.SetTrigger("WakeUp");
		}

		public void OnAvailable() {
			Animator.SetTrigger("Available");
		}

		public void OnBuild() {
			Animator.SetTrigger("Build");
		}

		public void OnUpgrade() {
			Animator.SetTrigger("Upgrade");
		}
	}
}
