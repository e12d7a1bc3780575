using UnityEngine;
using BestHTTP.SocketIO;
using LitJson;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Holds no behaviour, because Start and Update are both empty.
/// </summary>
public class chat_system : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update () {
        
    }
}
