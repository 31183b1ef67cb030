/*
 * Central sound-effect player reached through the static instance: each public method plays one
 * assigned AudioSource only when SoundController.soundEnabled is true. A private handler plays a
 * panel clip each time StaticsKeeper reports a panel opening or closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFXController : MonoBehaviour
{

    public static SFXController instance;

	public AudioSource panelChangeStateSource;
	public AudioClip panelChangeStateClip;
	public AudioSource magicAttackSource;
	public AudioSource footstepsSource;
	public AudioSource normalTrapSource;
	public AudioSource magicTrapSource;
	public AudioSource takeItemSource;
	public AudioSource meleeAttackSource;
	public AudioSource rangeAttackSource;
	public AudioSource magicHealingSource;
	public AudioSource teleportSource;
	public AudioSource dispelTrapSource;
    public AudioSource dodgeTrapSource;
    public AudioSource unlockChestSource;
    public AudioSource bashChestSource;
    public AudioSource loseCardSource;
    public AudioSource winCardSource;
    public AudioSource rareDeathSound;

    void Awake()
    {
        instance = this;
    }
	
	void Start()
	{
		// Both events play the same clip, so opening and closing a panel sound alike.
		StaticsKeeper.OnSomethingIsShowing += PlayPanelChangeStateSFX;
		StaticsKeeper.OnSomethingIsNotShowing += PlayPanelChangeStateSFX;
	}
	
	void PlayPanelChangeStateSFX()
	{
		if (SoundController.soundEnabled)
		{
			// PlayOneShot lets a quick open and close overlap instead of restarting the clip.
			panelChangeStateSource.PlayOneShot(panelChangeStateClip);
		}
	}
	
	void OnDestroy()
	{
		// The events are static, so they must be detached here or they would keep calling this
		// destroyed object.
		StaticsKeeper.OnSomethingIsShowing -= PlayPanelChangeStateSFX;
		StaticsKeeper.OnSomethingIsNotShowing -= PlayPanelChangeStateSFX;
	}

	public void PlayMagicAttack()
	{
		if (SoundController.soundEnabled)
		{
			// Play restarts the source's clip, so a second call before it ends cuts off the first.
			magicAttackSource.Play();
		}
	}

	public void FootStepsSound()
	{
		if (SoundController.soundEnabled)
		{
			footstepsSource.Play();
		}
	}

	public void NormalTrapSound()
	{
		if (SoundController.soundEnabled)
		{
			normalTrapSource.Play();
		}
	}

	public void MagicTrapSound()
	{
		if (SoundController.soundEnabled)
		{
			magicTrapSource.Play();
		}
	}

	public void TakeItemSound()
	{
		if (SoundController.soundEnabled)
		{
			// PlayOneShot with the source's own clip lets several item pickups overlap.
			takeItemSource.PlayOneShot(takeItemSource.clip);
		}
	}

	public void MeleeAttackSound()
	{
		if (SoundController.soundEnabled)
		{
			meleeAttackSource.Play();
		}
	}

	public void RangeAttackSound()
	{
		if (SoundController.soundEnabled)
		{
			rangeAttackSource.Play();
		}
	}

	public void HealingSound()
	{
		if (SoundController.soundEnabled)
		{
			magicHealingSource.Play();
		}
	}

	public void TeleportSound()
	{
		if (SoundController.soundEnabled)
		{
			teleportSource.Play();
		}
	}

	public void DispelTrapSound()
	{
		if (SoundController.soundEnabled)
		{
			dispelTrapSource.Play();
		}
	}

	public void DodgeTrapSound()
	{
		if (SoundController.soundEnabled)
		{
			dodgeTrapSource.Play();
		}
	}

	public void UnlockChestSound()
	{
		if (SoundController.soundEnabled)
		{
			unlockChestSource.Play();
		}
	}

	public void SmashChestSound()
	{
		if (SoundController.soundEnabled)
		{
			bashChestSource.Play();
		}
	}

	public void LoseCardSound()
	{
		if (SoundController.soundEnabled)
		{
			loseCardSource.Play();
		}
	}

	public void WinCardSound()
	{
		if (SoundController.soundEnabled)
		{
			winCardSource.Play();
		}
	}

	public void RareUnitDeathSound()
	{
		if (SoundController.soundEnabled)
		{
			rareDeathSound.Play();
		}
	}
}
