/*
 * Packs the sprite's texture rectangle, normalized to 0–1, into the color of a SpriteRenderer or
 * UI Image as x, y, width and height in r, g, b and a. It runs on enable, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SetUV2ForSprite : MonoBehaviour
{
	Sprite sprite;

	void OnEnable()
	{
		CreateUV2();
	}

	//Ensure the sprite's texture is set to "Advanced", and "Read/Write" is enabled!
	public void CreateUV2()
	{
		SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();
		Image uiImage = GetComponent<Image>();

		if (spriteRend != null && spriteRend.sprite != null)
			sprite = spriteRend.sprite;
		// When both components are present, the Image sprite overrides the SpriteRenderer one.
		if (uiImage != null && uiImage.sprite != null)
			sprite = uiImage.sprite;
		// If neither component has a sprite, the previously stored sprite, if any, is used.
		if (sprite == null)
			return;

		// A 128-pixel-wide rectangle at x 256 in a 1024-pixel texture becomes x 0.25, width 0.125.
		Rect uvCoords = sprite.textureRect;
		//calculate coords in 0-1
		uvCoords.x /= sprite.texture.width;
		uvCoords.width /= sprite.texture.width;
		uvCoords.y /= sprite.texture.height;
		uvCoords.height /= sprite.texture.height;


		if (spriteRend != null)
		{
			spriteRend.color = new Color(uvCoords.x, uvCoords.y, uvCoords.width, uvCoords.height);
		}
		if (uiImage != null)
		{
			uiImage.color = new Color(uvCoords.x, uvCoords.y, uvCoords.width, uvCoords.height);
		}
	}
}
