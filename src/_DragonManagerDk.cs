/*
 * Plays the dragon's animations by setting triggers on its own Animator. It also moves the
 * separate fire-effect Animator to fire_position and triggers it. Start caches both animators, so
 * the other methods rely on it having run first.
 */
using UnityEngine;

public class _DragonManagerDk : MonoBehaviour
{
    public GameObject FireEffect;
    public GameObject iceEffect;
    public GameObject lightEffect;
    private Animator ani;
    private Animator effectFireAni;
    public Transform fire_position;
    public Transform ice_position;
    public Transform light_position;
    void Start()
    {
        effectFireAni = FireEffect.GetComponent<Animator>();
        ani = transform.GetComponent<Animator>();
    }

    public void OnFireAttack() {
        FireEffect.transform.position = fire_position.position;
        effectFireAni.SetTrigger("fire");
    }
    public void OnIceAttack() {
    }
    public void OnLightAttack() {
    }



    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayHit()
    {
        ani.SetTrigger("hit");

        try
        { 
            // Turning the pw1 child off and back on re-runs OnEnable on its components, restarting
            // it even if it was already active. If the child is missing, Find returns null and the
            // resulting exception is swallowed.
            GameObject ob = transform.Find("pw1").gameObject;
            ob.SetActive(false);
            ob.SetActive(true);
        }
        catch(System.Exception e)
        {
            if (e.Message == "")
            {
            }

        }
    }
    public void PlayAttackFire()
    {
        ani.SetTrigger("atkfire");
    }
    public void PlayAttackIce()
    {
        ani.SetTrigger("atkice");
    }
    public void PlayAttackLight()
    {
        ani.SetTrigger("atklight");
    }
    public void PlayAwake()
    {
        ani.SetTrigger("wake");
    }
    public void PlayDead()
    {
        ani.SetTrigger("dead");
    }
}
