using UnityEngine;
using UnityEngine.UI;
using Alsanor.Foundation;
using Alsanor.Services;
using Alsanor.UnityFramework;
using Alsanor.Social.Unity;
using Alsanor.Services.ConfigService;

namespace DorlaRia
{
    /// <summary>
    /// Allows binding a UI.Image component to a Facebook profile picture. Checks the image caching service prior to requesting from Facebook to ensure we are
    /// not requesting multiple times on list bindings.
    /// </summary>
    public class FBProfilePicture : MonoBehaviour
    {
        public Image ProfileImage;

        private string _imageId;

        private void OnValidate()
        {
        }

        private void OnEnable()
        {
            // Subscribing here is paired with unsubscribing in OnDisable, so disabled objects stop
            // receiving cache events.
            ServiceLocator.Get<IImageCachingService>().OnCacheUpdated += HandleOnCacheUpdated;
        }

        private void OnDisable()
        {
            //There is no promise that this is safe to call during shutdown when setting everything to null...
            if (ServiceLocator.Has<IImageCachingService>())
            {
                ServiceLocator.Get<IImageCachingService>().OnCacheUpdated -= HandleOnCacheUpdated;
            }
        }

        public void SetFacebookUserId(string fbUserId)
        {
            // Cache IDs use an "fb" prefix, which HandleOnCacheUpdated must match when it looks
            // the image up again.
            _imageId = "fb" + fbUserId;
            var sprite = ServiceLocator.Get<IImageCachingService>().GetSprite(_imageId);
            if (sprite != null)
            {
                // set cached picture
                ProfileImage.sprite = sprite;
            }
            else
            {
                // request picture from facebook
                ServiceLocator.Get<IFacebookService>().RequestFBProfilePicture(fbUserId);

            }
        }

        private void HandleOnCacheUpdated()
        {
            // Cache updates are ignored until a user ID has been set.
            if (_imageId != null)
            {
                Sprite sprite = ServiceLocator.Get<IImageCachingService>().GetSprite(_imageId);
                if (sprite != null)
                {
                    ProfileImage.sprite = sprite;
                }
            }
        }

    }
}
