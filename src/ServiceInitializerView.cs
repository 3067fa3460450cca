/*
 * Hides by fading its canvas group to zero over two seconds, then deactivating the object and
 * calling onHide if given.
 */
using DG.Tweening;

namespace DorlaRia
{
	public class ServiceInitializerView : BasicView
	{

		public ServiceInitializerView()
		{
		}

		public override void Hide(System.Action onHide)
		{
			ViewCanvasGroup.DOFade(0.0f, 2.0f).OnComplete(() => OnAnimComplete(onHide)) ;
		}

		void OnAnimComplete(System.Action callback)
		{
			this.gameObject.SetActive(false);

			if (callback != null)
			{
				callback();
			}
		}
	}

}
