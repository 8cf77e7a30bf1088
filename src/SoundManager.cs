/*
 * Holds the game's audio sources and gives each sound its own play method, reached through the
 * static INST. Every source's mute flag is copied from GD.IsMute at startup, and again whenever
 * InputManager raises its sound toggle event, after the stored IsMute preference is flipped.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{

	public static SoundManager INST;
	
	[SerializeField]
	public AudioSource BgSound;
	[SerializeField]
	public AudioSource ButtonSound;
	[SerializeField]
	public AudioSource StartSound;
	[SerializeField]
	public AudioSource RestartSound;
	[SerializeField]
	public AudioSource BankTickSound;
	[SerializeField]
	public AudioSource SoundBlasterSound;
	[SerializeField]
	public AudioSource CellMergerSound;
	[SerializeField]
	public AudioSource NoMovesSound;
	[SerializeField]
	public AudioClip BgClip;
	[SerializeField]
	public AudioClip GameOverClip;
	
	void Awake ()
	{
		// The last instance to wake becomes the shared reference.
		INST = this;
		// A stored value other than 0 or 1 is reset to 0; a missing key reads as 0 and is left
		// alone.
		if(PlayerPrefs.GetInt("IsMute") != 0 && PlayerPrefs.GetInt("IsMute") != 1)
		{
			PlayerPrefs.SetInt("IsMute",0);
		}
		BgSound.mute = GD.IsMute;
		ButtonSound.mute = GD.IsMute;
		StartSound.mute = GD.IsMute;
		RestartSound.mute = GD.IsMute;
		BankTickSound.mute = GD.IsMute;
		SoundBlasterSound.mute = GD.IsMute;
		CellMergerSound.mute = GD.IsMute;
		NoMovesSound.mute = GD.IsMute;
	}
	void OnEnable()
	{
		InputManager.ToggleGameSoundEvent += HandleToggleGameSound;
	}
	
	void OnDisable()
	{
		InputManager.ToggleGameSoundEvent -= HandleToggleGameSound;
	}
	
	void HandleToggleGameSound ()
	{
		// A stored 0 becomes 1; any other value becomes 0.
		PlayerPrefs.SetInt("IsMute", (PlayerPrefs.GetInt("IsMute",0) == 0) ? 1:0);
		BgSound.mute = GD.IsMute;
		ButtonSound.mute = GD.IsMute;
		StartSound.mute = GD.IsMute;
		RestartSound.mute = GD.IsMute;
		BankTickSound.mute = GD.IsMute;
		SoundBlasterSound.mute = GD.IsMute;
		CellMergerSound.mute = GD.IsMute;
		NoMovesSound.mute = GD.IsMute;
	}
	
	public void PlayButtonSound()
	{
		ButtonSound.Play();
	}
	public void PlayBgSound()
	{
		// Skips the reassignment when this clip is already set, so repeated calls do not restart
		// the track from the beginning.
		if(BgSound.clip != BgClip)
		{
			BgSound.clip = BgClip;
			BgSound.Play();
		}
	}
	public void PlayGameOverBgSound()
	{
		if(BgSound.clip != GameOverClip)
		{
			BgSound.clip = GameOverClip;
			BgSound.Play();
		}
	}
	public void PlayStartSound()
	{
		StartSound.Play();
	}
	public void PlayRestartSound()
	{
		RestartSound.Play();
	}
	public void PlayBankTickSound()
	{
		// A fresh copy of the tick source plays each time, so overlapping ticks do not cut each
		// other off.
		GameObject temp = Instantiate(BankTickSound.gameObject) as GameObject;
		temp.audio.Play();
		temp.GetComponent<BankTickSound>().startChecking = true;
	}
	public void PlaySoundBlasterSound()
	{
		SoundBlasterSound.Play();
	}
	public void PlayCellMergerSound()
	{
		CellMergerSound.Play();
	}
	public void PlayNoMovesSound()
	{
		NoMovesSound.Play();
	}
	
}
