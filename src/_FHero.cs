/*
 * Controls one hero or enemy unit in battle: attack, hit, death and revive animations, a floating
 * damage label, a health bar fill and idle "mood" attacks at random intervals. Update counts
 * frames, not seconds, for both the damage label and the mood timer. isDead blocks attacks, moods
 * and hit reactions until PlayerLive clears it. SetUp records whether the unit is an enemy, and
 * that choice moves the hit effect's position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class _FHero : MonoBehaviour
{
	public Image pro;
	public TextMeshProUGUI textName;
	public GameObject mCanvas;

	/// <summary>
	/// Number of frames the damage label stays visible after ShowDamageTaken.
	/// </summary>
	private int showDelay = 100;
	private int curDelay;
	private bool isEnemy;
	private Animator ani;
	private int moodyDelay = 200;
	private int mooduCur;
	private bool isMoods;
	public bool isDead;
	private SpriteRenderer mSpriteRender;


	private void Awake()
	{
		ani = GetComponent<Animator>();
		mSpriteRender = GetComponent<SpriteRenderer>();
	}

	void Start()
	{
		ani = GetComponent<Animator>();
		// This value changes no timing by itself, because the mood countdown runs only while
		// mooduCur is above zero, and only SetMoodsEnable sets mooduCur.
		moodyDelay = UnityEngine.Random.Range(100, 110);
	}
	public void SetMoodsEnable(bool pV)
	{
		isMoods = pV;
		// Random.Range with ints excludes the top value, so the first mood comes after 70 to 214
		// frames.
		moodyDelay = UnityEngine.Random.Range(70, 215);
		mooduCur = moodyDelay;
	}

	// Update is called once per frame
	void Update()
	{
		if (curDelay > 0)
		{
			curDelay--;
			if (!textName.gameObject.activeInHierarchy)
			{
				textName.gameObject.SetActive(true);
			}
			if (curDelay <= 0)
			{
				textName.gameObject.SetActive(false);
			}
		}
		if (mooduCur > 0 && isMoods)
		{
			mooduCur--;
			if (mooduCur <= 0)
			{
				// Later moods repeat every 160 to 209 frames.
				moodyDelay = UnityEngine.Random.Range(160, 210);
				mooduCur = moodyDelay;
				PlayMoods();
			}
		}
	}

	private void PlayMoods()
	{
		if (isDead)
		{
			return;
		}
		// rd is 1 to 9, and values 4 to 9 pick attack 1, so attack 1 plays six times in nine.
		int rd = UnityEngine.Random.Range(1, 10);
		if (rd > 3)
		{
			PlayAttack1();
		}
		else
		{
			PlayAttack2();
		}
	}

	public void FlipX(bool pV)
	{
		if (mSpriteRender != null)
		{
			mSpriteRender.flipX = pV;
		}
	}

	public void SetUp(bool isEn)
	{
		isEnemy = isEn;
	}

	public void EnableCanvasHero(bool canvasEnable, bool isEnemy)
	{
		// Reads the parameter, not the field set by SetUp, and moves the canvas to x -0.5.
		if (isEnemy)
		{
			mCanvas.transform.localPosition = new Vector2(-0.5f, mCanvas.transform.localPosition.y);
		}
		mCanvas.SetActive(canvasEnable);
	}

	public void UpdateUiStuff(float pPercent, string pName)
	{
		pro.fillAmount = pPercent;
	}

	public void ShowDamageTaken(string pDamage)
	{
		textName.text = "-" + pDamage;
		curDelay = showDelay;
	}

	public void PlayAttack1()
	{
		if (ani == null)
		{
			return;
		}
		if (isDead)
		{
			return;
		}
		ani.SetTrigger("atk1");
	}

	public void PlayAttack2()
	{
		if (ani == null)
		{
			return;
		}
		if (isDead)
		{
			return;
		}
		ani.SetTrigger("atk2");
	}


	public void PlaySupportAttack()
	{
		if (isDead)
		{
			return;
		}
		try
		{
			// Turning the child off and then on re-enables it even if it was already active; if no
			// child is named sup1, the exception is caught and ignored.
			GameObject sup1 = transform.Find("sup1").gameObject;
			sup1.SetActive(false);
			sup1.SetActive(true);

		}
		catch (Exception e)
		{
			if (e.Message == string.Empty)
			{
			}
		}
	}

	//animation eventt
	public void OnAttack1Complete()
	{
	}

	//animation eventt
	public void OnAttack1Start()
	{
	}

	public void OnAttack2Complete()
	{
	}

	//animation eventt
	public void OnAttack2Start()
	{
	}

	public void PlayHit()
	{
		if (ani == null)
		{
			return;
		}
		if (isDead)
		{
			return;
		}
		ani.SetTrigger("hit");
		try
		{
			GameObject pw1 = transform.Find("pw1").gameObject;
			if (isEnemy)
			{
				// Enemies get the hit effect moved to x -0.8.
				pw1.transform.localPosition = new Vector2(-0.8f, pw1.transform.localPosition.y);
			}
			pw1.SetActive(false);
			pw1.SetActive(true);
		}
		catch(Exception e)
        {
			if (e.Message == string.Empty)
			{
			}
		}

	}

	public void PlayerDead()
	{
		if (ani == null)
		{
			return;
		}
		ani.SetTrigger("dead");
		isDead = true;
	}

	public void PlayerLive()
	{
		ani.SetTrigger("wake");
		isDead = false;
	}
}
