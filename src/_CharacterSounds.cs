/*
 * Plays one of six attack sounds through the attached AudioSource, taking each clip from the
 * shared _DataLoader.dataload instance. Every Play method swaps in its clip only when that clip is
 * loaded. When the clip is missing, the source replays whatever clip it last held.
 */
using UnityEngine;

public class _CharacterSounds : MonoBehaviour
{
	private AudioSource audios;
	// Use this for initialization
	void Start()
	{
		audios = GetComponent<AudioSource>();
		if(audios == null)
        {
			throw new System.Exception("audio sourse is null please add to characters");
        }
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void PlayFireAttack1Sound()
	{
		// Guards against calls that arrive before Start has cached the source.
		if (audios == null)
		{
			return;
		}
		// Uses Unity's object truth test, which has the same effect as the null checks in the
		// other methods.
		if (_DataLoader.dataload.FIREATK1)
		{
			audios.clip = _DataLoader.dataload.FIREATK1;
		}
		// Play restarts the source, which cuts off any sound still playing.
		audios.Play();
	}
	public void PlayFireAttack2Sound()
	{
		if (audios == null)
		{
			return;
		}
		if (_DataLoader.dataload.FIREATK2 != null)
		{
			audios.clip = _DataLoader.dataload.FIREATK2;
		}
		audios.Play();
	}
	public void PlayWaterAttack1Sound()
	{
		if (audios == null)
		{
			return;
		}
		if (_DataLoader.dataload.WATERATK1 != null)
		{
			audios.clip = _DataLoader.dataload.WATERATK1;
		}
		audios.Play();
	}
	public void PlayWaterAttack2Sound()
	{
		if (audios == null)
		{
			return;
		}
		if (_DataLoader.dataload.WATERATK2 != null)
		{
			audios.clip = _DataLoader.dataload.WATERATK2;
		}
		audios.Play();
	}
	public void PlayWindAttack1Sound()
	{
		if (audios == null)
		{
			return;
		}
		if (_DataLoader.dataload.WINDATK1 != null)
		{
			audios.clip = _DataLoader.dataload.WINDATK1;
		}
		audios.Play();
	}
	public void PlayWindAttack2Sound()
	{
		if (audios == null)
		{
			return;
		}
		if (_DataLoader.dataload.WINDATK2 != null)
		{
			audios.clip = _DataLoader.dataload.WINDATK2;
		}
		audios.Play();
	}
}
