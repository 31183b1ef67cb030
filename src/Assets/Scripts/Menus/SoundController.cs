/*
 * Keeps the static sound switch that other scripts check before playing audio, saves it in
 * PlayerPrefs under SoundState and swaps the button sprite to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{
    
    public static SoundController instance;
    
    public Sprite soundOn;
    public Sprite soundOff;
    public Image soundImage;

    public static bool soundEnabled = true;

    void Awake()
    {
        instance = this;

        int savedData = PlayerPrefs.GetInt("SoundState", -1);
        // Only stored values 0 and 1 are applied; with no saved key the field keeps its default of
        // true and the sprite stays as set in the scene.
        if (savedData == 0)
        {
            SetSoundState(false);
        }
        else if (savedData == 1)
        {
            SetSoundState(true);
        }
    }
    
    public void SwitchSoundState()
    {
        SetSoundState(!soundEnabled);
    }
    
    public void SetSoundState(bool state)
    {
        soundEnabled = state;
    
        PlayerPrefs.SetInt("SoundState", soundEnabled ? 1 : 0);
        
        if (soundEnabled)
        {
            soundImage.sprite = soundOn;
        }
        else
        {
            soundImage.sprite = soundOff;
        }
    }
}
