/*
 * Spawns the energy restore prefab as a sibling of this object and plays a scale-up animation on
 * it. ShowEnergyRestore also passes a close callback to the spawned _restore_energy.
 */
using System;
using UnityEngine;

public class _nav_bar : MonoBehaviour {
	[Space(10)]
	[Space(10)]
	public GameObject sceneEnergyRestore;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void ShowEnergyRestore(Action<string> pCloseCallBack) {
		GameObject ob_Restore = Instantiate(sceneEnergyRestore) as GameObject;
		// Passing false keeps the prefab's local layout relative to the new parent instead of its
		// world position.
		ob_Restore.transform.SetParent(gameObject.transform.parent,false);
		_restore_energy restore = ob_Restore.GetComponent<_restore_energy>();
		restore.SetCloseCallback(pCloseCallBack);
		FMessageBox.mb.doAnimateScaleUp(ob_Restore);
	}

	public void ShowEnergyPopup() {
		GameObject ob_Restore = Instantiate(sceneEnergyRestore) as GameObject;
		ob_Restore.transform.SetParent(gameObject.transform.parent,false);
		// No close callback is set on this path.
		_restore_energy restore = ob_Restore.GetComponent<_restore_energy>();
		FMessageBox.mb.doAnimateScaleUp(ob_Restore);
	}
}
