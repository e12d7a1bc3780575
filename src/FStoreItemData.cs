/*
 * One store row: keeps a pack's id, title, price, info and amount, mirrors title and price into
 * its labels, and sends clicks back to the FStoreHome given through mStart, which must be set
 * before OnClick runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FStoreItemData : MonoBehaviour
{
	public Image icon;

	public TextMeshProUGUI textPrice;

	public TextMeshProUGUI textTitle;

	public TextMeshProUGUI textAmount;

	public TextMeshProUGUI textInnerTitle;

	public GameObject innerHeading;

	public Button btnBuy;

	private string packid;
	private string packTitle;
	private string packPrice;
	private string packinfo;
	private int packamount;

	private FStoreHome storeHome;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void mStart(FStoreHome pV)
	{
		this.storeHome = pV;
	}

	public void SetIcon(Sprite pVal)
	{
		icon.sprite = pVal;
	}

	public void SetPackID(string pVal)
	{
		packid = pVal;
	}

	public string GetPackID()
	{
		return packid;
	}

	public void SetPackTitle(string pVal)
	{
		packTitle = pVal;
		textTitle.text = packTitle;
	}

	public string GetPackTitle()
	{
		return packTitle;
	}

	public void SetPackPrice(string pVal)
	{
		packPrice = pVal;
		textPrice.text = packPrice;
	}

	public string GetPackPrice()
	{
		return packPrice;
	}

	public void SetPackInfo(string pVal)
	{
		packinfo = pVal;
	}

	public string GetPackInfo()
	{
		return packinfo;
	}

	/// <summary>
	/// An amount above zero makes the buy button interactable; zero or less leaves the button as it
	/// was.
	/// </summary>
	public void SetPackAmount(int pVal)
	{
		packamount = pVal;
		if(packamount <= 0)
		{ 
		}
		else
		{
			btnBuy.interactable = true;
		}
	}

	public int GetPackAmount()
	{
		return packamount;
	}

	/// <summary>
	/// Text shorter than three characters hides the heading, e.g. "" or "--", while "New" shows it;
	/// a null value throws at Length.
	/// </summary>
	public void SetInnerHeading(string pVal)
	{
		textInnerTitle.text = pVal;
		if (pVal.Length < 3)
		{
			innerHeading.SetActive(false);
		}
		else
		{
			innerHeading.SetActive(true);
			textInnerTitle.text = pVal;
		}
	}

	public void OnClick()
	{
		storeHome.OnItemClick(this);
	}
}
