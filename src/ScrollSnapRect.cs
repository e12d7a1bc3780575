using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal ScrollRect: each active child of the content is one page of the viewport's
/// width. The pages are laid out side by side and the content glides to the chosen page.
/// intStatrt lays the pages out again after pages were added at run time (FHome's promotions).
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
	/// <summary>How fast the content glides to its page (share of the distance per second).</summary>
	const float decelerationRate = 10f;

	private ScrollRect _scrollRect;
	private RectTransform _container;
	private int _pageCount;
	private int _currentPage;
	private bool _lerp;
	private Vector2 _lerpTo;
	private List<Vector2> _pagePositions = new List<Vector2>();

	void Start()
	{
		intStatrt();
	}

	public void intStatrt()
	{
		_scrollRect = GetComponent<ScrollRect>();
		_container = _scrollRect.content;

		RectTransform view = _scrollRect.viewport != null ? _scrollRect.viewport : (RectTransform)transform;
		float width = view.rect.width;

		_pagePositions.Clear();
		int page = 0;
		for (int i = 0; i < _container.childCount; i++)
		{
			RectTransform child = _container.GetChild(i) as RectTransform;
			if (child == null || !child.gameObject.activeSelf)
				continue;
			child.anchoredPosition = new Vector2(page * width, 0f);
			_pagePositions.Add(new Vector2(-page * width, 0f));
			page++;
		}
		_pageCount = page;
		_container.sizeDelta = new Vector2(width * _pageCount, _container.sizeDelta.y);

		_lerp = false;
		SetPage(0);
	}

	public int GetPageCount()
	{
		return _pageCount;
	}

	public int GetCurrentPage()
	{
		return _currentPage;
	}

	public void LerpToPage(int aPageIndex)
	{
		if (_pageCount == 0)
			return;
		aPageIndex = Mathf.Clamp(aPageIndex, 0, _pageCount - 1);
		_lerpTo = _pagePositions[aPageIndex];
		_lerp = true;
		_currentPage = aPageIndex;
	}

	public void NextScreen()
	{
		LerpToPage(_currentPage + 1);
	}

	void SetPage(int aPageIndex)
	{
		_currentPage = aPageIndex;
		if (_pageCount > 0)
			_container.anchoredPosition = _pagePositions[aPageIndex];
	}

	void Update()
	{
		if (!_lerp || _container == null)
			return;
		_container.anchoredPosition = Vector2.Lerp(_container.anchoredPosition, _lerpTo, Mathf.Clamp01(decelerationRate * Time.deltaTime));
		if (Vector2.SqrMagnitude(_container.anchoredPosition - _lerpTo) < 0.25f)
		{
			_container.anchoredPosition = _lerpTo;
			_lerp = false;
		}
	}
}
