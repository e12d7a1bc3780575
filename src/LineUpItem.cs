/*
 * Holds one line-up entry's fields, filled in by code at runtime, and renders them into the row's
 * two texts with rich-text colour tags.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineUpItem : MonoBehaviour
{
    public Text textName;
    public Text textRole;
    //record
    [System.NonSerialized]
    public string id = "";
    [System.NonSerialized]
    public string role = "";
    [System.NonSerialized]
    public string m_name = "";
    [System.NonSerialized]
    public string atk = "";
    [System.NonSerialized]
    public string def = "";

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// For name Bolt, atk 30 and def 12 the name line renders as "Bolt( ATK: 30 DEF: 12)".
    /// </summary>
    public void SetTexts ()
    {
        textRole.text = "Role: <color=#008000ff>" + role + "</color>";
        textName.text = "" + m_name + "( <color=#ffa500ff>ATK:</color> " + atk + "<color=#ffa500ff> DEF:</color> " + def + ")";
    }
}
