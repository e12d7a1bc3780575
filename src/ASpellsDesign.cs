/*
 * Binds one spell to a list row and toggles it in the shared static ArenaSpellHome.arraySell
 * selection. SetData fills the level and icon, rewires both buttons, shows the in-use overlay from
 * the spell's isUsed flag and shows the checked button when the spell is in arraySell. OnClick and
 * OnCheckedClick add or remove the spell from arraySell, swap which button is visible and notify
 * the assigned ArenaSpellHome.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ASpellsDesign : NSUListView.IUListItemView
{
    public TextMeshProUGUI textLevel;
    public Image img;
    public GameObject other;
    public Button btnSelect;
    public Button btnSelectChecked;
    public ArenaSpellHome arenaSpellHome;

    public override void SetData(System.Object data)
    {
        // A direct cast: null data returns below, while any other type throws
        // InvalidCastException.
        ASpellsData mASpell = (ASpellsData)data;
        if (mASpell == null)
        {
            return;
        }

        ArenaSpell spell = mASpell.spell;
        textLevel.text = "Lv." + spell.spellLevel;
        img.sprite = spell.icon;

        btnSelect.gameObject.SetActive(true);
        // Rows can be bound again; clearing first keeps one listener per button so a click fires
        // OnClick only once.
        btnSelect.onClick.RemoveAllListeners();
        btnSelect.onClick.AddListener(() =>
        {
            OnClick(spell, btnSelect, btnSelectChecked);
        });

        btnSelectChecked.onClick.RemoveAllListeners();
        btnSelectChecked.onClick.AddListener(() =>
        {
            OnCheckedClick(spell, btnSelect, btnSelectChecked);
        });

        if (spell.isUsed)
        {
            other.SetActive(true);
        }
        else
        {
            other.SetActive(false);
        }

        if (ArenaSpellHome.arraySell.Contains(spell))
        {
            btnSelectChecked.gameObject.SetActive(true);
        }
        else
        {
            btnSelectChecked.gameObject.SetActive(false);
        }
    }

    void OnClick(ArenaSpell pArenaSpell, Button pBtnSelect, Button pBtnChecked)
    {

        if (arenaSpellHome == null)
        {
            return;
        }

        // In mode 1 the click marks the spell; spells already in use or already marked are ignored
        // without notifying arenaSpellHome.
        if(ArenaSpellHome.m_mode == 1)
        {
            if (pArenaSpell.isUsed)
            {
                return;
            }

            if (ArenaSpellHome.arraySell.Contains(pArenaSpell))
            {
                return;
            }

            pBtnChecked.gameObject.SetActive(true);
            pBtnSelect.gameObject.SetActive(false);

            ArenaSpellHome.arraySell.Add(pArenaSpell);
        }

        Debug.Log("on clicked spell");
        arenaSpellHome.OnSpellClicked(pArenaSpell);
    }

    void OnCheckedClick(ArenaSpell pArenaSpell, Button pBtnSelect, Button pBtnChecked)
    {
        if (arenaSpellHome == null)
        {
            return;
        }

        Debug.Log("on checked spell");
        pBtnChecked.gameObject.SetActive(false);
        pBtnSelect.gameObject.SetActive(true);

        ArenaSpellHome.arraySell.Remove(pArenaSpell);
        arenaSpellHome.OnSpellClicked(pArenaSpell);
    }
}
