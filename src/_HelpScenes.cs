/*
 * Shows and hides four help panels (contact, overview, tutorial and terms), each by switching its
 * GameObject on or off. The panels are independent of each other, so showing one does not hide the
 * others.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using TMPro;

public class _HelpScenes : MonoBehaviour{
    //ContactUs Scenes
    public GameObject passContact;
    //Overview
    public GameObject passOverView;
    //Tutorial
    public GameObject passTut;
    //Terms and Conditions
    public GameObject passTerms;
    
    void Start()
    {
        // Every panel is checked at startup, so a missing inspector reference stops here with the
        // field's name instead of failing later on the first button press.
        if(passContact == null){
            throw new System.Exception("passContact can't be null");
        }
        if(passOverView == null){
            throw new System.Exception("passOverView can't be null");
        }
        if(passTut == null){
            throw new System.Exception("passTut can't be null");
        }
        if(passTerms == null){
            throw new System.Exception("passTerms can't be null");
        }
    }

    public void ShowContact(){
        passContact.SetActive(true);
    }
    public void HideContact(){
        passContact.SetActive(false);
    }

        public void ShowOverView(){
        passOverView.SetActive(true);
    }
    public void HideOverView(){
        passOverView.SetActive(false);
    }

        public void ShowTut(){
        passTut.SetActive(true);
    }
    public void HideTut(){
        passTut.SetActive(false);
    }

        public void ShowTerms(){
        passTerms.SetActive(true);
    }
    public void HideTerms(){
        passTerms.SetActive(false);
    }
}
