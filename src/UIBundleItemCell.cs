/*
 * Fills one item row of a bundle with an icon chosen by resource type and an amount text,
 * optionally followed by the localized resource name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIBundleItemCell : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI Amount;
        // ---------------------------------------------------------------
        // Serialized
        // ---------------------------------------------------------------
        public bool HideResouceName;
        // ---------------------------------------------------------------
        // Public
        // ---------------------------------------------------------------

        public void Setup(Resource resource)
        {
            Icon.sprite = GetBundleSpriteForResourceType(resource.type);
            
            string amountText = resource.amount.ToString();
            
            if (resource.type == ResourceType.UnlimitedLives)
            {
                // UnlimitedLives amounts are seconds shown as whole hours via integer division, so
                // 7200 gives "2Hr" and 5400 gives "1Hr".
                amountText = string.Format("{0}Hr", (resource.amount / 3600));
            }
            
            // HideResouceName is set in the inspector; when it is false, the localized bundle
            // resource name follows the amount after a space.
            if (HideResouceName)
            {
                Amount.text = amountText;
            }
            else
            {
                Amount.text = string.Format("{0} {1}", amountText, LocalizationHelper.GetBundleResourceName(resource));
            }
        }

        private Sprite GetBundleSpriteForResourceType(ResourceType type)
        {
            // The default icon name comes from GetSpriteNameForResource. Hard currency and the
            // three boost types switch to the stack or "_large" variants, while the folder still
            // comes from GetFolderPathFor(type).
            string iconName = ResourceLocator.GetSpriteNameForResource(type, 0, false);
            
            switch (type)
            {
                case ResourceType.HardCurrency:
                    iconName = ResourceLocator.CURRENCY_HARD_STACK;
                    break;
                
                case ResourceType.MeteorBoost:
                    iconName = ResourceLocator.METEOR_BOOST + "_large";
                    break;
                
                case ResourceType.GrowBoost:
                    iconName = ResourceLocator.GROW_BOOST + "_large";
                    break;
                
                case ResourceType.SwapBoost:
                    iconName = ResourceLocator.COLOR_BOOST + "_large";
                    break;
            }
            return ResourceLocator.GetSpriteForName(iconName, ResourceLocator.GetFolderPathFor(type));
        }
    }
}
