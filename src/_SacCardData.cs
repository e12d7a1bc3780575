using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State of one of the ten sacrifice slots (_SacInt): which card sits in it, and its thumbnail
/// on the slot's "CardImage". An empty slot shows the empty-card sprite.
/// </summary>
public class _SacCardData : MonoBehaviour
{
	public bool isEmpty = true;
	public string card_uid = string.Empty;
	public string card_pathid = string.Empty;

	/// <summary>
	/// Shows the card's thumbnail; null clears the slot back to the empty card.
	/// </summary>
	public void UpdateCard(Sprite s)
	{
		Image img = transform.Find("CardImage").GetComponent<Image>();
		if (s == null)
		{
			s = Resources.Load<Sprite>(string.Empty + CardManager.EmptyCardPath);
		}
		img.sprite = s;
	}
}
