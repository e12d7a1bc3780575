using UnityEngine;
using System.Collections;

public class _DataEnabler : MonoBehaviour {
	
	public static _DataEnabler de;
	

	void Start () {
		// A later copy only triggers the scene load and never becomes de.
		if(de != null) {
			LoadHomeScene ();
			return; // нашли других - сваливаем
		}
		DontDestroyOnLoad(gameObject); // сохраняем себя
		StartCoroutine( GoDelay());
	}
	
	IEnumerator GoDelay(){
		// Until this delay ends de stays null, so a copy starting in that window also keeps
		// itself.
		yield return new WaitForSeconds(0.09f);

		de = this; // сохраняем ссылку на себя
		LoadHomeScene ();
	}

	void LoadHomeScene(){

	}
}
