/*
 * Item model wrapping one ArenaSpell and a sprite for the pick list.
 */
using UnityEngine;

public class ArenaPickSpellData
{
    public ArenaSpell spell;
    public Sprite sprite;
}
