using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sacrifice result effect (_SacInt.sceneEffect): the consumed cards fly into the target card,
/// which then pulses, and the server's info text shows with a continue button. Continue tells
/// _SacInt (OnContinuePress) and closes the effect. Without animation the result shows at once.
/// </summary>
public class SacEffectCards : MonoBehaviour
{
	public Image targetImage;
	/// <summary>Template of one consumed card, copied once per card under eatenHolder.</summary>
	public GameObject eatenCardDesign;
	public Transform eatenHolder;
	public GameObject resultPanel;
	public TextMeshProUGUI textInfo;
	public Button buttonContinue;

	private Sprite defaultSprite;

	void Awake()
	{
		eatenCardDesign.SetActive(false);
		resultPanel.SetActive(false);
		buttonContinue.onClick.RemoveAllListeners();
		buttonContinue.onClick.AddListener(OnContinue);
	}

	public void SetUp(List<string> pEatenIds, string pTargetId, string pInfo, bool pAnimate)
	{
		defaultSprite = Resources.Load<Sprite>(string.Empty + CardManager.EmptyCardPath);
		targetImage.sprite = Thumb(pTargetId);
		textInfo.text = pInfo;

		List<GameObject> eaten = new List<GameObject>();
		foreach (string id in pEatenIds)
		{
			GameObject ob = Instantiate(eatenCardDesign);
			ob.SetActive(true);
			ob.transform.SetParent(eatenHolder, false);
			ob.GetComponent<Image>().sprite = Thumb(id);
			eaten.Add(ob);
		}

		if (pAnimate)
		{
			StartCoroutine(Play(eaten));
		}
		else
		{
			foreach (GameObject ob in eaten)
			{
				Destroy(ob);
			}
			resultPanel.SetActive(true);
		}
	}

	Sprite Thumb(string pCardId)
	{
		Sprite s = CardManager.cardManager.getFCardSpriteThumbnail(pCardId);
		return s == null ? defaultSprite : s;
	}

	IEnumerator Play(List<GameObject> pEaten)
	{
		yield return new WaitForSeconds(0.3f);
		foreach (GameObject ob in pEaten)
		{
			ob.transform.DOMove(targetImage.transform.position, 0.4f);
			ob.transform.DOScale(0.2f, 0.4f);
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(0.4f);
		foreach (GameObject ob in pEaten)
		{
			Destroy(ob);
		}
		targetImage.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
		{
			targetImage.transform.DOScale(1f, 0.2f);
		});
		yield return new WaitForSeconds(0.4f);
		resultPanel.SetActive(true);
	}

	public void OnContinue()
	{
		FindObjectOfType<_SacInt>().OnContinuePress();
		Destroy(gameObject);
	}
}
