/*
 * Holds one large image per soft currency type and maps a ResourceType to that image;
 * UIResCardPopupRoot uses it for the supplied resource.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class UILargeSoftCurrencyImageContainer : MonoBehaviour
	{
		public Image ImgSoftCurrencyA;
		public Image ImgSoftCurrencyB;
		public Image ImgSoftCurrencyC;
		public Image ImgSoftCurrencyW2A;
		public Image ImgSoftCurrencyW2B;
		public Image ImgSoftCurrencyW2C;

		private void OnValidate()
		{
			JPDebug.ValidatePropertyAsserted(this, ImgSoftCurrencyA);
			JPDebug.ValidatePropertyAsserted(this, ImgSoftCurrencyB);
			JPDebug.ValidatePropertyAsserted(this, ImgSoftCurrencyC);
			JPDebug.ValidatePropertyAsserted(this, ImgSoftCurrencyW2A);
			JPDebug.ValidatePropertyAsserted(this, ImgSoftCurrencyW2B);
			JPDebug.ValidatePropertyAsserted(this, ImgSoftCurrencyW2C);
		}
		
		/// <summary>
		/// Six soft currency types map to their images. Any other type, including hard and mid
		/// currency, returns Option.None, so the caller skips the setup.
		/// </summary>
		public Option<Image> GetImageFor(ResourceType type)
		{
			switch (type)
			{
			case ResourceType.SoftCurrencyA: return ImgSoftCurrencyA;
			case ResourceType.SoftCurrencyB: return ImgSoftCurrencyB;
			case ResourceType.SoftCurrencyC: return ImgSoftCurrencyC;
			case ResourceType.SoftCurrencyW2A: return ImgSoftCurrencyW2A;
			case ResourceType.SoftCurrencyW2B: return ImgSoftCurrencyW2B;
			case ResourceType.SoftCurrencyW2C: return ImgSoftCurrencyW2C;
				default: return Option.None;
			}
		}

	}
}
