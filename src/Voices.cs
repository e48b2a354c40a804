/*
 * Routes character voice requests to one of three character objects, selected by
 * Manager._charSwitch, using SendMessage with one method name per kind of line. Values 0, 1 and 2
 * pick _Gentleman, _Jerk and _Mazandarani; any other value sends nothing. The static _waitPlay
 * splits the calls into two phases. Most triggers work only while it is false, while _wait works
 * only once it is true, and _setWait flips it two seconds after being called. Update silences
 * every active character while the game is paused or the character object is inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Voices : MonoBehaviour
{
	[SerializeField] private GameObject _Gentleman;
	[SerializeField] private GameObject _Jerk;
	[SerializeField] private GameObject _Mazandarani;
	[SerializeField] private GameObject _character;
	/// <summary>
	/// Static, so it keeps its value across scenes until Start resets it to false.
	/// </summary>
	public static bool _waitPlay;

    // Start is called before the first frame update
    void Start()
    {
        _waitPlay = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame while the condition holds, so the cut message is sent repeatedly, and
        // only to character objects that are active in the hierarchy.
        if(Manager._isPause == true || _character.activeInHierarchy == false)
        {
            if(_Gentleman.activeInHierarchy)
            {
                // SendMessage with default options reports an error if no component on the target
                // has a method of this name.
                _Gentleman.SendMessage("_cutVoiceAndAnim");
            }
            if(_Jerk.activeInHierarchy)
            {
                _Jerk.SendMessage("_cutVoiceAndAnim");
            }
            if(_Mazandarani.activeInHierarchy)
            {
                _Mazandarani.SendMessage("_cutVoiceAndAnim");
            }

        }
    }
    public void _setWait()
    {
        // Once the coroutine below finishes, the regular triggers stop and only _wait plays.
        StartCoroutine(_setWaitStart());
    }
    public void _firstOfGame()
    {
        // Ignored once the waiting phase has begun; the same guard is used by every trigger except
        // _wait, _backUpAnimators and _mute_mouth.
        if(_waitPlay == false)
        {
            // A _charSwitch outside 0 to 2 falls to the default branch and nothing plays.
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomFirstOfGame");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomFirstOfGame");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomFirstOfGame");
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Not gated by _waitPlay, so it reaches the selected character in either phase.
    /// </summary>
    public void _backUpAnimators()
    {
        switch (Manager._charSwitch)
        {
            case 0:
                _Gentleman.SendMessage("_gotoBackUpSet");
                break;
            case 1:
                _Jerk.SendMessage("_gotoBackUpSet");
                break;
            case 2:
                _Mazandarani.SendMessage("_gotoBackUpSet");
                break;
            default:
                break;
        }
    }
    public void _hello()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomHello");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomHello");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomHello");
                    break;
                default:
                    break;
            }
        }
    }
    public void _lose()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomLose");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomLose");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomLose");
                    break;
                default:
                    break;
            }
        }
    }
    public void _record()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_newRecord");
                    break;
                case 1:
                    _Jerk.SendMessage("_newRecord");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_newRecord");
                    break;
                default:
                    break;
            }
        }
    }
    public void _wait()
    {
        // The only trigger that requires _waitPlay to be true; before _setWait completes it does
        // nothing.
        if(_waitPlay == true)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomWait");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomWait");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomWait");
                    break;
                default:
                    break;
            }
        }
    }
    public void _other()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomOther");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomOther");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomOther");
                    break;
                default:
                    break;
            }
        }
    }
    public void _training()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomTraining");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomTraining");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomTraining");
                    break;
                default:
                    break;
            }
        }
    }
    public void _marketing()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomMarketing");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomMarketing");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomMarketing");
                    break;
                default:
                    break;
            }
        }
    }
    public void _in_day()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomInDay");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomInDay");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomInDay");
                    break;
                default:
                    break;
            }
        }
    }
    public void _in_night()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomInNight");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomInNight");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomInNight");
                    break;
                default:
                    break;
            }
        }
    }
    public void _long_time()
    {
        if(_waitPlay == false)
        {
            switch (Manager._charSwitch)
            {
                case 0:
                    _Gentleman.SendMessage("_randomLongTime");
                    break;
                case 1:
                    _Jerk.SendMessage("_randomLongTime");
                    break;
                case 2:
                    _Mazandarani.SendMessage("_randomLongTime");
                    break;
                default:
                    break;
            }
        }
    }
	/// <summary>
	/// Passes the flag along as the message argument; like _backUpAnimators it ignores _waitPlay.
	/// </summary>
	public void _mute_mouth(bool _value)
	{
		switch (Manager._charSwitch)
		{
			case 0:
				_Gentleman.SendMessage("_setMute", _value);
				break;
			case 1:
				_Jerk.SendMessage("_setMute", _value);
			    break;
			case 2:
				_Mazandarani.SendMessage("_setMute", _value);
			    break;
			default:
				break;
		}
    }
    IEnumerator _setWaitStart()
    {
        // Deactivating or destroying this object within the two seconds stops the coroutine and
        // leaves _waitPlay false.
        yield return new WaitForSeconds(2f);
        _waitPlay = true;
    }
}
