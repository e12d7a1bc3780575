/*
 * Drives one combatant on the battle field. It holds current and maximum HP, picks a hero object
 * by element from _DataLoader, and forwards animations and the HP display to that object's _FHero
 * component. SetUpHero must run first: it stores the spawn point and element that SetCharacter
 * reads, and through SetCharacter it assigns _hero, which every other method dereferences. The
 * attack coroutines play the attacker's animation, then make each target play its hit and show the
 * damage string stored in that target's last_damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class _HeroScript : MonoBehaviour {

	 float currentHp;
	 /// <summary>
	 /// Placeholder maximum until SetUpHero or UpdateHp supplies the real one.
	 /// </summary>
	 float maxHp = 10000000;
     public bool enemySide;
     int element;
     float x = 0.0f;
     float y = 0.0f;
     string id = "0";
	 string _name = "Player";
     /// <summary>
     /// Set by the caller before an attack; the attacker's coroutine reads it from each target.
     /// </summary>
     public string last_damage = "0";
    GameObject player;


    bool isCharacterSet = false;
	_FHero _hero;
	GameObject _position;
		
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if(!isCharacterSet)
        {
            return;
        }
		
	}

    void UpdateHPUi()
    {
        // Float division: 2500 of 10000 HP gives 0.25, and a maxHp of 0 yields infinity or NaN
        // rather than an exception.
        float ratio = currentHp / maxHp;
        _hero.UpdateUiStuff(ratio, _name);
    }

    public void DoDamage(int pDamage)
    {
        // HP is floored at zero, but no death animation is played here; UpdateHp and SetUpHero
        // handle that.
        currentHp = currentHp - pDamage;
        Debug.Log("OUCH!");
        if(currentHp <= 0)
        {
            currentHp = 0;
        }
        UpdateHPUi();
    }


    public void AddHP(int pHp)
    {
        // Replaces currentHp with pHp outright, with no addition and no cap at maxHp.
        currentHp = pHp;
        UpdateHPUi();
    }

    private int GetElement(string pd)
    {
        // Matching is case-insensitive: wind gives 1, water 2, fire 3, and any other text also
        // gives 1; a null string throws.
        switch (pd.ToLower())
        {
            case "wind":
                return 1;
           
            case "fire":
                return 3;
            case "water":
                return 2;
            default:
                return 1;
                

        }
    }

    public void SetUpHero(int pCurrHp, int pMaxHp, 
        string pId, string pElement, string pName, 
        bool isEn,
        GameObject pos,
        bool isMood
        )
    {
        _position = pos;
        element = GetElement(pElement);
        maxHp = pMaxHp;
        currentHp = pCurrHp;
        id = pId;
        _name = pName;
        // SetCharacter needs _position and element already assigned, so the assignments above must
        // come before it.
        SetCharacter(isEn,isMood);
        

        if(currentHp <= 0)
        {
            PlayDead();

        }
        else
        {
            PlayWake();
        }



    }

    public void UpdateHp(int pCurrHp, int pMaxHp)
    {
       
        maxHp = pMaxHp;
        currentHp = pCurrHp;

        if (currentHp <= 0)
        {
            PlayDead();

        }
        else
        {
            PlayWake();
        }

        UpdateHPUi();
      
    }


    void SetCharacter(bool isEnemy,bool isMood)
    {
        isCharacterSet = true;
      


        var playerObject = _DataLoader.dataload.GetHero(element);
        // The scale is assigned from a Vector2, so its z component becomes 0.
        playerObject.transform.localScale = new Vector2(0.41f, 0.41f);
        playerObject.transform.position = new Vector3(0, 0, 0);
        playerObject.transform.localPosition = new Vector3(0, 0, 0);

        if (isEnemy)
        {
            SpriteRenderer rend = playerObject.GetComponent<SpriteRenderer>();
            rend.flipX = true;
        }


        playerObject.SetActive(true);
        // This overwrites the zeroing above, so the final world position is the spawn point's.
        playerObject.transform.position = _position.transform.position;

        _hero = playerObject.GetComponent<_FHero>();


        _hero.SetUp(isEnemy);
        _hero.EnableCanvasHero(true,isEnemy);
        _hero.SetMoodsEnable(isMood);

       player = playerObject;
        UpdateHPUi();
    }


    public string GetID()
    {
        return id;
    }

    public void DamageTakenDisplay(string pdmg)
    {
        _hero.ShowDamageTaken(pdmg);
    }

    public void PlayAttack1(List<_HeroScript> pAttacked)
    {
 
        StartCoroutine(_PlayAttack1(pAttacked));
    }

    public IEnumerator _PlayAttack1(List<_HeroScript> pAttacked)
    {

        _hero.PlayAttack1();

        // The 0.5 s pause lets the attack animation lead before targets react; with three targets,
        // the last one reacts at 0.7 s.
        yield return new WaitForSeconds(0.5f);

        // pAttacked must not be null here, whereas _PlayAttack2 accepts null as no targets.
        foreach(_HeroScript heros in pAttacked)
        {
            heros.PlayHit();
            heros.DamageTakenDisplay(heros.last_damage);
            yield return new WaitForSeconds(0.1f);
        }
    }


    public void PlayAttack2(List<_HeroScript> pAttacked)
    {

        StartCoroutine(_PlayAttack2(pAttacked));
    }

    IEnumerator _PlayAttack2(List<_HeroScript> pAttacked)
    {

        _hero.PlayAttack2();

        yield return new WaitForSeconds(0.5f);

        if(pAttacked != null)
        {
            foreach (_HeroScript heros in pAttacked)
            {
                heros.PlayHit();
                heros.DamageTakenDisplay(heros.last_damage);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public void PlayDead()
    {
        // Guarded by isDead, so repeated calls do not restart the death or revive animation.
        if (!_hero.isDead)
        {
            _hero.PlayerDead();
        }
        


    }

    public void PlayWake()
    {
        if (_hero.isDead)
        {
            _hero.PlayerLive();
        }
      


    }

    public void PlayHit()
    {
        _hero.PlayHit();

    }

    public void PlaySupport()
    {
        StartCoroutine(_PlaySupport());

    }

    IEnumerator _PlaySupport()
    {

        yield return new WaitForSeconds(0.2f);

        _hero.PlaySupportAttack();
    }
}
