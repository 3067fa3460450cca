/*
 * Shows one page indicator by making exactly one of its active and inactive images visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaginationDot : MonoBehaviour
{
	public Image activeImage;
	public Image inactiveImage;

	public void SetActive(bool isActive)
	{
		activeImage.gameObject.SetActive(isActive);
		inactiveImage.gameObject.SetActive(!isActive);
	}
}
