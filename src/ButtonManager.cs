/*
 * Drives the menu and in-game buttons: sound on/off with its saved preference, scene loads and
 * restarts, starting a run, the grayscale lose look and character switching. Most work is passed
 * to the _Manage object by SendMessage or done through static fields on Manager, so these methods
 * share state through those rather than with each other. Awake clears the grayscale on the sky and
 * UI materials and collects the voice AudioSources. Start and _mute later enable or disable those
 * sources, and Start restores the sound state from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonManager : MonoBehaviour
{
	[SerializeField] private GameObject _Manage, _btnMute, _btnUnMute, _btnPauseMute, _btnPauseUnMute, _panelMenu, _camera, _sprBackFog, _load, _handCharSwitch, _panelTraining;
	[SerializeField] private GameObject[] _startObjects;
	[SerializeField] private SpriteRenderer _skyBackground;

	private bool _changingCharacter;

	[SerializeField] private GameObject[] _charVoices;
	/// <summary>
	/// Filled in Awake from the children of _charVoices entries 0, 1 and 2, so that array needs at
	/// least three slots.
	/// </summary>
	private AudioSource[] _voiceGentleman, _voiceJerk, _voiceMazandarani;
	[SerializeField] private AudioSource _audLeaderBoard;

	[SerializeField] private Image[] _imgGameUIs;

	private void Awake()
	{
		_voiceGentleman = _charVoices[0].GetComponentsInChildren<AudioSource>();
		_voiceJerk = _charVoices[1].GetComponentsInChildren<AudioSource>();
		_voiceMazandarani = _charVoices[2].GetComponentsInChildren<AudioSource>();
		_skyBackground.material.SetFloat("_GrayscaleAmount", 0);
		for (int i = 0; i < _imgGameUIs.Length; i++)
		{
			_imgGameUIs[i].material.SetFloat("_GrayscaleAmount", 0);
		}
	}

	private void Start()
	{
		//Mute
		if (PlayerPrefs.HasKey("Sound"))
		{
			// Only the exact strings "On" and "Off" are handled; any other saved value leaves
			// every sound button inactive and Manager._isMute as it was.
			if (PlayerPrefs.GetString("Sound") == "On")
			{
				Manager._isMute = false;
				_btnMute.SetActive(true);
				_btnPauseMute.SetActive(true);
				_Manage.SendMessage("_switchToMute", true);
			}
			else if (PlayerPrefs.GetString("Sound") == "Off")
			{
				_setVoicesStatus(false);
				Manager._isMute = true;
				_btnUnMute.SetActive(true);
				_btnPauseUnMute.SetActive(true);
				_Manage.SendMessage("_switchToMute", false);
			}
		}
		else
		{
			// No saved preference means sound defaults to on, and "On" is written so the next
			// Start takes the first branch.
			Manager._isMute = false;
			_btnMute.SetActive(true);
			_btnPauseMute.SetActive(true);

			PlayerPrefs.SetString("Sound", "On");
			PlayerPrefs.Save();
		}
		_changingCharacter = false;
	}

	private void Update()
	{
		if ((Input.GetKeyDown(KeyCode.Escape)))
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Sets _GrayscaleAmount to 1 on the sky and every UI image material when true, and to 0 when
	/// false, with no fade in between.
	/// </summary>
	public void _blackAndWhiteLose(bool _value)
	{
		if (_value)
		{
			_skyBackground.material.SetFloat("_GrayscaleAmount", 1);
			for (int i = 0; i < _imgGameUIs.Length; i++)
			{
				_imgGameUIs[i].material.SetFloat("_GrayscaleAmount", 1);
			}
		}
		else
		{
			_skyBackground.material.SetFloat("_GrayscaleAmount", 0);
			for (int i = 0; i < _imgGameUIs.Length; i++)
			{
				_imgGameUIs[i].material.SetFloat("_GrayscaleAmount", 0);

			}
		}
	}

	public void _sceneChange(int _index)
	{
		SceneManager.LoadScene(_index);
	}

	public void _TurnGameStatus(bool _value)
	{
		_Manage.SendMessage("_TurnGameStat", _value);
	}

	public void _Restart()
	{
		// LoadScene completes in a later frame, so the resets and key deletions below still run
		// before the new scene starts, clearing the saved building lists and diamond rate.
		SceneManager.LoadScene("Main");
		Manager._beforeScore = 0;
		Manager._score = 0;
		Manager._isX2 = false;
		ES3.DeleteKey("buildingsList");
		ES3.DeleteKey("buildingsList_1");
		ES3.DeleteKey("buildingsList_2");
		ES3.DeleteKey("buildingsList_3");
		PlayerPrefs.DeleteKey("DiamondRate");
	}

	public void _RestartUnLose()
	{
		// Saves through _load before reloading, whereas _Restart deletes the saved building lists.
		_load.SendMessage("_SaveGame");
		SceneManager.LoadScene("Main");
	}

	public void _Reset()
	{
		SceneManager.LoadScene("Main");
		Manager._isX2 = false;
	}

	public void _info(string _url)
	{
		Application.OpenURL(_url);
	}

	public void _playButtonAudio()
	{
		if (!Manager._isMute)
		{
			Manager._soundsPlay[4].Play();
		}
	}

	public void _changePlayMode(bool _value)
	{
		Manager._isPlaying = _value;
	}

	/// <summary>
	/// Flips from the current Manager._isMute: the main and pause button pairs swap, voices are
	/// enabled or disabled, and "On" or "Off" is saved for Start. The flag sent to _switchToMute is
	/// true when sound comes back on.
	/// </summary>
	public void _mute()
	{
		if (Manager._isMute)
		{
			_Manage.SendMessage("_switchToMute", true);

			_setVoicesStatus(true);

			Manager._isMute = false;
			_btnUnMute.SetActive(false);
			_btnPauseUnMute.SetActive(false);
			_btnMute.SetActive(true);
			_btnPauseMute.SetActive(true);

			PlayerPrefs.SetString("Sound", "On");
			PlayerPrefs.Save();
		}
		else
		{
			_Manage.SendMessage("_switchToMute", false);

			_setVoicesStatus(false);

			Manager._isMute = true;
			_btnMute.SetActive(false);
			_btnPauseMute.SetActive(false);
			_btnUnMute.SetActive(true);
			_btnPauseUnMute.SetActive(true);

			PlayerPrefs.SetString("Sound", "Off");
			PlayerPrefs.Save();
		}
	}

	public void _startObjs()
	{
		for (int i = 0; i < _startObjects.Length; i++)
		{
			_startObjects[i].SetActive(true);
		}
		// A saved building list means a resumed run, so its color index is restored (1 if none was
		// saved); otherwise the int Random.Range picks 0 to _colorPacks.Length - 1.
		if (ES3.KeyExists("buildingsList_1"))
		{
			Manager._colorSwitch = PlayerPrefs.GetInt("TempColorIndex", 1);
		}
		else
		{
			Manager._colorSwitch = Random.Range(0, Manager._colorPacks.Length);
		}
		Manager._isPause = false;
		Time.timeScale = 1f;
		_TurnGameStatus(true);
		_panelMenu.SetActive(false);
		Manager._isPlaying = true;
		_sprBackFog.SetActive(false);
	}

	public void _blackWhite()
	{
		_blackAndWhiteLose(false);
	}

	public void _charAnimToDown()
	{
		if (!_changingCharacter)
		{
			_playButtonAudio();
			_changingCharacter = true;
			// A coroutine runs up to its first yield inside StartCoroutine, so _IE_charAnimToDown
			// sends _changeCharacter and its nested call clears _changingCharacter before this
			// returns. The guard only blocks re-entry during that message.
			StartCoroutine(_IE_charAnimToDown(true));
			_handCharSwitch.SetActive(false);
			PlayerPrefs.SetInt("CharacterTraining", 1);
			PlayerPrefs.Save();
			_panelTraining.SetActive(false);
			_Manage.SendMessage("_setTrainingFalse");
		}
	}

	public void _startAnimScoreAndInviteBoard(Animator _anim)
	{
		_anim.SetBool("played", true);
	}

	public void _loadGame()
	{
		SceneManager.LoadScene(ES2.Load<string>("MMD.unity"));
	}

	/// <summary>
	/// Turns every voice AudioSource gathered in Awake on or off; Start calls it with false when
	/// sound was saved as off, and _mute calls it from both branches.
	/// </summary>
	private void _setVoicesStatus(bool _value)
	{
		for (int i = 0; i < _voiceGentleman.Length; i++)
		{
			_voiceGentleman[i].enabled = _value;
		}
		for (int i = 0; i < _voiceJerk.Length; i++)
		{
			_voiceJerk[i].enabled = _value;
		}
		for (int i = 0; i < _voiceMazandarani.Length; i++)
		{
			_voiceMazandarani[i].enabled = _value;
		}
	}

	public void _playLeaderBoardAud()
	{
		_audLeaderBoard.Play();
	}

	public void _setPanelShare(GameObject _obj)
	{
		_obj.GetComponentInChildren<Animator>().SetBool("open", true);
	}
	public void _setPanelLogOutAnim(Animator _logoutAnim)
	{
		_logoutAnim.SetBool("open", true);
	}

	private IEnumerator _IE_changeBlackAndWhiteBack()
	{
		float timer = 0;
		float time = 1f;
		while (timer <= time)
		{
			yield return new WaitForSeconds(0.1f);
			timer -= Time.deltaTime;
			float _f = timer / time;
			_skyBackground.material.SetFloat("_GrayscaleAmount", _f);
		}
		yield return null;
	}

	private IEnumerator _IE_charAnimToDown(bool _value)
	{
		if (!_value)
		{
			_changingCharacter = false;
		}
		if (_value)
		{
			_Manage.SendMessage("_changeCharacter");
			StartCoroutine(_IE_charAnimToDown(false));
		}
		yield break;
	}

}
