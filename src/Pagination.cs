/*
 * Turns a horizontal ScrollRect into fixed-width pages that snap into place. AddPage lays pages
 * side by side at viewport width and widens the content to match. Update watches touch or the left
 * mouse button, records where a drag began, cancels any running snap, and on release picks a
 * target page from swipe speed. ScrollToPage clamps the page and runs one snap coroutine at a
 * time, easing normalizedPosition with SmoothStep. Every frame the dots are synced and
 * OnPageMoving reports the fractional page position.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Pagination : MonoBehaviour
{
	private const float DEFAULT_SNAP_TIME = 0.25f;
	public ScrollRect scrollRect;
	public PaginationDots dots;

	/// <summary>
	/// Pages are assumed to be have the same size as the viewport of the ScrollRect
	/// </summary>
	private int _numPages;

	private Coroutine _snapRoutine;
	private int _currentTargetPage;

	private bool _isDragging;

	private float _dragStartTime;
	private float _dragStartNormalizedPosition;
	private int _dragStartPage;
	/// <summary>
	/// Receives the fractional page index each frame, e.g. 1.5 halfway between the second and third
	/// pages; the empty default handler lets it be raised with no subscribers.
	/// </summary>
	public event Action<float> OnPageMoving = (a) => { };

	private void Awake()
	{
		if (dots != null)
		{
			if (dots.prevButton)
			{
				dots.prevButton.onClick.AddListener(() =>
				{
					// Steps from the last requested target rather than the visible page, so
					// repeated clicks during a snap keep advancing; ScrollToPage clamps at both
					// ends.
					ScrollToPage(_currentTargetPage - 1, 0f);
				});
			}
			
			if (dots.nextButton)
			{
				dots.nextButton.onClick.AddListener(() =>
				{
					ScrollToPage(_currentTargetPage + 1, 0f);
				});
			}
		}
	}

	public void AddPage(Transform pageTransform)
	{
		_numPages++;

		Vector2 viewportSize = scrollRect.viewport.rect.size;

		float contentSizeDeltaX = viewportSize.x * (_numPages);
		scrollRect.content.sizeDelta = new Vector2(contentSizeDeltaX, scrollRect.content.sizeDelta.y);

		RectTransform childAsRectTransform = pageTransform as RectTransform;

		childAsRectTransform.SetParent(scrollRect.content, false);
		// Page n (counting from 1) starts at viewport width times n-1, so with a 400-wide viewport
		// the third page sits at x=800 in content 1200 wide.
		childAsRectTransform.anchoredPosition = new Vector2(viewportSize.x * (_numPages - 1), 0f);
		childAsRectTransform.sizeDelta= viewportSize;
		
		if (dots)
		{
			dots.EnsureNumberOfDots(_numPages);
		}

	}


	private void Update()
	{
		bool hasTouchedDown = Input.touchCount > 0 || Input.GetMouseButton(0);

		if (hasTouchedDown)
		{
			//If we are touching and we werent before, it means we started a new drag
			if (!_isDragging)
			{
				_dragStartTime = Time.time;
				_dragStartNormalizedPosition = scrollRect.normalizedPosition.x;
				_dragStartPage = GetCurrentPage();
			}

			_isDragging = true;

			if (_snapRoutine != null)
			{
				StopCoroutine(_snapRoutine);
				_snapRoutine = null;
			}
		}
		//If the user just lifted their finger
		else if (_isDragging)
		{
			_isDragging = false;
			SnapOnDragEnd();
		}

		UpdateDots();
		OnPageMoving(scrollRect.normalizedPosition.x * (_numPages - 1));
	}

	private void UpdateDots()
	{
		if (dots != null && _numPages > 0)
		{
			dots.SetActiveIndex(GetCurrentPage());
		}
	}

	private int GetCurrentPage()
	{
		return PositionToPage(scrollRect.normalizedPosition.x);
	}


	private int PositionToPage(float position)
	{
		// Maps normalized 0..1 to the nearest page: with 5 pages, 0.6 * 4 = 2.4 rounds to page 2.
		return Mathf.Clamp(Mathf.RoundToInt(position * (_numPages - 1)), 0, _numPages - 1);
	}

	private void SnapOnDragEnd()
	{
		int nearestPage = GetCurrentPage();
		//If the position is between two pages, calculate swipe direction based on movement over time
		float pageStepSize = 1f / _numPages;
		// A swipe counts as fast above a fifth of a page step per second: with 4 pages, step 0.25
		// gives a threshold of 0.05 normalized units per second.
		float speedSwipeThreshold = pageStepSize / 5f;

		float dragDuration = Time.time - _dragStartTime;
		float dragDistance = scrollRect.normalizedPosition.x - _dragStartNormalizedPosition;
		float dragSpeed = dragDistance / dragDuration;

		if (Mathf.Abs(dragSpeed) > speedSwipeThreshold)
		{
			// A fast swipe moves exactly one page from where the drag began, in the swipe
			// direction, however far it travelled; ScrollToPage clamps the result.
			nearestPage = _dragStartPage + (int) Mathf.Sign(dragSpeed);
		}
		ScrollToPage(nearestPage, 0f);
	}

	public Coroutine ScrollToPage(int targetPage, float snapTimeOverride = 0f)
	{
		targetPage = Mathf.Clamp(targetPage, 0, _numPages - 1);

		if (_snapRoutine != null)
		{
			StopCoroutine(_snapRoutine);
		}

		_currentTargetPage = targetPage;
		_snapRoutine = StartCoroutine(SnapToPageRoutine(targetPage, snapTimeOverride));

		return _snapRoutine;
	}

	public void ScrollToPageNoAnimation(int targetPage)
	{
		// Sets the position directly and refreshes the dots now rather than on the next Update.
		scrollRect.normalizedPosition = CalculateTargetPosition(targetPage);
		UpdateDots();
	}


	private IEnumerator SnapToPageRoutine(int targetPage, float snapTimeOverride)
	{
		Vector2 origin = scrollRect.normalizedPosition;
		Vector2 target = CalculateTargetPosition(targetPage);

		// A zero override, which every caller here passes, falls back to the default 0.25 seconds.
		float snapTime = (snapTimeOverride > 0f) ? snapTimeOverride : DEFAULT_SNAP_TIME;
		float time = 0f;
		bool running = true;

		while (running)
		{
			time += Time.deltaTime;
			float lerpParam = Mathf.SmoothStep(0f, 1f, time / snapTime);
			scrollRect.normalizedPosition = Vector2.Lerp(origin, target, lerpParam);

			// SmoothStep clamps its input, so the last step lands exactly on the target even when
			// time overshoots snapTime.
			if (time >= snapTime)
				running = false;

			yield return null;
		}
	}

	private Vector2 CalculateTargetPosition(int targetPage)
	{
		// With fewer than two pages the divisor would be zero or negative, so the position is
		// pinned to 0; otherwise page 2 of 5 gives 2/4 = 0.5.
		float xPos = (_numPages > 1) ? Mathf.Clamp01(targetPage / ((float)_numPages - 1f)) : 0f;
		return new Vector2(xPos, 0);
	}
}
