/*
 * Plays a character's voice lines with matching animations, picking a random clip from one of
 * twelve groups of AudioSources. Start builds each group from the children of the first object
 * that carries a particular component type, so the scene hierarchy decides which clips belong to
 * which group. Each public trigger checks shared flags, swaps in a controller from _jerkAnims,
 * plays a random clip, sets the Animator's "index" to the same random number, and starts
 * _IE_EndAnimation. That coroutine clears the flags once the Animator is back at idle.
 * _isPlayingVoice keeps most triggers from overlapping, while the lose, new record and mute paths
 * first stop everything through _cutVoiceAndAnim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MazandaranVoice : MonoBehaviour
{

    /// <summary>
    /// Each group must hold at least one AudioSource, because Random.Range(0, 0) returns 0 and
    /// indexing an empty group fails.
    /// </summary>
    AudioSource [] _voiceStart ;
    AudioSource [] _voiceLose ;
    AudioSource [] _voiceNewRecord ;
    AudioSource [] _voiceHello1 ;
    AudioSource [] _voiceHello2 ;
    AudioSource [] _voiceWait ;
    AudioSource [] _voiceOther ;
    AudioSource [] _voiceTraining;
    AudioSource [] _voiceMarketing;
    AudioSource [] _voiceInDay;
    AudioSource [] _voiceInNight;
    AudioSource [] _voiceLongTime;

    /// <summary>
    /// Every trigger drives this Animator, and they only swap its controller, except _randomLose,
    /// which replaces the reference itself.
    /// </summary>
    [SerializeField]
    Animator _charAnim; 
    /// <summary>
    /// Holds the neutral controller that is shown after _cutVoiceAndAnim and when _setMute is
    /// passed true.
    /// </summary>
    [SerializeField]
    Animator _nonAnim;
    [SerializeField]
    Animator _muteAnim;
    /// <summary>
    /// The index matches the trigger: 0 start, 1 lose, 2 new record, 3 and 4 the two hellos, 5
    /// wait, 6 other, 7 training, 8 marketing, 9 day, 10 night and 11 long time, so the array needs
    /// twelve entries.
    /// </summary>
    [SerializeField]
    Animator [] _jerkAnims;
    /// <summary>
    /// Start copies the inspector references here, and _gotoBackUpSet restores them after
    /// _randomLose has redirected _charAnim.
    /// </summary>
    Animator _backupCharAnim;
    Animator _backupNonAnim;
    /// <summary>
    /// Set when a line starts, and cleared by _IE_EndAnimation at idle, by _gotoBackUpSet, or by
    /// muting.
    /// </summary>
    bool _isPlayingVoice;
    /// <summary>
    /// Guards _randomLose so that a second lose line cannot start while one is still running.
    /// </summary>
    bool _losing;

    void Start()
    {
        _isPlayingVoice = false;
        _backupCharAnim = _charAnim;
        _backupNonAnim = _nonAnim;
        // GetComponentInChildren returns the first match on this object or below it, and the group
        // is every AudioSource under that object; for example, the first CapsuleCollider2D marks
        // the start lines.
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
        // The day and night groups are found through an Image and a SpriteRenderer rather than a
        // collider, so any such component found earlier in the hierarchy would supply the group
        // instead.
        _voiceInDay = GetComponentInChildren<Image>().GetComponentsInChildren<AudioSource>();
        _voiceInNight = GetComponentInChildren<SpriteRenderer>().GetComponentsInChildren<AudioSource>();
        _voiceLongTime = GetComponentInChildren<TerrainCollider>().GetComponentsInChildren<AudioSource>();
    }
    /// <summary>
    /// Restores the original Animator references and allows new lines again; this is needed after
    /// _randomLose, which leaves _charAnim pointing at _jerkAnims[1].
    /// </summary>
    public void _gotoBackUpSet() {
        _charAnim = _backupCharAnim;
        _nonAnim = _backupNonAnim;
        _isPlayingVoice = false;
    }
    public void _randomFirstOfGame()
    {
        // Character._isTalking must be true for any line to play, and the start line is also
        // skipped while another line is playing.
        if ( !_isPlayingVoice&& (Character._isTalking))
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[0].runtimeAnimatorController;
            _isPlayingVoice = true;
            // The int overload of Random.Range excludes its upper bound, so with four start clips
            // _rand is 0 to 3.
            int _rand = UnityEngine.Random.Range(0,_voiceStart.Length);
            // After Stop the source is not playing, so the check below passes and the clip always
            // starts from its beginning.
            _voiceStart[_rand].Stop();
            if (!_voiceStart[_rand].isPlaying)
            {
                _voiceStart[_rand].Play();
            }
            // The chosen clip number is also passed as the Animator "index", so the controller
            // receives the same number as the clip.
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
        
    }
    public void _randomHello()
    {
        // Before the first hello only the first greeting is used; after it the two greetings are
        // mixed.
        if (!Manager._firstHello)
        {
            if (!_isPlayingVoice && (Character._isTalking))
            {
                _hello1();
            }
        }

        else
        {
            // The int overload returns 0 to 9, which is stored as a float: 0 to 5 picks _hello1
            // and 6 to 9 picks _hello2, a 6 to 4 split.
            float _randomNum = UnityEngine.Random.Range(0,10);
            if (_randomNum <= 5 && !_isPlayingVoice && (Character._isTalking) )
            {
                _hello1();
            }
            // Only one branch can run, because the ranges do not overlap and _hello1 has already
            // set _isPlayingVoice.
            if (_randomNum > 5 && !_isPlayingVoice && (Character._isTalking))
            {
                _hello2();
            }

           
        }
    }

    private void _hello1(){
        _charAnim.runtimeAnimatorController = _jerkAnims[3].runtimeAnimatorController;
        _isPlayingVoice = true;
        int _rand = UnityEngine.Random.Range(0, _voiceHello1.Length);
        _voiceHello1[_rand].Stop();
        if (!_voiceHello1[_rand].isPlaying)
        {
            _voiceHello1[_rand].Play();
        }
        _playAnim(_rand);
        StartCoroutine(_IE_EndAnimation());
        // Writes a FirstHello key of 1 to PlayerPrefs and saves it at once with PlayerPrefs.Save.
        PlayerPrefs.SetInt("FirstHello",1);
        PlayerPrefs.Save();
    }
    private void _hello2()
    {
        _charAnim.runtimeAnimatorController = _jerkAnims[4].runtimeAnimatorController;
        _isPlayingVoice = true;
        int _rand = UnityEngine.Random.Range(0, _voiceHello2.Length);
        _voiceHello2[_rand].Stop();
        if (!_voiceHello2[_rand].isPlaying)
        {
            _voiceHello2[_rand].Play();
        }
        _playAnim(_rand);
        StartCoroutine(_IE_EndAnimation());
    }
    public void _randomLose() {
        // Unlike the other triggers, this one ignores _isPlayingVoice, so a lose line interrupts
        // whatever is playing.
        if (!_losing && !Manager._isLose && Character._isLosing && Character._isTalking)
        {
            
            // Stops every group and resets the controller before the lose animation is set.
            _cutVoiceAndAnim();

            _charAnim.runtimeAnimatorController = _jerkAnims[1].runtimeAnimatorController;
            _isPlayingVoice = true;
            _losing = true;
            // From here on every method drives _jerkAnims[1] itself, including the idle check in
            // the end coroutine, until _gotoBackUpSet restores the original.
            _charAnim = _jerkAnims[1];
            int _rand = UnityEngine.Random.Range(0, _voiceLose.Length);
            _voiceLose[_rand].Stop();
            if (!_voiceLose[_rand].isPlaying)
            {
                _voiceLose[_rand].Play();
            }
            _playAnim(_rand);
            // The interrupted line's end coroutine is stopped, so only this line's one clears the
            // flags.
            StopAllCoroutines();
            StartCoroutine(_IE_EndAnimation());
            // Clearing the flag here means a lose line plays once each time Character._isLosing is
            // raised.
            Character._isLosing = false;
        } 

    }
    public void _newRecord() {

        // The new record line plays only when nothing else is playing, and it still cuts all
        // groups first.
        if ((!_isPlayingVoice) && (Character._isTalking))
        {
            _cutVoiceAndAnim();
            _charAnim.runtimeAnimatorController = _jerkAnims[2].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceNewRecord.Length);
            _voiceNewRecord[_rand].Stop();
            if (!_voiceNewRecord[_rand].isPlaying)
            {
                _voiceNewRecord[_rand].Play();
            }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        } 
    }
    public void _randomWait()
    {
        if (!_isPlayingVoice && (Character._isTalking))
        {
            Debug.Log("wait");
            _charAnim.runtimeAnimatorController = _jerkAnims[5].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceWait.Length);
            _voiceWait[_rand].Stop();
            if (!_voiceWait[_rand].isPlaying)             {
                _voiceWait[_rand].Play();             }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
        
    }
    public void _randomOther()
    {
        if (!_isPlayingVoice && (Character._isTalking))
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[6].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceOther.Length);
            _voiceOther[_rand].Stop();
            if (!_voiceOther[_rand].isPlaying)
            {
                _voiceOther[_rand].Play();
            }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
        
    }
    public void _randomTraining() {
        if (!_isPlayingVoice && (Character._isTalking))
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[7].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceTraining.Length);
            _voiceTraining[_rand].Stop();
            if (!_voiceTraining[_rand].isPlaying)
            {
                _voiceTraining[_rand].Play();
            }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
    }

    public void _randomMarketing()
    {
        if (!_isPlayingVoice && (Character._isTalking))
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[8].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceMarketing.Length);
            _voiceMarketing[_rand].Stop();
            if (!_voiceMarketing[_rand].isPlaying)
            {
                _voiceMarketing[_rand].Play();
            }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
    }


    public void _randomInDay()
    {
        if (!_isPlayingVoice && (Character._isTalking))
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[9].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceInDay.Length);
            _voiceInDay[_rand].Stop();
            if (!_voiceInDay[_rand].isPlaying)
            {
                _voiceInDay[_rand].Play();
            }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
    }
    public void _randomInNight()
    {
        if (!_isPlayingVoice && (Character._isTalking))
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[10].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceInNight.Length);
            _voiceInNight[_rand].Stop();
            if (!_voiceInNight[_rand].isPlaying)
            {
                _voiceInNight[_rand].Play();
            }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
    }
    public void _randomLongTime()
    {
        if (!_isPlayingVoice && (Character._isTalking))
        {
            _charAnim.runtimeAnimatorController = _jerkAnims[11].runtimeAnimatorController;
            _isPlayingVoice = true;
            int _rand = UnityEngine.Random.Range(0, _voiceLongTime.Length);
            _voiceLongTime[_rand].Stop();
            if (!_voiceLongTime[_rand].isPlaying)
            {
                _voiceLongTime[_rand].Play();
            }
            _playAnim(_rand);
            StartCoroutine(_IE_EndAnimation());
        }
    }   
    /// <summary>
    /// Sets the "index" integer on whichever Animator _charAnim refers to at the time of the call.
    /// </summary>
    public void _playAnim(int _index)
    {
        _charAnim.SetInteger("index" , _index);
    }
    /// <summary>
    /// Passing false stops all lines and shows the mute controller; passing true shows the neutral
    /// controller and leaves the audio alone.
    /// </summary>
    public void _setMute(bool _value) {

        if (!_value)
        {
            _cutVoiceAndAnim();
            _charAnim.runtimeAnimatorController = _muteAnim.runtimeAnimatorController;
            // Clearing the flag lets the next trigger play, although an end coroutine that is
            // still running may clear the flags again later.
            _isPlayingVoice = false;
        }
        else {
            _charAnim.runtimeAnimatorController = _nonAnim.runtimeAnimatorController;
        }
        
    }

    /// <summary>
    /// Stops every group, _voiceLose included, so a lose line does not keep playing through this
    /// call. Afterwards the neutral controller is shown.
    /// </summary>
    public void _cutVoiceAndAnim() {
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

    /// <summary>
    /// Waits half a second so the Animator can leave idle after "index" changes, then polls once
    /// per frame until layer 0 is in a state named "idle".
    /// </summary>
    IEnumerator _IE_EndAnimation()
    {
        yield return new WaitForSeconds(0.5f);
        while (!_charAnim.GetCurrentAnimatorStateInfo(0).IsName("idle"))
        {
            yield return null;
        }
        // Setting "index" to -1 resets it to no line, and all three flags are cleared together,
        // including Character._isLosing.
        _charAnim.SetInteger("index", -1);
        _losing = false;
        Character._isLosing = false;
        _isPlayingVoice = false;

    }

    
}
