/*
 * Keeps the music and sound on/off choices in PlayerPrefs under the keys Music and Sound, with 1
 * for on and 0 for off. Each choice is mirrored as the visibility of an indicator object. The four
 * handlers set the object, save the value, and start or stop audio through _DataLoader.
 */
using UnityEngine;
using UnityEngine.UI;

public class volumeController : MonoBehaviour {

    public GameObject btnMusicOn;
    public GameObject btnSoundOn;

    private int musicOn = 1;
    private int soundOn = 1;


    // Use this for initialization
    void Start()
    {
        btnMusicOn.SetActive(false);
        btnSoundOn.SetActive(false);

        // A missing key reads as 1, so on a first launch both indicators show. musicOn and soundOn
        // are not loaded here; they only hold the value from the last handler call.
        int mDataMusic = PlayerPrefs.GetInt("Music", 1);
        if (mDataMusic == 0)
        {
            btnMusicOn.SetActive(false);
        }
        else
        {
            btnMusicOn.SetActive(true);
        }


        int mDataSound = PlayerPrefs.GetInt("Sound", 1);

        if (mDataSound == 0)
        {
            btnSoundOn.SetActive(false);
        }
        else
        {
            btnSoundOn.SetActive(true);
        }
    }

    public void MusicOn()
    {
        btnMusicOn.SetActive(true);
        musicOn = 1;
        PlayerPrefs.SetInt("Music", musicOn);
        _DataLoader.dataload.PlayMusic();

    }

    public void MusicOff()
    {
        btnMusicOn.SetActive(false);
        musicOn = 0;
        PlayerPrefs.SetInt("Music", musicOn);
        _DataLoader.dataload.StopAllMusic();
    }

    public void SoundOn()
    {
        btnSoundOn.SetActive(true);
        soundOn = 1;
        PlayerPrefs.SetInt("Sound", soundOn);
        _DataLoader.dataload.PlaySound();
    }

    public void SoundOff()
    {
        btnSoundOn.SetActive(false);
        soundOn = 0;
        PlayerPrefs.SetInt("Sound", soundOn);
        _DataLoader.dataload.StopSound();
    }
}
