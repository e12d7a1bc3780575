/*
 * Loads the player's battle report from the server and fills a scrolling list with one row per
 * entry. Start checks the two required references and calls Fetchdata, whose coroutine sends a GET
 * request, shows a spinner while it runs and passes the response text to processData. processData
 * either turns an error field into a message box or hands the parsed JSON array to
 * processListData. processListData instantiates and fills one prefab row per element and parents
 * it under scrollBody. It then resizes scrollBody through setListLayout, using the shared
 * item_count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;




    public class _BattleLogLoad : MonoBehaviour {

        public RectTransform scrollBody;

        public GameObject passLogItemPrefab;
        /// <summary>
        /// Number of rows added by the latest processListData call; setListLayout multiplies it by
        /// rowH.
        /// </summary>
        int item_count = 0;
        public GameObject passCanvas;
        SwitchScene switchScene;
		
		/// <summary>
		/// Fixed height of one row in the scroll body's units; 5 rows give a body height of 860.
		/// </summary>
		float rowH = 172f;



        // Use this for initialization
        void Start () {

        // Both references are used on every successful load, so a missing one stops Start before
        // any request is made.
        if(passLogItemPrefab == null)
        {
            throw new Exception("Please provide prefab for passLogItemPrefab");
        }

        if(scrollBody == null)
        {
            throw new Exception("Scroll body is null, please set!");

        }
                    switchScene = GetComponent<SwitchScene>();

        Fetchdata();
    }


        public void Fetchdata()
        {
            StartCoroutine(GetData());
        }

        IEnumerator GetData()
        {
            // get the data from the server first

            string uid = "" + FastDataManager.fastData.USERGAMEID;
            string token = FastDataManager.fastData.SESSION;

        
        
        string host = "/secure_api/thebattle/report/view_battle_report.php?";


        string hostPath = FastLinks.fastLink.HOST + host + "cmd=true"+"&userid="+ uid+"&token="+token;

        var ob_spinner = FMessageBox.mb.ShowSpinner(this.passCanvas);

            UnityWebRequest www2 = UnityWebRequest.Get(hostPath);
            www2.timeout = PlayerStatus.TIMEOUT;
            // The spinner is ended right after the request returns, before the error check, so it
            // is removed whether the request failed or not.
            yield return www2.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);


        // A transport failure shows the generic host error and stops here; the body is not parsed.
        if (www2.isError)
            {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, this.passCanvas, null);


            yield break;
            }

            var receive = www2.downloadHandler.text;
            processData(receive);
        }

        /// <summary>
        /// Every parse or lookup failure lands in the catch below and shows the generic host error.
        /// This includes the exception rethrown from processListData, so rows created before the
        /// failure stay in the list.
        /// </summary>
        void processData(string pJsonData)
        {
            string ErrorServerError = "server_error";
            string ErrorInvalidUser = "invaild_user";
            string ErrorNoAccess = "no_access";

            JsonData mData = null;


            try
            {
                mData = JsonMapper.ToObject(pJsonData);

            // A top-level error key means the call failed; only the server_error case reads its
            // own title and body, from s_title and s_text in the response.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string e = (string)mData["error"];

                if (e == ErrorInvalidUser)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle, DataErrors.dataError.ErrorInvaildBody, this.passCanvas, null);
                            return;
                    }
                    else if (e == ErrorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,this.passCanvas, null);
                            return;
                    }
                    else if (e == ErrorServerError)
                    {
                        string title = mData["s_title"].ToString();
                        string body = mData["s_text"].ToString();
                        
                        FMessageBox.mb.Show_MessageBoxInfo(title, body, this.passCanvas, null);
                        return;
                    }
                    else
                {
                    // Any error value not matched above falls back to the generic host error.
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, this.passCanvas, null);
                        return;

                    }
            }
            else
            {
                    
                    // Without an error key, the root is treated as an array of report entries, one
                    // row each.
                    processListData(mData);
                }


            }
            catch (Exception ex)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, this.passCanvas, null);

                Debug.Log("expection: " + ex.ToString());
            }
        }

        void processListData(JsonData mData)
        {
            // Counting restarts at zero, so the height set afterwards covers only the rows added
            // in this call; rows already under scrollBody are left in place.
            item_count = 0;

        for (int i = 0; i < mData.Count; i++)
            {

                GameObject newObj;


                // Each row is a fresh copy of the prefab, activated so it shows even when the
                // prefab itself is inactive.
                newObj = Instantiate(passLogItemPrefab) as GameObject;
                newObj.SetActive(true);


                Image imgCard = null;
                TextMeshProUGUI textName;
                
                TextMeshProUGUI textFP;
                TextMeshProUGUI textMp;
                TextMeshProUGUI textRank;
                TextMeshProUGUI textAtk;
                TextMeshProUGUI textSupport;

                try
                {

                    // Child lookups are by exact name. A missing child makes Find return null and
                    // GetComponent throw, which is rethrown below and ends the whole list load.
                    imgCard = newObj.transform.Find("CardImage").GetComponent<Image>();
                    textName = newObj.transform.Find("textName").GetComponent<TextMeshProUGUI>();
                    
                    textFP = newObj.transform.Find("textFp").GetComponent<TextMeshProUGUI>();
                    textMp = newObj.transform.Find("textMp").GetComponent<TextMeshProUGUI>();
                    textRank = newObj.transform.Find("textRank").GetComponent<TextMeshProUGUI>();
                    textAtk = newObj.transform.Find("textAtk").GetComponent<TextMeshProUGUI>();
                    textSupport = newObj.transform.Find("textSupport").GetComponent<TextMeshProUGUI>();
                }
                catch (Exception ex)
                {
                    Debug.Log("Failed to get some text objects!" + ex.ToString());
                    throw new Exception("Trying to find objects not inside the view");
                }




                // Concatenating with an empty string turns each JsonData value into its text form,
                // so numeric fields such as rank or atk become display strings.
                string img = "" + mData[i]["img_path"];
                string name = "" + mData[i]["name"];
                string rank = "" + mData[i]["rank"];
                string mp = "" + mData[i]["mp"];
                string fp = "" + mData[i]["fp"];
                string atk = "" + mData[i]["atk"];
                string sup = "" + mData[i]["sups"];


                textName.text = "" + name;
                textRank.text = "" + rank;
                textMp.text = "" + mp;
                textFP.text = "" + fp;
                textAtk.text = "" + atk;
                textSupport.text = "" + sup;

            // The card sprite is looked up by the entry's img_path through the card manager.
            Sprite photo_img =  CardManager.cardManager.getFCardSprite(img);
            imgCard.sprite = photo_img;

                item_count++;

                // worldPositionStays is false, so the row keeps the prefab's local position,
                // rotation and scale under the scroll body instead of being adjusted to hold its
                // world placement.
                newObj.transform.SetParent(scrollBody.transform, false);


            }

            setListLayout();



        }

        void setListLayout()
        {
            // Height grows linearly with the row count while the width is preserved; 3 rows give
            // 516.
            float newH = item_count * rowH;

            scrollBody.sizeDelta = new Vector2(scrollBody.sizeDelta.x, newH);

        }



    }
