/*
 * Holds the state of one arena buff or debuff entry and shows it as an icon with a countdown
 * number. Callers set CurrentEffect and the numeric fields, call SetEffectIcon to resolve a sprite
 * from Resources for that effect id, then call UpdateUix to push the duration and icon into the
 * UI. A stun effect object, if one is attached, is destroyed along with this component.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArenaBuff : MonoBehaviour {

	public int BuffType {get;set;}
	public int duration {get;set;}
	public Sprite icon {get;set;}
	public float percent {get;set;}
    public float bomb_atk { get; set; }

    public Image imgIcon;
	public TextMeshProUGUI textCountDown;

    /// <summary>
    /// Effect id, one of the BUFF_ or DEBUFF_ constants below; SetEffectIcon switches on it to pick
    /// the sprite.
    /// </summary>
    public int CurrentEffect { get; set; }

    /// <summary>
    /// 33 and 34 lie outside the effect id range 1 to 25 below, so neither matches any case in
    /// SetEffectIcon.
    /// </summary>
    public const int TYPEBUFF = 33;

    public const int TYPEDEBUFF = 34;

	//Buff Def start
	public const int BUFF_ATKUP = 1;
	public const int BUFF_DEFUP = 2;
	public const int BUFF_RECOVERY = 3;
	public const int BUFF_LIFESTEAL = 4;
	public const int BUFF_CRITUP = 5;

	public const int BUFF_GRAVE = 6;
	public const int BUFF_IMMUNITY = 7;
	public const int BUFF_INVINCIBLE = 8;
	public const int BUFF_RAGE = 9;
	public const int BUFF_REFLECT = 10;
	public const int BUFF_REINCARNATION = 11;
	public const int BUFF_SHIELD = 12;

	//Debuff
	public const int DEBUFF_STUN = 13;
	public const int DEBUFF_FREEZE = 14;
	public const int DEBUFF_BUFFBLOCK = 15;
	public const int DEBUFF_DMGOVERTIME = 16;
	public const int DEBUFF_BOMB = 17;
	public const int DEBUFF_SLEEP = 18;
	public const int DEBUFF_UNRECOVERABLE = 19;
	public const int DEBUFF_BLIND = 20;
	public const int DEBUFF_ATKDOWN = 21;
	public const int DEBUFF_DEFDOWN = 22;
	public const int DEBUFF_CURSE = 23;
	public const int DEBUFF_SILENCE = 24;
    public const int DEBUFF_WEAKNESS = 25;

    public GameObject ob_stun_effect;
	//Buff Def end

	public bool isFirst;

	// Use this for initialization
	void Start()
	{
		
	}

	/// <summary>
	/// Copies duration and icon into the UI as they stand and does not resolve the icon itself, so
	/// SetEffectIcon has to run first, or icon has to be set directly, or the image gets a null
	/// sprite.
	/// </summary>
	public void UpdateUix()
	{
		textCountDown.text = "" + duration;
		imgIcon.sprite = icon; 
	}

	/// <summary>
	/// Resolves the icon only once: an icon already set, by an earlier call or through the icon
	/// setter, is kept, so changing CurrentEffect later does not change the sprite.
	/// </summary>
	public void SetEffectIcon()
	{
		if(icon != null)
            return;

		// An id with no case below, such as 0 or 26, leaves ic null, so icon stays null and the
		// next call tries again.
		Sprite ic = null;
		switch (CurrentEffect)
		{
		case (BUFF_ATKUP):
			ic = Resources.Load<Sprite>("bufficons/buffatkup");
			break;

		case (BUFF_DEFUP):
			ic = Resources.Load<Sprite>("bufficons/buffdefup");
			break;

		case (BUFF_RECOVERY):
			ic = Resources.Load<Sprite>("bufficons/buffrecover");
			break;

		case (BUFF_LIFESTEAL):
			ic = Resources.Load<Sprite>("bufficons/buff_lifesteal");
			break;

		case (BUFF_CRITUP):
			ic = Resources.Load<Sprite>("bufficons/buffcritup");
			break;

		case (BUFF_GRAVE):
			ic = Resources.Load<Sprite>("bufficons/buffgrave");
			break;

		case (BUFF_IMMUNITY):
			ic = Resources.Load<Sprite>("bufficons/buffimmunity");
			break;

		case (BUFF_INVINCIBLE):
			ic = Resources.Load<Sprite>("bufficons/buffinvincible");
			break;

		case (BUFF_RAGE):
			ic = Resources.Load<Sprite>("bufficons/buff_rage");
			break;

		case (BUFF_REFLECT):
			ic = Resources.Load<Sprite>("bufficons/buffreflect");
			break;

		case (BUFF_REINCARNATION):
			ic = Resources.Load<Sprite>("bufficons/buffrevive");
			break;

		case (BUFF_SHIELD):
			ic = Resources.Load<Sprite>("bufficons/buffshield");
			break;

			//Debuffs
		case (DEBUFF_STUN):
			ic = Resources.Load<Sprite>("bufficons/debuff_stun");
			break;

		case(DEBUFF_FREEZE):
			ic = Resources.Load<Sprite>("bufficons/debuff_freeze");
			break;

		case(DEBUFF_BUFFBLOCK):
			ic = Resources.Load<Sprite>("bufficons/debuff_buffblocked");
			break;

		case (DEBUFF_DMGOVERTIME):
			ic = Resources.Load<Sprite>("bufficons/debuff_dmgovertime");
			break;

		case (DEBUFF_BOMB):
			ic = Resources.Load<Sprite>("bufficons/debuff_bomb");
			break;

		case (DEBUFF_SLEEP):
			ic = Resources.Load<Sprite>("bufficons/debuff_sleep");
			break;
		case (DEBUFF_UNRECOVERABLE):
			ic = Resources.Load<Sprite>("bufficons/debuffunrecoverable");
			break;
		case (DEBUFF_BLIND):
			ic = Resources.Load<Sprite>("bufficons/debuffblind");
			break;
		case (DEBUFF_ATKDOWN):

			ic = Resources.Load<Sprite>("bufficons/debuffatkdown");
			break;
		case (DEBUFF_DEFDOWN):
			ic = Resources.Load<Sprite>("bufficons/debuffdefdown");
			break;
		case (DEBUFF_CURSE):
			ic = Resources.Load<Sprite>("bufficons/debuff_passiveblocked");
			break;
		case (DEBUFF_SILENCE):
			ic = Resources.Load<Sprite>("bufficons/debuff_silence");
			break;
            case (DEBUFF_WEAKNESS):
            ic = Resources.Load<Sprite>("bufficons/buff_weakness");
            break;

        }

		icon = ic;
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// The stun effect object is separate from this component, so it is removed here to keep it
	/// from outliving the buff display.
	/// </summary>
	void OnDestroy()
	{
		if(ob_stun_effect != null)
		{
			Destroy(ob_stun_effect);
		}
	}
}
