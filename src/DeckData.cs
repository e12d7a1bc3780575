/*
 * Plain holder pairing a card with its lazily filled image sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckData
{

	public DeckData() {}

    public FCard card { get; set; }
    public Sprite cardImage { get; set; }


}
