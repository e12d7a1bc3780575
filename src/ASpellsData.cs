/*
 * Item model pairing one ArenaSpell with a sprite for the spells list.
 */
using UnityEngine;

public class ASpellsData
{
    public ArenaSpell spell;
    public Sprite sprite;
}
