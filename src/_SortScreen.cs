/*
 * Runs a sort popup with two button groups: a main sort option (attack or defence order, or an
 * element) and a rarity option. The overlay in the Rare group is active except when an element
 * option is chosen. Start finds every button by fixed child names under pSORTSCREEN/con, wires its
 * click and marks the buttons for the current selected and selected_rare. For those initial marks
 * to match, AddListener must run before Start. Apply passes both choices to the ISetSortType
 * listener and destroys the popup; Cancel destroys it without notifying anyone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class _SortScreen : MonoBehaviour
{
    public GameObject pSORTSCREEN;
    public Sprite spriteUnChecked;
    public Sprite spriteChecked;

    /// <summary>
    /// Lists used to reset every button in a group to the unchecked sprite.
    /// </summary>
    List<Button> arrayButton = new List<Button>();
    List<Button> arrayButtonRare = new List<Button>();

    /// <summary>
    /// Map from option string to button, used only in Start to mark the initial choices.
    /// </summary>
    private Dictionary<string, Button> dicButtons = new Dictionary<string, Button>();
    private Dictionary<string, Button> dicButtonsRare = new Dictionary<string, Button>();

    /// <summary>
    /// The defaults "none" and "x" match no key in the maps, so without AddListener no button
    /// starts checked. selected_rare also becomes "na" when a non-element option is chosen.
    /// </summary>
    private string selected = "none";
    private string selected_rare = "x";

    private GameObject obRareOverlay;

    /// <summary>
    /// Listener that receives the choices; it is set to null on both Apply and Cancel.
    /// </summary>
    public ISetSortType st;

    void Start()
    {
        if (pSORTSCREEN == null)
        {
            throw new System.Exception("pSORTSCREEN is null");
        }

        if (spriteUnChecked == null)
        {
            throw new System.Exception("spriteUnChecked is null");
        }

        if (spriteChecked == null)
        {
            throw new System.Exception("spriteChecked is null");
        }

        // If any of these named children is missing, Find returns null and reading .gameObject
        // throws.
        GameObject con = pSORTSCREEN.transform.Find("con").gameObject;
        GameObject groupMain = con.transform.Find("Others").gameObject;
        GameObject groupRare = con.transform.Find("Rare").gameObject;
        GameObject itembottom = con.transform.Find("BOTTOMBAR").gameObject;
        obRareOverlay = groupRare.transform.Find("overlay").gameObject;

        //ATK HIGH -> LOW
        Button ButtonAtkHighLow = groupMain.transform.Find("ButtonAtkHighLow").GetComponent<Button>();

        //ATK LOW -> HIGH
        Button ButtonAtkLowHigh = groupMain.transform.Find("ButtonAtkLowHigh").GetComponent<Button>();

        //DEF HIGH -> LOW
        Button ButtonDefHighLow = groupMain.transform.Find("ButtonDefHighLow").GetComponent<Button>();

        //DEF LOW -> HIGH
        Button ButtonDefLowHigh = groupMain.transform.Find("ButtonDefLowHigh").GetComponent<Button>();

        //FIRE
        Button ButtonElementFire = groupMain.transform.Find("ButtonElementFire").GetComponent<Button>();

        //WATER
        Button ButtonElementWater = groupMain.transform.Find("ButtonElementWater").GetComponent<Button>();

        //WIND
        Button ButtonElementWind = groupMain.transform.Find("ButtonElementWind").GetComponent<Button>();

        //COMMON (C)
        Button ButtonC = groupRare.transform.Find("ButtonC").GetComponent<Button>();

        //UNCOMMON (UC)
        Button ButtonUC = groupRare.transform.Find("ButtonUC").GetComponent<Button>();

        //RARE (R)
        Button ButtonR = groupRare.transform.Find("ButtonR").GetComponent<Button>();

        //HOLORARE (HR)
        Button ButtonHR = groupRare.transform.Find("ButtonHR").GetComponent<Button>();

        //SUPERRARE (SR)
        Button ButtonSR = groupRare.transform.Find("ButtonSR").GetComponent<Button>();

        //MYTHRARE (MR)
        Button ButtonMR = groupRare.transform.Find("ButtonMR").GetComponent<Button>();

        Button ButtonCancel = itembottom.transform.Find("ButtonCancel").GetComponent<Button>();
        Button ButtonApply = itembottom.transform.Find("ButtonApply").GetComponent<Button>();

        //NON RARE
        ButtonAtkHighLow.onClick.AddListener(delegate
        {
            SORT_SetSortType(ButtonAtkHighLow, "sort_atk_highlow");
        });

        ButtonAtkLowHigh.onClick.AddListener(delegate
        {
            SORT_SetSortType(ButtonAtkLowHigh, "sort_atk_lowhigh");
        });

        ButtonDefHighLow.onClick.AddListener(delegate
        {
            SORT_SetSortType(ButtonDefHighLow, "sort_def_highlow");
        });

        ButtonDefLowHigh.onClick.AddListener(delegate
        {
            SORT_SetSortType(ButtonDefLowHigh, "sort_def_lowhigh");
        });

        ButtonElementFire.onClick.AddListener(delegate
        {
            SORT_SetSortType(ButtonElementFire, "sort_element_fire");
        });

        ButtonElementWater.onClick.AddListener(delegate
        {
            SORT_SetSortType(ButtonElementWater, "sort_element_water");
        });

        ButtonElementWind.onClick.AddListener(delegate
        {
            SORT_SetSortType(ButtonElementWind, "sort_element_wind");
        });

        /** RARE BUTTONS */
        ButtonC.onClick.AddListener(delegate
        {
            SORT_SetSortRareType(ButtonC, "sort_rare_c");
        });

        ButtonUC.onClick.AddListener(delegate
        {
            SORT_SetSortRareType(ButtonUC, "sort_rare_uc");
        });

        ButtonR.onClick.AddListener(delegate
        {
            SORT_SetSortRareType(ButtonR, "sort_rare_r");
        });

        ButtonHR.onClick.AddListener(delegate
        {
            SORT_SetSortRareType(ButtonHR, "sort_rare_hr");
        });

        ButtonSR.onClick.AddListener(delegate
        {
            SORT_SetSortRareType(ButtonSR, "sort_rare_sr");
        });

        ButtonMR.onClick.AddListener(delegate
        {
            SORT_SetSortRareType(ButtonMR, "sort_rare_mr");
        });

        /** END RARE BUTTON */

        ButtonApply.onClick.AddListener(delegate
        {
            SORT_Apply(pSORTSCREEN);
        });

        ButtonCancel.onClick.AddListener(delegate
        {
            SORT_Cancel(pSORTSCREEN);
        });

        //ADD TO LIST
        arrayButton.Add(ButtonAtkHighLow);
        arrayButton.Add(ButtonAtkLowHigh);
        arrayButton.Add(ButtonDefHighLow);
        arrayButton.Add(ButtonDefLowHigh);
        arrayButton.Add(ButtonElementFire);
        arrayButton.Add(ButtonElementWater);
        arrayButton.Add(ButtonElementWind);

        /** Add rare to list */
        arrayButtonRare.Add(ButtonC);
        arrayButtonRare.Add(ButtonUC);
        arrayButtonRare.Add(ButtonR);
        arrayButtonRare.Add(ButtonHR);
        arrayButtonRare.Add(ButtonSR);
        arrayButtonRare.Add(ButtonMR);

        // Clears the main group and shows the overlay before the initial marks are applied.
        // SORT_SelectedNormal hides the overlay again if the initial option is an element.
        SORT_ClearButtons();
        obRareOverlay.gameObject.SetActive(true);

        //dictionary keys to pair 
        dicButtons.Add("sort_atk_highlow", ButtonAtkHighLow);
        dicButtons.Add("sort_atk_lowhigh", ButtonAtkLowHigh);
        dicButtons.Add("sort_def_highlow", ButtonDefHighLow);
        dicButtons.Add("sort_def_lowhigh", ButtonDefLowHigh);
        dicButtons.Add("sort_element_fire", ButtonElementFire);
        dicButtons.Add("sort_element_water", ButtonElementWater);
        dicButtons.Add("sort_element_wind", ButtonElementWind);

        /** dics rare keys */
        dicButtonsRare.Add("sort_rare_c", ButtonC);
        dicButtonsRare.Add("sort_rare_uc", ButtonUC);
        dicButtonsRare.Add("sort_rare_r", ButtonR);
        dicButtonsRare.Add("sort_rare_hr", ButtonHR);
        dicButtonsRare.Add("sort_rare_sr", ButtonSR);
        dicButtonsRare.Add("sort_rare_mr", ButtonMR);

        /** sort normal */
        SORT_SelectedNormal(dicButtons, selected);
        SORT_SelectedRare(dicButtonsRare, selected_rare);
    }

    /// <summary>
    /// Hides the overlay for the three element options, then checks the button mapped to pName. A
    /// name not in the map, such as "none", leaves every button unchecked.
    /// </summary>
    void SORT_SelectedNormal(Dictionary<string, Button> data, string pName)
    {
        if (pName.Equals("sort_element_fire"))
        {
            obRareOverlay.gameObject.SetActive(false);
        }

        if (pName.Equals("sort_element_water"))
        {
            obRareOverlay.gameObject.SetActive(false);
        }

        if (pName.Equals("sort_element_wind"))
        {
            obRareOverlay.gameObject.SetActive(false);
        }

        Button button = null;
        bool isFound = data.TryGetValue(pName, out button);

        if (button)
        {
            Image image = button.GetComponent<Image>();
            image.sprite = spriteChecked;
        }
    }

    void SORT_SelectedRare(Dictionary<string, Button> data, string pName)
    {
        Button button = null;
        bool isFound = data.TryGetValue(pName, out button);

        if (button)
        {
            Image image = button.GetComponent<Image>();
            image.sprite = spriteChecked;
        }
    }

    /// <summary>
    /// Sends the current main and rarity choices to the listener, or only logs if none is set. In
    /// either case the popup is destroyed.
    /// </summary>
    void SORT_Apply(GameObject pGameObject)
    {
        if (st != null)
        {
            st.OnApplySort(selected, selected_rare);
        }else{
            Debug.Log("Failed to apply sort, no listner was set");
        }

        st = null;
        Destroy(pGameObject);
    }

    void SORT_Cancel(GameObject pGameObject)
    {
        st = null;
        Destroy(pGameObject);
    }

    void SORT_ClearButtons()
    {
        foreach (Button b in arrayButton)
        {
            Image image = b.GetComponent<Image>();
            image.sprite = spriteUnChecked;
        }
    }

    void SORT_ClearButtonsRare()
    {
        foreach (Button b in arrayButtonRare)
        {
            Image image = b.GetComponent<Image>();
            image.sprite = spriteUnChecked;
        }
    }

    /// <summary>
    /// Checks only the clicked button. For an element option the current rarity choice is kept. For
    /// any other option, for example "sort_atk_highlow" after "sort_rare_sr", selected_rare becomes
    /// "na" and every rarity button is unchecked. The listener hears each click through
    /// OnSortSelected, before Apply.
    /// </summary>
    void SORT_SetSortType(Button pButton, string pValue)
    {
        SORT_ClearButtons();
        Image image = pButton.GetComponent<Image>();
        image.sprite = spriteChecked;
        // The overlay is shown first and hidden again below only for the three element options.
        obRareOverlay.gameObject.SetActive(true);

        if (pValue.Equals("sort_element_fire"))
        {
            obRareOverlay.gameObject.SetActive(false);
        }
        else if (pValue.Equals("sort_element_water"))
        {
            obRareOverlay.gameObject.SetActive(false);
        }
        else if (pValue.Equals("sort_element_wind"))
        {
            obRareOverlay.gameObject.SetActive(false);
        }
        else
        {
            selected_rare = "na";
            SORT_ClearButtonsRare();
        }

        selected = pValue;

        if (st != null)
        {
            st.OnSortSelected(pValue, selected_rare);
        }
    }

    /// <summary>
    /// A rarity click only updates selected_rare and its button's sprite; the listener learns of it
    /// only on Apply.
    /// </summary>
    void SORT_SetSortRareType(Button pButton, string pValue)
    {
        SORT_ClearButtonsRare();

        Image image = pButton.GetComponent<Image>();
        image.sprite = spriteChecked;
        selected_rare = pValue;
    }

    /// <summary>
    /// Stores the listener and the starting choices; it does not redraw the buttons, which Start
    /// does from these values.
    /// </summary>
    public void AddListener(ISetSortType pSt, string pSelected, string pRareSelected)
    {
        st = pSt;
        selected_rare = pRareSelected;
        selected = pSelected;
    }

    /// <summary>
    /// OnSortSelected fires on every main-option click; OnApplySort fires once, when Apply is
    /// pressed.
    /// </summary>
    public interface ISetSortType
    {
        void OnApplySort(string vSelected, string vRareSelected);
        void OnSortSelected(string pString, string vRareSelected);
    }
}
