using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter/sort dialog: filters a card list by one rarity or element and sorts by attack, defence or
/// level, then hands the result to a callback and destroys itself.
/// </summary>
public class _FilterController : MonoBehaviour
{
	public GameObject sceneFilter;

	private Action<List<FCard>> _callback;

	private List<FCard> _list;

	private string _FilterString = "none";

	private int _Filter;

	private int _Sort;

	private Dropdown d1;

	private Dropdown d2;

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
		// Restores the last dropdown indices, but _FilterString stays "none" until the dropdown
		// changes, so a restored filter index alone does not filter.
		_Filter = PlayerPrefs.GetInt("_filter", 0);
		_Sort = PlayerPrefs.GetInt("_sort", 0);
		d1 = base.gameObject.transform.Find("content/Dropdown1").GetComponent<Dropdown>();
		d2 = base.gameObject.transform.Find("content/Dropdown2").GetComponent<Dropdown>();
		// Options are appended in this order; _FilterString comes from the option text, so the
		// text must match the case labels below once lowercased.
		d1.options.Add(new Dropdown.OptionData("MR"));
		d1.options.Add(new Dropdown.OptionData("SR"));
		d1.options.Add(new Dropdown.OptionData("HR"));
		d1.options.Add(new Dropdown.OptionData("R"));
		d1.options.Add(new Dropdown.OptionData("UC"));
		d1.options.Add(new Dropdown.OptionData("C"));
		d1.options.Add(new Dropdown.OptionData("WATER"));
		d1.options.Add(new Dropdown.OptionData("WIND"));
		d1.options.Add(new Dropdown.OptionData("FIRE"));
		d1.value = _Filter;
		d2.value = _Sort;
	}

	public void ShowFilter()
	{
		base.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Destroys rather than hides, so each dialog instance is used once.
	/// </summary>
	public void HideFilter()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnValChanged1(int pV)
	{
		List<Dropdown.OptionData> options = d1.GetComponent<Dropdown>().options;
		string text = options[pV].text;
		Debug.Log("val: " + text);
		_FilterString = text.ToLower();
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
		// With "none" or any unmatched text the list passes through unfiltered; note this is the
		// caller's own list object when no filter or sort applies.
		List<FCard> list = _list;
		switch (_FilterString)
		{
		case "mr":
		{
			List<FCard> list13 = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("mr")).ToList();
			list = list13;
			break;
		}
		case "sr":
		{
			List<FCard> list12 = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("sr")).ToList();
			list = list12;
			break;
		}
		case "hr":
		{
			List<FCard> list11 = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("hr")).ToList();
			list = list11;
			break;
		}
		case "r":
		{
			List<FCard> list10 = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("r")).ToList();
			list = list10;
			break;
		}
		case "uc":
		{
			List<FCard> list9 = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("uc")).ToList();
			list = list9;
			break;
		}
		case "c":
		{
			List<FCard> list8 = _list.Where((FCard p) => p.cardRareType.ToLower().Equals("c")).ToList();
			list = list8;
			break;
		}
		case "water":
		{
			List<FCard> list7 = _list.Where((FCard p) => p.cardType.ToLower().Equals("water")).ToList();
			list = list7;
			break;
		}
		case "wind":
		{
			List<FCard> list6 = _list.Where((FCard p) => p.cardType.ToLower().Equals("wind")).ToList();
			list = list6;
			break;
		}
		case "fire":
		{
			List<FCard> list5 = _list.Where((FCard p) => p.cardType.ToLower().Equals("fire")).ToList();
			list = list5;
			break;
		}
		}
		// Sort index 0 keeps the order; odd indices sort descending and even ones ascending, in
		// pairs for attack, defence and level.
		switch (_Sort)
		{
		case 1:
		{
			List<FCard> list4 = list.OrderByDescending((FCard x) => x.GetATK()).ToList();
			list = list4;
			break;
		}
		case 2:
		{
			List<FCard> list3 = list.OrderBy((FCard x) => x.GetATK()).ToList();
			list = list3;
			break;
		}
		case 3:
		{
			List<FCard> list4 = list.OrderByDescending((FCard x) => x.GetDEF()).ToList();
			list = list4;
			break;
		}
		case 4:
		{
			List<FCard> list3 = list.OrderBy((FCard x) => x.GetDEF()).ToList();
			list = list3;
			break;
		}
		case 5:
		{
			List<FCard> list4 = list.OrderByDescending((FCard x) => x.GetLevel()).ToList();
			list = list4;
			break;
		}
		case 6:
		{
			List<FCard> list3 = list.OrderBy((FCard x) => x.GetLevel()).ToList();
			list = list3;
			break;
		}
		}
		PlayerPrefs.SetInt("_filter", _Filter);
		PlayerPrefs.SetInt("_sort", _Sort);
		_callback(list);
		HideFilter();
	}
}
