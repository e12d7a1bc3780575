using UnityEngine;
using System;

public class _DeckCard: MonoBehaviour
{
    #region FIELDS
	private UnityEngine.UI.Image cardImage;
    [NonSerialized] public string card_uid = "0";

    public FCard card;
    public bool isEmpty = true;

	private System.Collections.Generic.List<GameObject> listItems =  new System.Collections.Generic.List <GameObject>();
    #endregion

    #region METHODS
    // Use this for initialization
    void Start()
	{	
		// A child named "card" holding an Image is required; UpdateCard relies on this lookup, so
		// it must only run after Start.
		cardImage = gameObject.transform.Find ("card").GetComponent<UnityEngine.UI.Image>();

        // Start clears any card assigned in the inspector.
        card = null;

    }

    /// <summary>
    /// Shows the given card sprite, or hides the card image and clears the card when it is null.
    /// </summary>
    /// <param name="pSprite">sprite of the card to show</param>
	public void UpdateCard(Sprite pSprite)
	{
		// Check whether it has parameter or not.
		
        if (pSprite == null) {
			cardImage.sprite = null;
			cardImage.gameObject.SetActive(false);
            card = null;
		}
		else 
        {
			// A non-null sprite only changes the image; card and isEmpty are left for the caller
			// to set.
			cardImage.sprite = pSprite;
			cardImage.gameObject.SetActive (true);
		}
	}

    #endregion METHODS
}
