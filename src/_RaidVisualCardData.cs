/*
 * Holds a raid card's image, rarity, hunt flag and damage rate, set through SetUp, and plays its
 * animations. Cards sort by dps through CompareTo. The Animator is looked up in Start, so triggers
 * do nothing before then or without one.
 */
using UnityEngine;

public class _RaidVisualCardData : MonoBehaviour, System.IComparable<_RaidVisualCardData>
{
		public float dps;
		public float dpsfake;
		private static int less_then  = -1;
		private static int equal_to   =  0;
		private static int greater_than  =  1;
		public string img_ = string.Empty;
		public string card_rare_type = string.Empty;
		public bool isHunt;
		private GameObject selfTarget;
		public bool isPlaced;
		private GameObject own;
		public GameObject passEffectDie;
		private Animator ani; 
		void Start()
		{
			ani = GetComponent<Animator> ();
		}
		

		public void SetUp(GameObject pOwn,string pImg,float pDps, string pRare,bool phunt)
		{
			own = pOwn;
			img_ = pImg;
			dps = pDps;
			card_rare_type = pRare;
			isHunt = phunt;
			// dpsfake starts as a copy of dps.
			dpsfake = dps;
		}

		public void SetSelfTarget(GameObject pT)
		{
				selfTarget = pT;		
		}

		public GameObject GetSelfTarget()
		{
				return selfTarget;
		}

		public GameObject GetOwn()
		{
				return own;
		}

		public void DestorySelf()
		{
				// Destroys the owner passed to SetUp, which need not be this component's
				// GameObject.
				Destroy (own);
		}

		public int CompareTo(_RaidVisualCardData other) {     

			// Ascending by dps: a card with 3 sorts before one with 5.
			return this.dps.CompareTo(other.dps);
		}

		public void ShowDieEffect(){	
			passEffectDie.SetActive (true);
			if (ani != null) {
				ani.SetTrigger ("blink");
			}
		}

		public void PlayCardAttacked(){	
			
			if (ani != null) {
				ani.SetTrigger ("attacked");
			}
		}




}
