/*
 * Opens a spell-picking panel, loads the player's spells from the server and hands the chosen
 * spell to a caller-supplied callback. Show stores the callback, finds the grid adaptor once,
 * activates the panel and starts DoGetData. A successful reply is turned into ArenaSpell objects,
 * skipping spell ids already listed by ArenaDefense, then wrapped as ArenaPickSpellData and passed
 * to the adaptor. Each row's click comes back through OnSpellClicked to the stored callback; Hide
 * clears that callback and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ArenaPickSpellSelect : MonoBehaviour
{
    private ArenaPickSpellAdaptor mAdaptor;
    private bool isloaded;
    private Action<ArenaSpell> CallbackSpellSelect;
    private List<ArenaSpell> arraySpells = new List<ArenaSpell>();
    public GameObject sceneSpell;
    public GameObject passCanvas;
    private SwitchScene switchScene;
    private ArenaHome arenaHome;
    private ArenaDefense arenaDef;

    /// <summary>
    /// ArenaHome, ArenaDefense and SwitchScene are all taken from this GameObject and must be
    /// present before GetData runs.
    /// </summary>
    void Start()
    {
        arenaHome = GetComponent<ArenaHome>();
        arenaDef = GetComponent<ArenaDefense>();
        switchScene = GetComponent<SwitchScene>();
    }

    void Update()
    {

    }

    public void GetData()
    {
        StartCoroutine(DoGetData());
    }

    IEnumerator DoGetData()
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/thearena/spells/getspells.php";
        string url = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        GameObject sp = null;
        sp = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest req1 = UnityWebRequest.Post(url, form);
        req1.timeout = PlayerStatus.TIMEOUT;
        yield return req1.Send();
        FMessageBox.mb.EndSpinner(sp);
        // True only when the reply's error field equals success; otherwise no list is built.
        bool can = false;
        if (!req1.isError)
        {
            string www = req1.downloadHandler.text;
            LitJson.JsonData dict = null;
            try
            {
                dict = LitJson.JsonMapper.ToObject(www);
                if (FMessageBox.mb.JsonDataContainsKey(dict, "error"))
                {
                    string error = (string)dict["error"];
                    switch (error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(www);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;
                        case "server_error":
                            string s_title = dict["s_title"].ToString();
                            string s_text = dict["s_text"].ToString();
                            string s_control = dict["s_control"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, (string t) =>
                            {
                                if (s_control.Equals("1"))
                                {
                                    switchScene.OpenScene("sceneHome");
                                }
                            });
                            break;
                        case "success":
                            can = true;
                            break;
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string t) =>
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string t) =>
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + e);
            }
            if (can)
            {
                LitJson.JsonData mData = dict["spells"];
                // Cleared so each load replaces, rather than appends to, the previous results.
                arraySpells.Clear();
                FSpellInfo mSpells = new FSpellInfo();
                for (int i = 0; i < mData.Count; i++)
                {
                    // id becomes the instance's spell_uid; spell_id is what the defense filter and
                    // FSpellInfo.GetSpell are keyed on.
                    string uid_spell = mData[i]["id"].ToString();
                    string id = mData[i]["spell_id"].ToString();

                    // Every record whose spell_id already appears in the defense list is left out,
                    // so two owned copies of an id already placed are both skipped.
                    if (arenaDef.GetListSpellIds().Contains(id))
                    {
                        continue;
                    }

                    string level = mData[i]["level"].ToString();
                    // level must be an integer string; the parsed value is both passed to GetSpell
                    // and written onto the spell.
                    int plevel = int.Parse(level);
                    ArenaSpell mSpell = mSpells.GetSpell(id, plevel);
                    mSpell.spell_uid = uid_spell;
                    mSpell.spellLevel = plevel;
                    mSpell.icon = CardManager.cardManager.getFSpellSprite(mSpell.SpellId);

                    arraySpells.Add(mSpell);
                }

                AddNewCardData(arraySpells);
            }
        }
        else
        {
            GameOffManage.gamemanage.OnHostError();
        }
    }

    public void OnSpellClicked(ArenaSpell pSpell)
    {
        // Requires Show to have stored a callback; Hide resets it to null.
        CallbackSpellSelect(pSpell);
    }

    public void Show(Action<ArenaSpell> pCallbackCardSelect)
    {
        CallbackSpellSelect = pCallbackCardSelect;
        // The adaptor is looked up once, on the mGridView child of sceneSpell, and reused on later
        // Shows.
        if (mAdaptor == null)
        {
            mAdaptor = sceneSpell.transform.Find("mGridView").GetComponent<ArenaPickSpellAdaptor>();
        }
        sceneSpell.SetActive(true);
        GetData();
    }

    public void Hide()
    {
        CallbackSpellSelect = null;
        sceneSpell.SetActive(false);
    }

    /// <summary>
    /// Asks the ArenaDefense returned by ArenaHome whether this spell instance is in use; rows call
    /// it to show their used overlay.
    /// </summary>
    public bool isUsed(string pSpell_uid)
    {
        return arenaHome.GetArenaDefense().isUsed(pSpell_uid);
    }

    private void AddNewCardData(List<ArenaSpell> pData)
    {
        List<System.Object> mData = new List<System.Object>();
        // Asset cleanup runs before the new list is built and handed to the adaptor.
        FastLinks.fastLink.CleanUnusedAssets();
        foreach (ArenaSpell item in pData)
        {
            ArenaPickSpellData mdata = new ArenaPickSpellData();
            item.icon = CardManager.cardManager.getFSpellSprite(item.SpellId);
            mdata.spell = item;
            mData.Add(mdata);
        }

        // Each spell is wrapped in ArenaPickSpellData, the type ArenaPickSpellDesign.SetData casts
        // to.
        mAdaptor.AddData(mData);
    }

    private void RemoveItem(System.Object pOb)
    { 
        mAdaptor.RemoveItem(pOb);
    }

    private void RefreshList()
    {
        mAdaptor.RefreshCards();
    }
}
