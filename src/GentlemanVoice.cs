/*
 * Plays a randomly chosen voice clip from one of twelve groups on a character and drives the
 * character's Animator alongside it. Start collects each group as the AudioSources found under a
 * marker component. Each public trigger checks the shared Character._isTalking flag and the local
 * _isPlayingVoice flag, puts the matching controller from _jerkAnims on _charAnim, plays a clip
 * and sets the Animator's "index" parameter. _IE_EndAnimation then waits for the animator to reach
 * "idle" and clears the flags. Ordinary lines are refused while one is running. The lose line
 * skips that check and interrupts, and _setMute and _gotoBackUpSet clear the flag directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GentlemanVoice : MonoBehaviour
{
    /// <summary>
    /// Each array is one line group. A group with no AudioSource makes its trigger throw:
    /// Random.Range(0, 0) returns 0, and element 0 is then read from an empty array.
    /// </summary>
    private AudioSource[] _voiceStart;
    private AudioSource[] _voiceLose;
    private AudioSource[] _voiceNewRecord;
    private AudioSource[] _voiceHello1;
    private AudioSource[] _voiceHello2;
    private AudioSource[] _voiceWait;
    private AudioSource[] _voiceOther;
    private AudioSource[] _voiceTraining;
    private AudioSource[] _voiceMarketing;
    private AudioSource[] _voiceInDay;
    private AudioSource[] _voiceInNight;
    private AudioSource[] _voiceLongTime;

    /// <summary>
    /// _charAnim is the Animator whose controller is swapped for each line. _nonAnim and _muteAnim
    /// only lend their controllers for the neutral and mute states. _jerkAnims lends one controller
    /// per group, so it needs at least 12 entries (indices 0 to 11).
    /// </summary>
    [SerializeField] private Animator _charAnim;
    [SerializeField] private Animator _nonAnim;
    [SerializeField] private Animator _muteAnim;
    [SerializeField] private Animator[] _jerkAnims;

    /// <summary>
    /// These keep the inspector references taken in Start, because _randomLose replaces _charAnim
    /// with _jerkAnims[1]; _gotoBackUpSet puts them back.
    /// </summary>
    private Animator _backupCharAnim;
    private Animator _backupNonAnim;

    /// <summary>
    /// _isPlayingVoice refuses new ordinary lines until _IE_EndAnimation clears it. _losing refuses
    /// a second lose line in the same way.
    /// </summary>
    private bool _isPlayingVoice = false;
    private bool _losing = false;

    private void Start()
    {
        _isPlayingVoice = false;
        _backupCharAnim = _charAnim;
        _backupNonAnim = _nonAnim;

        // Each group is the set of AudioSources on and below the first object (this one or a
        // child) carrying one marker component type. Every marker type listed here must be
        // present, or GetComponentInChildren returns null and Start throws.
        _voiceStart = GetComponentInChildren<CapsuleCollider2D>().GetComponentsInChildren<AudioSource>();
        _voiceLose = GetComponentInChildren<BoxCollider2D>().GetComponentsInChildren<AudioSource>();
        _losing = false;
        _voiceNewRecord = GetComponentInChildren<PolygonCollider2D>().GetComponentsInChildren<AudioSource>();
        _voiceHello1 = GetComponentInChildren<CircleCollider2D>().GetComponentsInChildren<AudioSource>();
        _voiceHello2 = GetComponentInChildren<EdgeCollider2D>().GetComponentsInChildren<AudioSource>();
        _voiceWait = GetComponentInChildren<BoxCollider>().GetComponentsInChildren<AudioSource>();
        _voiceOther = GetComponentInChildren<SphereCollider>().GetComponentsInChildren<AudioSource>();
        _voiceTraining = GetComponentInChildren<CapsuleCollider>().GetComponentsInChildren<AudioSource>();
        _voiceMarketing = GetComponentInChildren<MeshCollider>().GetComponentsInChildren<AudioSource>();
        _voiceInDay = GetComponentInChildren<UnityEngine.UI.Image>().GetComponentsInChildren<AudioSource>();
        _voiceInNight = GetComponentInChildren<SpriteRenderer>().GetComponentsInChildren<AudioSource>();
        _voiceLongTime = GetComponentInChildren<TerrainCollider>().GetComponentsInChildren<AudioSource>();
    }

    /// <summary>
    /// Restores the animators saved in Start, undoing the swap made by _randomLose, and lets
    /// triggers run again. _losing is not reset here; only _IE_EndAnimation clears it.
    /// </summary>
    public void _gotoBackUpSet()
    {
        _charAnim = _backupCharAnim;
        _nonAnim = _backupNonAnim;
        _isPlayingVoice = false;
    }

    /// <summary>
    /// Start-of-game line on controller 0. After Stop the isPlaying check is false, so Play runs
    /// and the chosen clip restarts from its beginning even if it was sounding.
    /// </summary>
    public void _randomFirstOfGame()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[0].runtimeAnimatorController;
            _isPlayingVoice = true;
            // The int overload excludes the upper bound, so with 4 clips the index is 0 to 3. The
            // same number goes to _playAnim, so clip i is paired with animation index i.
            int _ranIndex = UnityEngine.Random.Range(0, _voiceStart.Length);
            _voiceStart[_ranIndex].Stop();
            if (!_voiceStart[_ranIndex].isPlaying)
            {
                _voiceStart[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    public void _randomHello()
    {
        // While Manager._firstHello is false, only the hello1 group is used.
        if (Manager._firstHello == false)
        {
            if (!_isPlayingVoice && Character._isTalking)
            {
                _hello1();
            }
        }
        else
        {
            // The int overload returns 0 to 9, stored here as a whole-number float. Values 0 to 5
            // pick hello1 and 6 to 9 pick hello2, so hello1 wins 6 times in 10 (5 gives hello1, 6
            // gives hello2). The two conditions exclude each other, so at most one line starts.
            float _ranIndex = UnityEngine.Random.Range(0, 10);
            if (_ranIndex <= 5 && !_isPlayingVoice && Character._isTalking)
            {
                _hello1();
            }
            if (_ranIndex > 5 && !_isPlayingVoice && Character._isTalking)
            {
                _hello2();
            }
        }
    }

    /// <summary>
    /// Hello1 line on controller 3. Unlike the other lines, it also writes "FirstHello" = 1 to
    /// PlayerPrefs and saves at once, each time it plays.
    /// </summary>
    private void _hello1()
    {
        _charAnim.runtimeAnimatorController = _jerkAnims[3].runtimeAnimatorController;
        _isPlayingVoice = true;
        int _ranIndex = UnityEngine.Random.Range(0, _voiceHello1.Length);
        _voiceHello1[_ranIndex].Stop();
        if (!_voiceHello1[_ranIndex].isPlaying)
        {
            _voiceHello1[_ranIndex].Play();
        }

        _playAnim(_ranIndex);
        StartCoroutine(_IE_EndAnimation());
        PlayerPrefs.SetInt("FirstHello", 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Hello2 line on controller 4. It checks no flags itself and relies on _randomHello having
    /// checked them.
    /// </summary>
    private void _hello2()
    {
        _charAnim.runtimeAnimatorController = _jerkAnims[4].runtimeAnimatorController;
        _isPlayingVoice = true;
        int _ranIndex = UnityEngine.Random.Range(0, _voiceHello2.Length);
        _voiceHello2[_ranIndex].Stop();
        if (!_voiceHello2[_ranIndex].isPlaying)
        {
            _voiceHello2[_ranIndex].Play();
        }

        _playAnim(_ranIndex);
        StartCoroutine(_IE_EndAnimation());
    }

    /// <summary>
    /// Lose line on controller 1. It ignores _isPlayingVoice and interrupts any current line. It
    /// runs only when _losing and Manager._isLose are false and both Character._isLosing and
    /// Character._isTalking are true.
    /// </summary>
    public void _randomLose()
    {
        if (!_losing)
        {
            if (!Manager._isLose && Character._isLosing && Character._isTalking)
            {
                // Stops every group and applies the neutral controller, which the next line then
                // overwrites with the lose controller.
                _cutVoiceAndAnim();
                _charAnim.runtimeAnimatorController = _jerkAnims[1].runtimeAnimatorController;
                _isPlayingVoice = true;
                _losing = true;
                // From here _charAnim is the _jerkAnims[1] Animator itself. Later triggers,
                // _playAnim and _IE_EndAnimation all act on it until _gotoBackUpSet restores the
                // saved reference.
                _charAnim = _jerkAnims[1];

                int _ranIndex = UnityEngine.Random.Range(0, _voiceLose.Length);

                // Stopping the selected clip restarts it from the beginning; the lose controller
                // of _jerkAnims[1] is left as it is.
                _voiceLose[_ranIndex].Stop();
                if (!_voiceLose[_ranIndex].isPlaying)
                {
                    _voiceLose[_ranIndex].Play();
                }

                _playAnim(_ranIndex);

                // The interrupted line's end coroutine is stopped, so only this line's one clears
                // the flags.
                StopAllCoroutines();
                StartCoroutine(_IE_EndAnimation());

                // Clears the shared flag at once, so Character._isLosing must be set again before
                // another lose can pass the check.
                Character._isLosing = false;
            }
        }
    }

    /// <summary>
    /// New-record line on controller 2. Like lose it stops all groups first, but it still refuses
    /// to start while a line is running.
    /// </summary>
    public void _newRecord()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _cutVoiceAndAnim();
            _charAnim.runtimeAnimatorController = _jerkAnims[2].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceNewRecord.Length);
            _voiceNewRecord[_ranIndex].Stop();
            if (!_voiceNewRecord[_ranIndex].isPlaying)
            {
                _voiceNewRecord[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Waiting line on controller 5, built the same way as the start line.
    /// </summary>
    public void _randomWait()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[5].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceWait.Length);
            _voiceWait[_ranIndex].Stop();
            if (!_voiceWait[_ranIndex].isPlaying)
            {
                _voiceWait[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Line from the "other" group on controller 6.
    /// </summary>
    public void _randomOther()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[6].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceOther.Length);
            _voiceOther[_ranIndex].Stop();
            if (!_voiceOther[_ranIndex].isPlaying)
            {
                _voiceOther[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Training line on controller 7.
    /// </summary>
    public void _randomTraining()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[7].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceTraining.Length);
            _voiceTraining[_ranIndex].Stop();
            if (!_voiceTraining[_ranIndex].isPlaying)
            {
                _voiceTraining[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Marketing line on controller 8.
    /// </summary>
    public void _randomMarketing()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[8].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceMarketing.Length);
            _voiceMarketing[_ranIndex].Stop();
            if (!_voiceMarketing[_ranIndex].isPlaying)
            {
                _voiceMarketing[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Daytime line on controller 9.
    /// </summary>
    public void _randomInDay()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[9].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceInDay.Length);
            _voiceInDay[_ranIndex].Stop();
            if (!_voiceInDay[_ranIndex].isPlaying)
            {
                _voiceInDay[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Night-time line on controller 10.
    /// </summary>
    public void _randomInNight()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[10].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceInNight.Length);
            _voiceInNight[_ranIndex].Stop();
            if (!_voiceInNight[_ranIndex].isPlaying)
            {
                _voiceInNight[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Long-time line on controller 11, the highest index read from _jerkAnims.
    /// </summary>
    public void _randomLongTime()
    {
        if (!_isPlayingVoice && Character._isTalking)
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[11].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _ranIndex = UnityEngine.Random.Range(0, _voiceLongTime.Length);
            _voiceLongTime[_ranIndex].Stop();
            if (!_voiceLongTime[_ranIndex].isPlaying)
            {
                _voiceLongTime[_ranIndex].Play();
            }

            _playAnim(_ranIndex);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    /// <summary>
    /// Writes the "index" integer parameter on whatever Animator _charAnim currently refers to.
    /// _IE_EndAnimation sets it back to -1 when a line ends.
    /// </summary>
    public void _playAnim(int _index)
    {
        _charAnim.SetInteger("index", _index);
    }

    /// <summary>
    /// Passing false stops every group, applies the mute controller and clears _isPlayingVoice so
    /// triggers can run again. Passing true only puts the neutral controller back and touches
    /// neither sounds nor flags. A pending _IE_EndAnimation is not stopped in either case.
    /// </summary>
    public void _setMute(bool _value)
    {
        if (_value == false)
        {
            _cutVoiceAndAnim();
            _charAnim.runtimeAnimatorController = _muteAnim.runtimeAnimatorController;
            _isPlayingVoice = false;
        }
        else
        {
            _charAnim.runtimeAnimatorController = _nonAnim.runtimeAnimatorController;
        }
    }

    /// <summary>
    /// Stops every clip in all twelve groups, then puts the neutral controller on _charAnim. It
    /// leaves _isPlayingVoice, _losing and the "index" parameter unchanged.
    /// </summary>
    public void _cutVoiceAndAnim()
    {
        for (int i = 0; i < _voiceHello1.Length; i++)
        {
            _voiceHello1[i].Stop();
        }
        for (int i = 0; i < _voiceHello2.Length; i++)
        {
            _voiceHello2[i].Stop();
        }
        for (int i = 0; i < _voiceLose.Length; i++)
        {
            _voiceLose[i].Stop();
        }
        for (int i = 0; i < _voiceNewRecord.Length; i++)
        {
            _voiceNewRecord[i].Stop();
        }
        for (int i = 0; i < _voiceOther.Length; i++)
        {
            _voiceOther[i].Stop();
        }
        for (int i = 0; i < _voiceStart.Length; i++)
        {
            _voiceStart[i].Stop();
        }
        for (int i = 0; i < _voiceWait.Length; i++)
        {
            _voiceWait[i].Stop();
        }
        for (int i = 0; i < _voiceTraining.Length; i++)
        {
            _voiceTraining[i].Stop();
        }
        for (int i = 0; i < _voiceInDay.Length; i++)
        {
            _voiceInDay[i].Stop();
        }
        for (int i = 0; i < _voiceInNight.Length; i++)
        {
            _voiceInNight[i].Stop();
        }
        for (int i = 0; i < _voiceLongTime.Length; i++)
        {
            _voiceLongTime[i].Stop();
        }
        for (int i = 0; i < _voiceMarketing.Length; i++)
        {
            _voiceMarketing[i].Stop();
        }

        _charAnim.runtimeAnimatorController = _nonAnim.runtimeAnimatorController;
    }

    private void OnGUI()
    {
    }


    /// <summary>
    /// After 0.5 s this polls once per frame until layer 0 of _charAnim is in a state named "idle".
    /// It then resets "index" to -1 and clears _losing, Character._isLosing and _isPlayingVoice.
    /// The delay keeps the first check from seeing the idle state left over from before the new
    /// index took effect. _charAnim is read on every poll, so after _randomLose swaps it the loop
    /// watches the new Animator. If layer 0 has no "idle" state, the flags stay set.
    /// </summary>
    IEnumerator _IE_EndAnimation()
    {
        yield return new WaitForSeconds(0.5f);
        while (!_charAnim.GetCurrentAnimatorStateInfo(0).IsName("idle"))
        {
            yield return null;
        }
        _charAnim.SetInteger("index", -1);
        _losing = false;
        Character._isLosing = false;
        _isPlayingVoice = false;
    }
}
