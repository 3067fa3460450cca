/*
 * Shows the main player's profile picture and moves it between map nodes. Setup reads the main
 * player from the Facebook service and passes their id to ProfilePicture. It runs on enable and
 * again on login state changes or when friend data arrives, through handlers added in OnEnable and
 * removed in OnDisable.
 */
using DG.Tweening;

using UnityEngine;

namespace DorlaRia
{
	public class FacebookAvatar : MonoBehaviour
	{
		public FBProfilePicture ProfilePicture;

		public FacebookAvatar()
		{
		}

		public void Setup()
		{

			FacebookUser mainPlayer = ServiceLocator.Get<IFacebookService>().MainPlayer;

			// With no main player, the picture keeps whatever id it was last given.
			if (mainPlayer != null)
			{
				SetFacebookUserId(mainPlayer.FacebookId);
			}

		}

		public void AttachTo (MapNodePrefabScript mapNode)
		{
			transform.position = mapNode.transform.position;
			transform.SetParent(mapNode.transform);
			transform.SetAsFirstSibling();
			transform.localScale = Vector3.one;
		}

		public void FlyTo (MapNodePrefabScript to, System.Action onComplete = null)
		{
			// If already parented to the target, the callback runs at once. Otherwise the avatar
			// is reparented and tweened there over one second; the callback hangs on OnKill, so it
			// also fires if the tween is killed early.
			if (transform.parent != to.transform)
			{
				transform.SetParent(to.transform);

				transform.DOMove (to.transform.position, 1.0f).OnKill(() => 
					{
						if (onComplete != null)
						{
							onComplete();
						}
					});
			}
			else
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}

		void OnValidate ()
		{
				
		}

		void OnEnable ()
		{
			Setup();

			ServiceLocator.Get<IFacebookService>().OnLoginStateChanged += HandleOnLoginStateChanged;
			ServiceLocator.Get<IFacebookService>().OnFriendsDataFetched += HandleOnFriendsDataFetched;
		}

		void OnDisable ()
		{
			// Checked with Has so that disabling still works after the service has been removed.
			if (ServiceLocator.Has<IFacebookService>())
			{
				ServiceLocator.Get<IFacebookService>().OnLoginStateChanged -= HandleOnLoginStateChanged;
				ServiceLocator.Get<IFacebookService>().OnFriendsDataFetched -= HandleOnFriendsDataFetched;
			}
		}

		void HandleOnLoginStateChanged (LoginState loginState)
		{
			Setup();
		}

		void HandleOnFriendsDataFetched ()
		{
			Setup();
		}

		void SetFacebookUserId (string fbUserId)
		{
			ProfilePicture.SetFacebookUserId(fbUserId);
		}
	}
}
