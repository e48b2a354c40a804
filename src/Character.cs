/*
 * Controls the player character in the main scene: camera follow, lose detection, a greeting on
 * start and timed voice lines. Every voice request goes by SendMessage to the object tagged
 * voice_manager. Start picks the greeting from the hour held by Sync and restores a saved position
 * once. Update follows with the camera and starts the repeating voice loop on its first frame. It
 * also counts clicks so the voice system enters a wait mode 6 s after the last one.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
	[SerializeField] Transform _mainCamera;
	[SerializeField] float _moveSpeed;
	[SerializeField] GameObject _manager, _sync;

	private GameObject _voiceManager;

	public static bool _isLosing;
	public static bool _isTalking, _isResumeLosing;

	private uint _waitVoiceCounterToPlay;
	private bool _firstClick, _isChangingTalkMode;

	[System.Obsolete]
	private void Start()
	{
		_voiceManager = GameObject.FindGameObjectWithTag("voice_manager");

		_voiceManager.SendMessage("_setWait");
		_isLosing = false;
		_firstClick = false;
		_waitVoiceCounterToPlay = 0;
		_isTalking = true;
		_isChangingTalkMode = false;

		if (Manager._isPay && Manager._isOnlineMode && Manager._isLogin)
		{
			_sync.SendMessage("_syncData");
		}

		if (!Sync._isLongTime)
		{
			// _isResumeLosing skips the greeting for one start and is then cleared.
			if (!_isResumeLosing)
			{
				// Hours 21 to 23 and 0 to 3 count as night, and 4 to 9 as day. Each of these plays
				// its own line or the hello line at even odds, since Random.Range(0, 2) returns 0
				// or 1. Any other hour says hello.
				if (Sync._nowHour >= 21 || Sync._nowHour < 4)
				{	//Night
					if (Random.Range(0, 2) == 0)
					{
						_voiceManager.SendMessage("_in_night");
					}
					else
					{
						_voiceManager.SendMessage("_hello");
					}
				}
				else if (Sync._nowHour >= 4 && Sync._nowHour < 10)
				{   //Day
					if (Random.Range(0, 2) == 0)
					{
						_voiceManager.SendMessage("_in_day");
					}
					else
					{
						_voiceManager.SendMessage("_hello");
					}
				}
				else
				{   //Hello
					_voiceManager.SendMessage("_hello");
				}
			}
			else
			{
				_isResumeLosing = false;
			}
		}
		else
		{
			_voiceManager.SendMessage("_long_time");
			_sync.SendMessage("_setLocalDayFromNet");
			Sync._isLongTime = false;
		}

		// A saved building list means a resumed run. The position stored in CP_X and CP_Y is
		// restored, falling back to the current position, and the keys are deleted so this runs
		// once.
		if (ES3.KeyExists("buildingsList_1"))
		{
			var _tmpX = PlayerPrefs.GetFloat("CP_X", transform.position.x);
			var _tmpY = PlayerPrefs.GetFloat("CP_Y", transform.position.y);
			Vector2 _tmpPos = new Vector2(_tmpX, _tmpY);
			transform.position = _tmpPos;


			ES3.DeleteKey("buildingsList");
			ES3.DeleteKey("buildingsList_1");
			ES3.DeleteKey("buildingsList_2");
			ES3.DeleteKey("buildingsList_3");
			Debug.Log("char pos synced!");
		}
	}

	public void _startVoice()
	{
		_waitVoiceCounterToPlay = 0;
		StartCoroutine("_randomVoicesPlay");
	}

	public void _stopVoice()
	{
		StopCoroutine("_randomVoicesPlay");
		StopCoroutine("_IE_VoiceTrainingPlay");
		StopCoroutine("_IE_VoiceOtherPlay");
		StopCoroutine("_IE_VoiceMarketingPlay");
	}

	private void Update()
	{
		// The camera follows only inside x ±2.3 and before a lose. It lerps toward (0, y - 1, -10)
		// by _moveSpeed × deltaTime, so 5 × 0.02 closes 10% of the gap. Leaving the band or losing
		// sends _lose once, guarded by _isLosing.
		if (!Manager._isLose && transform.position.x < 2.3f && transform.position.x > -2.3f)
		{
			if (!Manager._isPause)
			{
				_mainCamera.transform.position = Vector3.Lerp(_mainCamera.transform.position, new Vector3(0, transform.position.y - 1, -10), _moveSpeed * Time.deltaTime);
			}
		}
		else if (!_isLosing)
		{
			_isLosing = true;
			_voiceManager.SendMessage("_lose");
		}

		if (Manager._isLose)
		{
			GetComponent<Rigidbody2D>().gravityScale = 0;
			transform.position = new Vector2(0, 20);
		}

		if (!Manager._isPause && !Manager._isLose && Input.GetMouseButtonDown(0))
		{
			Voices._waitPlay = false;
			// Each click bumps the counter and starts a 6 s wait that carries its value; only a
			// wait whose value still matches sets _waitPlay. Clicks at 0 s and 2 s carry 1 and 2:
			// at 6 s 1 ≠ 2, and at 8 s the second wait sets it.
			_waitVoiceCounterToPlay++;
			StopCoroutine("_waitVoiceCounterToPlay");
			StartCoroutine(_IE_GotoVoiceWaitMode(_waitVoiceCounterToPlay));
		}

		if (!_firstClick)
		{
			_startVoice();
			_firstClick = true;
		}

		// Manager._isMarketingPlay makes this fire once, when the score first reaches 100. The
		// marketing line starts only if the saved Pay is 0 and no lose is under way.
		if (Manager._score >= 100 && !Manager._isMarketingPlay)
		{
			Manager._isMarketingPlay = true;
			if (!_isLosing && PlayerPrefs.GetInt("Pay") == 0)
			{
				StartCoroutine("_IE_VoiceMarketingPlay");
			}
		}
	}

	public void _setReady()
	{
		GetComponent<Rigidbody2D>().gravityScale = 2.5f;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Lose")
		{
			// A Lose trigger counts only at x ≥ 1.7 or x ≤ -1.7, and the _isLose check keeps the
			// sound and the _lose message from repeating.
			if (transform.position.x >= 1.7f || transform.position.x <= -1.7f)
			{
				if (!Manager._isLose)
				{
					Manager._soundsPlay[2].Play();
					Manager._isLose = true;
					_manager.SendMessage("_lose");
				}
			}
		}

		if (other.tag == "point_to_spawn")
		{
			other.tag = "Untagged";
		}
	}

	private void OnMouseDown()
	{
		// Toggles talking and the mouth; the 0.3 s lock in _IE_Set_isChangingTalkMode ignores
		// further clicks until it ends.
		if (!_isLosing && !_isChangingTalkMode)
		{
			if (_isTalking)
			{
				_isTalking = false;
				_voiceManager.SendMessage("_mute_mouth", false);
				_isChangingTalkMode = true;
				StartCoroutine(_IE_Set_isChangingTalkMode());
			}
			else
			{
				_isTalking = true;
				_voiceManager.SendMessage("_mute_mouth", true);
				_isChangingTalkMode = true;
				StartCoroutine(_IE_Set_isChangingTalkMode());
			}
		}
	}

	//IE-ers
	private IEnumerator _randomVoicesPlay()
	{
		// Every 6 s one of two voice types is picked at even odds while talking is on; the
		// coroutine restarts itself by name, so it loops until _stopVoice or the object is destroyed.
		yield return new WaitForSeconds(6f);

		int _tmpRND = Random.Range(0, 2);
		if (_isTalking)
		{
			switch (_tmpRND)
			{
				case 0:
					StartCoroutine(_IE_VoiceTrainingPlay());
					break;
				case 1:
					StartCoroutine(_IE_VoiceOtherPlay());
					break;
			}
		}

		StartCoroutine("_randomVoicesPlay");
	}

	private IEnumerator _IE_VoiceTrainingPlay()
	{
		if (!Manager._isLose)
		{
			_voiceManager.SendMessage("_training");
		}
		yield return null;
	}

	private IEnumerator _IE_VoiceOtherPlay()
	{
		if (!Manager._isLose)
		{
			_voiceManager.SendMessage("_other");
		}
		yield return null;
	}

	private IEnumerator _IE_VoiceMarketingPlay()
	{
		if (!Manager._isLose && !Manager._isPay)
		{
			_voiceManager.SendMessage("_marketing");
		}
		yield return null;
	}

	private IEnumerator _IE_GotoVoiceWaitMode(uint _tmpIndexCounter)
	{
		yield return new WaitForSeconds(6f);
		if (_tmpIndexCounter == _waitVoiceCounterToPlay)
		{
			Voices._waitPlay = true;
		}
		yield return null;
	}

	private IEnumerator _IE_InDay()
	{
		if (!Manager._isLose)
		{
			_voiceManager.SendMessage("_in_day");
		}
		yield return null;
	}

	private IEnumerator _IE_InNight()
	{
		if (!Manager._isLose)
		{
			_voiceManager.SendMessage("_in_night");
		}
		yield return null;
	}

	private IEnumerator _IE_LongTime()
	{
		if (!Manager._isLose)
		{
			_voiceManager.SendMessage("_long_time");
		}
		yield return null;
	}


	private IEnumerator _IE_Set_isChangingTalkMode()
	{
		yield return new WaitForSeconds(0.3f);
		_isChangingTalkMode = false;
	}
}
