/*
 * Holds one list row's card and its lazily loaded thumbnail sprite.
 */
using UnityEngine;

public class EvoData
{
	public FCard card { get; set; }

	public Sprite cardImageSprite{ get; set; }
}
