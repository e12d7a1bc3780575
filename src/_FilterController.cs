/*
 * Runs a popup that filters and sorts a list of cards. RegisterLisner must run first: it stores
 * the list and result callback, finds both dropdowns, appends the filter options and restores the
 * last filter and sort indices from PlayerPrefs. The dropdown handlers only record the choice.
 * DoFilter filters by rarity or element, then sorts, saves the indices, passes the result to the
 * callback and destroys the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class _FilterController : MonoBehaviour
{
	public GameObject sceneFilter;

	private Action<List<FCard>> _callback;

	private List<FCard> _list;

	/// <summary>
	/// "none" matches no case in DoFilter, so the whole list passes through until OnValChanged1
	/// records a pick.
	/// </summary>
	private string _FilterString = "none";

	private int _Filter;

	private int _Sort;

	private Dropdown dropdownFilter;

	private Dropdown dropdownSort;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void RegisterLisner(List<FCard> plist, Action<List<FCard>> pCb)
	{
		_list = plist;
		_callback = pCb;
		_Filter = PlayerPrefs.GetInt("_filter", 0);
		_Sort = PlayerPrefs.GetInt("_sort", 0);
		dropdownFilter = base.gameObject.transform.Find("content/Dropdown1").GetComponent<Dropdown>();
		dropdownSort = base.gameObject.transform.Find("content/Dropdown2").GetComponent<Dropdown>();
		// The nine options are appended after any options the dropdown already holds, so saved and
		// received indices count across the combined list.
		dropdownFilter.options.Add(new Dropdown.OptionData("MR"));
		dropdownFilter.options.Add(new Dropdown.OptionData("SR"));
		dropdownFilter.options.Add(new Dropdown.OptionData("HR"));
		dropdownFilter.options.Add(new Dropdown.OptionData("R"));
		dropdownFilter.options.Add(new Dropdown.OptionData("UC"));
		dropdownFilter.options.Add(new Dropdown.OptionData("C"));
		dropdownFilter.options.Add(new Dropdown.OptionData("WATER"));
		dropdownFilter.options.Add(new Dropdown.OptionData("WIND"));
		dropdownFilter.options.Add(new Dropdown.OptionData("FIRE"));
		dropdownFilter.value = _Filter;
		dropdownSort.value = _Sort;
	}

	public void ShowFilter()
	{
		base.gameObject.SetActive(value: true);
	}

	public void HideFilter()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnValChanged1(int pV)
	{
		List<Dropdown.OptionData> options = dropdownFilter.GetComponent<Dropdown>().options;
		// pV indexes the dropdown options, and the text is lowercased so "WATER" becomes "water",
		// a case in DoFilter.
		string filterText = options[pV].text;
		Debug.Log("val: " + filterText);
		_FilterString = filterText.ToLower();
		_Filter = pV;
	}

	public void OnValChangedSort(int pV)
	{
		_Sort = pV;
	}

	public void DoFilter()
	{
		if (_callback == null)
		{
			HideFilter();
			return;
		}
		// If no case matches, list stays the caller's own _list. With sort 0 as well, the callback
		// gets that same list object back.
		List<FCard> list = _list;
		switch (_FilterString)
		{
		// Rarity cases test cardRareType and the water, wind and fire cases test cardType. Each
		// lowercases the card value first, so "MR" or "Mr" both pass the "mr" filter.
		case "mr":
			list = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("mr")).ToList();
			break;
		case "sr":
			list = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("sr")).ToList();
			break;
		case "hr":
			list = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("hr")).ToList();
			break;
		case "r":
			list = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("r")).ToList();
			break;
		case "uc":
			list = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("uc")).ToList();
			break;
		case "c":
			list = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("c")).ToList();
			break;
		case "water":
			list = _list.Where((FCard p) => p.cardType.ToLower().Equals("water")).ToList();
			break;
		case "wind":
			list = _list.Where((FCard p) => p.cardType.ToLower().Equals("wind")).ToList();
			break;
		case "fire":
			list = _list.Where((FCard p) => p.cardType.ToLower().Equals("fire")).ToList();
			break;
		}
		// Odd indices sort descending and even indices ascending: ATK for 1 and 2, DEF for 3 and
		// 4, level for 5 and 6. Index 0 or anything above 6 keeps the filtered order.
		switch (_Sort)
		{
		case 1:
			list = list.OrderByDescending((FCard x) => x.GetATK()).ToList();
			break;
		case 2:
			list = list.OrderBy((FCard x) => x.GetATK()).ToList();
			break;
		case 3:
			list = list.OrderByDescending((FCard x) => x.GetDEF()).ToList();
			break;
		case 4:
			list = list.OrderBy((FCard x) => x.GetDEF()).ToList();
			break;
		case 5:
			list = list.OrderByDescending((FCard x) => x.GetLevel()).ToList();
			break;
		case 6:
			list = list.OrderBy((FCard x) => x.GetLevel()).ToList();
			break;
		}
		// The choices are saved only here, when a filter is applied.
		PlayerPrefs.SetInt("_filter", _Filter);
		PlayerPrefs.SetInt("_sort", _Sort);
		_callback(list);
		HideFilter();
	}
}
