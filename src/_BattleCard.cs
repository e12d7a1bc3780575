/*
 * Drives one card slot in the battle hand. Start records the slot's resting position and hides it.
 * SetUp fills the slot from an FCard with a sprite and the MP cost to show. SelectCard toggles a
 * raised, animated selected state, and HideCard returns the slot to empty. The oldPos captured in
 * Start is what SelectCard and ResetCard move from and back to, so Start has to run before a card
 * is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class _BattleCard : MonoBehaviour
{
    public Sprite defaultCardImage;
    public Image imgCard;
    public GameObject ui_holder;
    public GameObject battleAni;

    public Text textMpCost;

    public FCard card;

    string id = "0";

    Vector3 oldPos;
    /// <summary>
    /// Vertical lift added to oldPos.y while the card is selected.
    /// </summary>
    float card_offset = .1f;
    [System.NonSerialized]
    public bool isSelected;
    [System.NonSerialized]
    public bool isEmpty = true;

    private void Start()
    {
        // SelectCard, HideCard and ResetCard all toggle battleAni, so a missing reference is
        // caught here at startup.
        if (battleAni == null)
        {
            throw new System.Exception("battleAni must not be null");
        }
        // Recorded before the object is deactivated and used as the fixed resting point for every
        // later move.
        oldPos = this.gameObject.transform.position;
        ui_holder.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        battleAni.SetActive(false);
    }
    public void SetUp(string pId, FCard pCard, bool isStriker)
    {
        ui_holder.gameObject.SetActive(true);
        Sprite newSprite = CardManager.cardManager.getFCardSprite(pCard.cardId);
        if (newSprite == null)
        {
            newSprite = defaultCardImage;
            Debug.Log("null sprite");
        }
        id = pId;
        imgCard.sprite = newSprite;
        this.card = pCard;

        // The striker's cost is cardMpCost minus 3 with a floor of 1. For example, "5" gives 2,
        // and "3" gives 0, which becomes 1. int.Parse throws if cardMpCost is not an integer
        // string.
        if (isStriker)
        {
            int calc_mp_1 = int.Parse(pCard.cardMpCost);
            calc_mp_1 -= 3;
            if (calc_mp_1 <= 0)
            {
                calc_mp_1 = 1;
            }
            textMpCost.text = string.Empty + calc_mp_1;
        }
        else
        {
            textMpCost.text = string.Empty + pCard.cardMpCost;
        }
        this.gameObject.SetActive(true);
        isEmpty = false;
    }
    public string getId()
    {
        return id;
    }

    public void SelectCard()
    {
        if (isSelected)
        {
            isSelected = false;
            ResetCard();
        }
        else
        {
            isSelected = true;
            battleAni.SetActive(true);
            // The offset is taken from oldPos rather than the current position, so toggling
            // several times never moves the card further up.
            this.gameObject.transform.position = new Vector3(oldPos.x, oldPos.y + card_offset, oldPos.z);
        }
    }

    public void HideCard()
    {
        ui_holder.gameObject.SetActive(false);
        if (defaultCardImage != null)
        {
            imgCard.sprite = defaultCardImage;
        }
        id = "0";
        this.card = null;
        isEmpty = true;
        // The position is only restored if the card was raised. battleAni is switched off just
        // below in either case.
        if (isSelected)
        {
            ResetCard();
        }
        battleAni.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void ResetCard()
    {
        this.gameObject.transform.position = oldPos;
        isSelected = false;
        battleAni.SetActive(false);
    }

}
