/*
 * Drives one map tile. Once mStart runs, the tile bobs up and down forever. It shows or hides its
 * mine, question, chest and enemy markers, and forwards clicks to callbacks stored by the Show
 * methods. The mine values live here at runtime, and ShowMine uses mineCurrent to toggle a child
 * of the mine.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FDungeonTile : MonoBehaviour
{
    public int tile = 0;
    public GameObject mine;
    public GameObject question;
    public GameObject chest;
    public GameObject enemy;

    public Image tileImg;

    System.Action callbackEnemy;
    System.Action callbackChest;
    System.Action callbackMine;
    System.Action callbackQuestion;

    /// <summary>
    /// Excluded from Unity serialization, so these mine values start from the defaults here and are
    /// not stored in the scene or prefab.
    /// </summary>
    [System.NonSerialized]
    public ulong mineTime;
    [System.NonSerialized]
    public int mineLevel = 1;
    [System.NonSerialized]
    public int mineStorage = 100;
    [System.NonSerialized]
    public int mineRate = 1;
    [System.NonSerialized]
    public int mineCurrent = 0;
    [System.NonSerialized]
    public int mineUpgradeCost = 100;

    public List<FCard> arrayEnemyCards = new List<FCard>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void mStart()
    {
        AnimateBuildings();
    }

    void AnimateBuildings()
    {

        // Moves the tile 40.03 units above its current local y over 2.01 seconds and back again,
        // looping without end.
        float Height = 40.03f;
        float time = 2.01f;

        List<float> array_times = new List<float>();

        array_times.Add(3.1f);
        array_times.Add(3.2f);
        array_times.Add(3.3f);

        Sequence animTile = DOTween.Sequence();
        animTile.Append(transform.DOLocalMoveY(transform.localPosition.y + Height, time))
              .SetLoops(-1, LoopType.Yoyo);
    }


    public void OnMineClick()
    {
        // Click handlers do nothing until the matching Show method has stored a callback.
        if (this.callbackMine != null)
        {
            callbackMine();
        }
    }

    public void OnEnemyClick()
    {
        if (this.callbackEnemy != null)
        {
            callbackEnemy();
        }
    }

    public void OnClickChest()
    {
        if (this.callbackChest != null)
        {
            callbackChest();
        }
    }

    public void ShowTile()
    {
        gameObject.SetActive(true);
    }

    public void HideTile()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides all four markers but keeps the stored callbacks.
    /// </summary>
    public void ShowEmpty()
    {
        question.SetActive(false);
        chest.SetActive(false);
        mine.SetActive(false);
        enemy.SetActive(false);
    }

    public void ShowQuestionMark()
    {
        question.SetActive(true);
    }

    public void ShowEnemy(System.Action pCallBack,List<FCard> pArray)
    {
        this.callbackEnemy = pCallBack;
        // Stores the caller's list reference as this tile's enemy deck.
        arrayEnemyCards = pArray;
        enemy.SetActive(true);
    }

    public void ShowChest(System.Action pCallBack, int pNum,Sprite pImg)
    {
        this.callbackChest = pCallBack;

        chest.SetActive(true);
        Image im = chest.GetComponent<Image>();
        im.sprite = pImg;
    }

    public void ShowMine(System.Action pCallBack)
    {
        this.callbackMine = pCallBack;
        mine.SetActive(true);

        // The mine's child named Image is shown only while mineCurrent is above zero. If that
        // child is missing, Find returns null and the call throws.
        if (mineCurrent > 0)
        {
            mine.transform.Find("Image").gameObject.SetActive(true);
        }
        else
        {
            mine.transform.Find("Image").gameObject.SetActive(false);
        }
    }

    public void CollectMines()
    {
    }



}
