/*
 * Keeps a row of page dots cloned from a hidden template placed in the layout; dots are only ever
 * added. SetActiveIndex first grows the row far enough to reach the index, then switches every dot
 * off and that one on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaginationDots : MonoBehaviour
{
	public PaginationDot dotPrefab;
	
	public Button prevButton;
	public Button nextButton;

	private List<PaginationDot> _dots = new List<PaginationDot>();

	private void Awake()
	{
		dotPrefab.gameObject.SetActive(false);
	}

	public void EnsureNumberOfDots(int numberOfDots)
	{
		while (_dots.Count < numberOfDots)
		{
			PaginationDot dot = Instantiate(dotPrefab);
			// Clones go under the template's parent, so they share its layout.
			dot.transform.SetParent(dotPrefab.transform.parent, false);
			dot.gameObject.SetActive(true);
			dot.SetActive(false);
			_dots.Add(dot);
		}
	}

	public void SetActiveIndex(int index)
	{
		EnsureNumberOfDots(index + 1);
		foreach (PaginationDot paginationDot in _dots)
		{
			paginationDot.SetActive(false);
		}
		_dots[index].SetActive(true);
	}
}
