/*
 * Loads the store's package list from the server, builds one row per package from a template, and
 * runs the buy flow for a selected row. The list arrives as base64 JSON and becomes FStoreItemData
 * rows under scrollPackage. A row click opens a preview whose buy button hands the pack id to the
 * in-app purchase helper, and the purchase data is then posted back for server verification. On
 * verified success the preview closes and the list is fetched again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using TMPro;

public class FStoreHome : MonoBehaviour
{
	public GameObject passCanvas;

	public GameObject rowDesign;

	public GameObject scenePreview;

	public GameObject tabGems;

	public GameObject tabPackage;

	public GameObject scrollGems;

	public GameObject scrollPackage;

	public Button btnGems;

	public Button btnPackage;

    public SwitchScene switchScene;

	public Sprite spGrowth1;

	public Sprite spGrowth2;

	public Sprite spGrowth3;

	public Sprite spDaily1;

	public Sprite spDaily2;

	public Sprite spDaily3;

	public Sprite spWeekly1;

	public Sprite spWeekly2;

	public Sprite spMonthy1;

	public Sprite spMonthy2;

	public Sprite spUnlimited1;

	static Dictionary<string, int> ame;

	/// <summary>
	/// Rows created by the last LoadPackages call; they are destroyed before a new list is built so
	/// rows do not pile up across reloads.
	/// </summary>
	private List<GameObject> arrayOb = new List<GameObject>();
	// Use this for initialization
	void Start()
	{
        switchScene = GetComponent<SwitchScene>();
        rowDesign.SetActive(false);
		ShowPackages();
	}

	public void ShowPackages()
	{
		GetPackagesData();
	}

	void GetPackagesData()
	{ 
        StartCoroutine(DoGetPackagesData());
	}

 	/// <summary>
 	/// Shows a spinner over passCanvas while the request runs and removes it as soon as the request
 	/// returns, before any result is checked.
 	/// </summary>
 	IEnumerator DoGetPackagesData()
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;

		string host = "/secure_api/market/getdata.php";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("device", EW.GetDeviceName());

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
  
		// Only a response whose "error" field equals "success" sets this; a response with no
		// "error" key shows nothing and loads nothing.
		bool isSuccss = false;

		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		else
		{
			string rs = www.downloadHandler.text;
			JsonData mdata = null;
			try 
			{
				mdata = JsonMapper.ToObject(rs);
				if (FMessageBox.mb.JsonDataContainsKey(mdata, "error"))
				{
					string error = (string)mdata["error"];
					switch (error)
					{
						case "invaild_user":
							GameOffManage.gamemanage.OnLoginInvaild(rs);
							break;
						case "no_access":
							FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
							break;
						// The server supplies the message text; when s_control is "1", dismissing
						// the box returns to the home scene, otherwise the player stays in the
						// store.
						case "server_error":
							string stitle = mdata["s_title"].ToString();
							string stext = mdata["s_text"].ToString();
                            string s_control = mdata["s_control"].ToString(); 
							FMessageBox.mb.Show_MessageBoxInfo(stitle, stext, passCanvas, delegate (string a) {
                                if(s_control.Equals("1"))
                                {
                                    switchScene.OpenScene("sceneHome");
                                }
                            });
							break;
						case "success":
							isSuccss = true;
							break;
						default:
							FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error connecting to server, try again?", passCanvas);
							break;
					}
				}
			}
			catch(System.Exception ews)
			{
				// Any exception from parsing or reading the fields above lands here and leaves
				// isSuccss false, so no rows are rebuilt.
				FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error connecting to server, try again?", passCanvas);
				Debug.Log("expection: " + ews.ToString());
			}
			if (isSuccss)
			{
                // The package list comes as base64 text inside "data"; it is decoded and parsed
                // into a JSON array that LoadPackages indexes by position.
                string data = mdata["data"].ToString();
                string jsonString = FMessageBox.mb.GetDecodeBase64(data);
                JsonData mArrData = JsonMapper.ToObject(jsonString);
                 
				LoadPackages(mArrData);
			}
		}
	}

	/// <summary>
	/// An empty array returns before anything is destroyed, so the rows from the last load stay on
	/// screen. Otherwise each entry fills a clone of the template that is parented under
	/// scrollPackage.
	/// </summary>
	public void LoadPackages(JsonData mData)
	{
		if(mData.Count <=0)
		{
			return;
		}
		foreach (GameObject oldOb in arrayOb)
		{
			Destroy(oldOb);
		}
		arrayOb.Clear();

		for (int j = 0; j < mData.Count; j++)
		{
            // Every entry needs packid, packTitle, packprice, packinfo, amount and subtitle;
            // amount must be integer text, e.g. "5", or int.Parse throws.
            string packid = mData[j]["packid"].ToString(); 
            string packTitle = mData[j]["packTitle"].ToString();
            string packprice = mData[j]["packprice"].ToString();
            string sinfo = mData[j]["packinfo"].ToString();
            int iAmmount = int.Parse(mData[j]["amount"].ToString());
            string subtitle = mData[j]["subtitle"].ToString();

            GameObject ob = Object.Instantiate(rowDesign);
			ob.SetActive(true);

			FStoreItemData sc = ob.transform.GetComponent<FStoreItemData>();

			// mStart comes first so the row's click can reach OnItemClick on this store.
			sc.mStart(this);
            sc.SetPackID(packid);
			sc.SetPackInfo(sinfo);
                   
            sc.SetPackPrice(packprice);
            sc.SetPackTitle(packTitle);
            sc.SetInnerHeading(subtitle);
            sc.SetPackAmount(iAmmount);

			// Pack ids match without regard to case, e.g. "DailyPack2" picks spDaily2; an id not
			// listed gets a null sprite.
			Sprite spIcon = null;
			//assign icon
            switch (packid.ToLower())
			{
				case "growthpack1":
					spIcon = spGrowth1;
					break;
				case "growthpack2":
					spIcon = spGrowth2;
					break;
				case "growthpack3":
					spIcon = spGrowth3;
					break;
				case "dailypack1":
					spIcon = spDaily1;
					break;
				case "dailypack2":
					spIcon = spDaily2;
					break;
				case "dailypack3":
					spIcon = spDaily3;
					break;
				case "weeklypack1":
					spIcon = spWeekly1;
					break;
				case "weeklypack2":
					spIcon = spWeekly2;
					break;
				case "monthlypack1":
					spIcon = spMonthy1;
					break;
				case "monthlypack2":
					spIcon = spMonthy2;
					break;
				case "unlimitedpack1":
					spIcon = spUnlimited1;
					break;
				default:
					break;
			}

			sc.SetIcon(spIcon);

			// Passing false keeps the clone's local position, rotation and scale instead of
			// preserving its world position.
			ob.transform.SetParent(scrollPackage.transform, false);
			arrayOb.Add(ob);
		}
	}

	public void OnItemClick(FStoreItemData pItem)
	{
		Debug.Log("Item clicked: " + pItem.GetPackID());
		ShowBuyPreview(pItem);
	}

	/// <summary>
	/// Builds a new preview from the scenePreview template and finds its parts by fixed child
	/// paths, so renaming those children breaks the lookups. Each call makes a separate preview;
	/// the close button destroys it, and so does a verified purchase.
	/// </summary>
	void ShowBuyPreview(FStoreItemData pSc)
	{
		GameObject ob = Object.Instantiate(scenePreview);
		ob.SetActive(true);

		Button btnBuy = ob.transform.Find("content/ButtonBuy").GetComponent<Button>();
		Button btnX = ob.transform.Find("content/ButtonX").GetComponent<Button>();

		Image icon = ob.transform.Find("content/icon").GetComponent<Image>();
		TextMeshProUGUI tPrice = btnBuy.gameObject.transform.Find("text").GetComponent<TextMeshProUGUI> ();
		TextMeshProUGUI tTitle = ob.transform.Find("content/header/textTitle").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI tInfo = ob.transform.Find("content/con/textBody").GetComponent<TextMeshProUGUI>();

		btnBuy.onClick.RemoveAllListeners();
		btnBuy.onClick.AddListener(() =>
			{
                // DoBuyPack reports the purchase data through the first delegate and an error
                // message through the second; only the data path goes on to server verification,
                // with this preview passed along.
                FMessageBox.mb.inapp.DoBuyPack(pSc.GetPackID(), delegate (string sucess)
                {
                    DoVerifyPurchase(sucess, ob);
                }, delegate (string fail)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", fail, passCanvas);
                });
			});

		btnX.onClick.AddListener(() =>
			{
				Destroy(ob);
			});
		 
		icon.sprite = pSc.icon.sprite;
		tPrice.text = pSc.GetPackPrice();
		tTitle.text = pSc.GetPackTitle();
		tInfo.text = pSc.GetPackInfo(); 

		// A pack with amount zero or less can still be previewed, but its buy button is hidden.
		if(pSc.GetPackAmount() <= 0)
		{
			btnBuy.gameObject.SetActive(false);
		}

		ob.transform.SetParent(passCanvas.transform, false);
	}

    public void DoVerifyPurchase(string pData, GameObject pPreview)
    {
        StartCoroutine(IpaPurchase(pData, pPreview));
    }

 	/// <summary>
 	/// Posts the purchase data with the session to the verification endpoint; a network error stops
 	/// here. The reply's "error" field carries the status, and "success" also carries a msg to
 	/// show.
 	/// </summary>
 	public IEnumerator IpaPurchase(string pData, GameObject pPreview)
	{
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
        string errorServer = "server_error";

		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;

		string host = "/secure_api/thestore/ipa_process_packs.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("token", token);
		form.AddField("userid", uid);
		form.AddField("data", pData); 

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);

		if (www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}
		JsonData mdata = null;
		try
		{
			mdata = JsonMapper.ToObject(www.downloadHandler.text);
			if (FMessageBox.mb.JsonDataContainsKey(mdata, "error"))
			{
				string error = (string)mdata["error"];	
				if (error == errorInvaildUser)
				{
					GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
				}
                else if (error == errorServer)
                {
                    string mTitle = mdata["s_title"].ToString();
                    string mText = mdata["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(mTitle, mText, passCanvas);
                }
				else if (error == errorNoAccess)
				{
					FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a problem, press to continue", passCanvas, delegate (string a)
						{ 
							switchScene.OpenScene("sceneHome");
						});
				} 
				else if (error == successSuccess)
				{ 
					// On success the preview closes and the list is requested again, so the bought
					// pack's amount and buy button reflect the server's new state.
					string mMsg = mdata["msg"].ToString();
					Destroy(pPreview);
					GetPackagesData();
					FMessageBox.mb.Show_MessageBoxInfo("Success", mMsg, passCanvas);
				}
				else
				{
					FMessageBox.mb.Show_MessageBoxInfo("Error", "" + www.downloadHandler.text, passCanvas, delegate (string a)
						{ 
							switchScene.OpenScene("sceneHome");
						});
				}
			}
		} 
		catch(System.Exception ex)
		{
			FMessageBox.mb.Show_MessageBoxInfo("Error", "Network error, press ok to continue" + www.downloadHandler.text, passCanvas, delegate (string a)
				{ 
					switchScene.OpenScene("sceneHome");
				});
			
			Debug.Log("err: " + ex.ToString());
		}
	}
}
