/*
 * Maps a card's level and rarity to a percentage of 5 or 10. A level of "max", in any case, is
 * replaced by the max level, and the level must parse as an integer. Each rarity code, c, uc, r,
 * hr, sr and mr, has its own threshold from 20 up to 70 in steps of 10; at or above it the result
 * is 10, and an unknown rarity gives 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class _EvoLevels : MonoBehaviour
{
	
	public static int GetCardPercent(string pCardLvl,string pCardMaxLVl,string pCardRareType)
	{
		int mLvl = 0;
		if(pCardLvl.ToLower()=="max")
		{
			pCardLvl = pCardMaxLVl;
			mLvl = int.Parse(pCardLvl);
		}else{
			mLvl = int.Parse(pCardLvl);
		}
		string _rare = pCardRareType.ToLower();
		if(_rare=="c")
		{
			return cards_c(mLvl);
		}
		else if(_rare=="uc")
		{
			return cards_uc(mLvl);
		}
		else if(_rare=="r")
		{
			return cards_r(mLvl); 
		}
		else if(_rare=="hr")
		{
			return cards_hr(mLvl);
		}
		else if(_rare=="sr")
		{
			return cards_sr(mLvl);
		}
		else if(_rare=="mr")
		{
			return cards_mr(mLvl);
		}
		return 0; 
	}

	private static int cards_mr(int lvl)
	{
		int def_100 = 70;
		if(lvl>=def_100)
		{
			return 10;
		}
		return 5;
	}
	private static int cards_sr(int lvl)
	{
		int def_100 = 60;
		if(lvl>=def_100)
		{
			return 10;
		}
		return 5;
	}
	private static int cards_hr(int lvl)
	{
		int def_100 = 50;
		if(lvl>=def_100)
		{
			return 10;
		}
		return 5;
	}
	private static int cards_r(int lvl)
	{
		int def_100 = 40;
		// Example: an "r" card at level 40 returns 10, and at level 39 it returns 5.
		if(lvl>=def_100)
		{
			return 10;
		}
		return 5;
	}
	
	private static int cards_uc(int lvl)
	{
		int def_100 = 30;
		if(lvl>=def_100)
		{
			return 10;
		}
		return 5;
	}

	private static int cards_c(int lvl)
	{
		int def_100 = 20;
		if(lvl>=def_100)
		{
			return 10;
		}
		return 5;
	}

}
