/*
 * Renders one pickable spell row: level text, icon, an in-use overlay decided by
 * ArenaPickSpellSelect.isUsed, and a select button whose click is forwarded to that selector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArenaPickSpellDesign : NSUListView.IUListItemView
{
    public TextMeshProUGUI textLevel;
    public Image img;
    public Button btnSelect;
    public Button btnSelectChecked;
    public ArenaPickSpellSelect ArenaPick;
    public GameObject used;

    public override void SetData(System.Object data)
    {
        ArenaPickSpellData mASpell = (ArenaPickSpellData)data;
        if (mASpell == null)
        {
            return;
        }

        ArenaSpell spell = mASpell.spell;
        textLevel.text = "Lv." + spell.spellLevel;
        img.sprite = spell.icon;

        btnSelect.gameObject.SetActive(true);
        // Cleared before adding so a reused row keeps exactly one click listener.
        btnSelect.onClick.RemoveAllListeners();
        btnSelect.onClick.AddListener(() =>
        {
            OnClick(spell);
        });

        // The checked state is never shown in this picker; only the select button is visible.
        btnSelectChecked.gameObject.SetActive(false);

        if (ArenaPick.isUsed(spell.spell_uid))
        {
            used.SetActive(true);
        }
        else
        {
            used.SetActive(false);
        }
    }

    void OnClick(ArenaSpell pArenaSpell)
    {
        if (ArenaPick == null)
        {
            return;
        }
        ArenaPick.OnSpellClicked(pArenaSpell);
    }
}
