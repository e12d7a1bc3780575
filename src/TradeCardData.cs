/*
 * Pairs a card with its thumbnail sprite, cached after first display.
 */
using NSUListView;
using UnityEngine;
using UnityEngine.UI;

public class TradeCardData
{
    public FCard card { get; set; }
    public Sprite cardImageSprite { get; set; }
}
