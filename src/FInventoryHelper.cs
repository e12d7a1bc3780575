/*
 * Resolves the sprite for an inventory entry: card tags use CardManager thumbnails and all other
 * tags use FastDataManager item icons.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using UnityEngine.Networking;
using LitJson;

public class FInventoryHelper : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public Sprite GetItemIcon(string pId, string pTag)
    {
        Sprite sp = null;
        // pTag must be non-null, because Equals is called on it.
        if (pTag.Equals("card"))
        {
            return CardManager.cardManager.getFCardSpriteThumbnail(pId);
        }

        sp = FastDataManager.fastData.GetItemIcon(pId);



        return sp;
    }
}
