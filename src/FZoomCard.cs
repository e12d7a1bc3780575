/*
 * Shows one card image in a zoomable popup: mStart loads the card's sprite and unlocks zooming,
 * ZoomIn and ZoomOut tween the design's scale by zoomSpeed over 0.1 s, and ExitZoom destroys the
 * popup. isZooming starts true, so zoom requests are ignored until mStart runs, and each tween
 * holds the flag until it completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class FZoomCard : MonoBehaviour {

	public GameObject cardDesign;
	public Image cardImage;
	public float zoomSpeed = .5f;
	private float maxFloat = 3f;
	private bool isZooming = true;

	// Use this for initialization
	void Start () {
		cardDesign.SetActive (true);
	}
	public void mStart(string pCardid)
	{
		Sprite sprite= CardManager.cardManager.getFCardSprite (pCardid);
		cardImage.sprite = sprite;
		isZooming = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void ZoomIn()
	{
		if(isZooming)
		{return;}
		isZooming = true;
		float x = cardDesign.transform.localScale.x;
		float y = cardDesign.transform.localScale.y;
		float x2 = x + zoomSpeed;
		float y2 = y + zoomSpeed;
		// DOScale with one float applies x2 to every axis; for example 2.8 + 0.5 = 3.3 is capped
		// at 3.
		if (x2 >= maxFloat) 
		{
			x2 = maxFloat;
		}
		cardDesign.transform.DOScale (x2, .1f).OnComplete (() => {
			isZooming = false;
		});
	}
	public void ZoomOut()
	{
		if(isZooming)
		{return;}
		isZooming = true;
		float x = cardDesign.transform.localScale.x;
		float y = cardDesign.transform.localScale.y;
		float x2 = x - zoomSpeed;
		float y2 = y - zoomSpeed;
		// The scale never tweens below 1: 1.3 - 0.5 = 0.8 is raised to 1.
		if (x2 <= 1) 
		{
			x2 = 1;
		}
		if (y2 <= 1) 
		{
			y2 = 1;
		}
		cardDesign.transform.DOScale (x2, .1f).OnComplete (() => {
			isZooming = false;
		});
	}
	public void ExitZoom()
	{
		GameObject.Destroy(this.gameObject);
	}
}
