/*
 * Runs the tutorial scene: it plays guide voices with a mouth animation, shows and hides step
 * panels, and controls which training blocks accept touches. It also runs a shrinking double-score
 * timer after an explosion and records completion in PlayerPrefs. Awake skips the scene when the
 * tutorial was already finished, unless _testIt is set, which clears the flags so it replays. A
 * loss reloads the scene through _IE_Lose, so the static flags survive. Start resets them, except
 * the restart counter, which limits the opening voice to the first run. The step coroutines set
 * _isPlaying false while a panel is shown, and the matching _setStep Off methods set it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ArabicSupport;

public class Training : MonoBehaviour
{
    #region Serialize Fields
    [SerializeField] private AudioSource[] _voice;
    [SerializeField] private AudioSource _dangerEFX;
    [SerializeField] private AudioSource _audTimerX2;
	[SerializeField] private GameObject _character;
	[SerializeField] private GameObject _PS_Explosion;
    [SerializeField] private GameObject _psDelete;
    [SerializeField] private GameObject _hand;
    [SerializeField] private GameObject _panelX2;
    [SerializeField] private GameObject _panelStep3;
    [SerializeField] private GameObject _panelStep4;
    [SerializeField] private GameObject _panelCharacterTrn;
    [SerializeField] private GameObject _panelEnd;
    [SerializeField] private GameObject _panelStepEnd;
    [SerializeField] private GameObject _sprBackground;
    [SerializeField] private GameObject _sprHandDanger;
    [SerializeField] private GameObject _audTouch;
    [SerializeField] private GameObject _panelCharacterTrnDanger;
    [SerializeField] private GameObject[] _shapesStep1;
    #endregion
    #region Changable Variables
    public Color[] _spawnColor;
    public static bool _isPlaying;
    public static bool _canTouch;
    public static bool _isX2;
    public static bool _charMute;
    public static bool _isLose;
    public static bool _isEnded;
    public static bool _leadShowed;
    public static Vector2 _mousePos;
    #endregion
    private Color _tmpPatternColor;
    [SerializeField] private Animator _charMouth;
    [SerializeField] private Animator _x2Anim;
    [SerializeField] private Animator _animCharLead;
    [SerializeField] private Animator _animPanelLead;
    /// <summary>
    /// Indexed up to 3 by the step methods, so it needs at least four entries.
    /// </summary>
    public bool[] _stepChecked;
    /// <summary>
    /// Static, so it survives the reload in _IE_Lose; Start plays the first voice only while it is
    /// zero.
    /// </summary>
    public static int _numberOfRestart;
    #region Score Variables
    public static int _trainingScore;
    [SerializeField] private Text _txtScore;
    [SerializeField] private Image _imgX2Progress;
    #endregion

    // test mode :
    [SerializeField] bool _testIt;

	void Awake()
    {
        if(_testIt == false)
        {
            _sprBackground.SetActive(false);
            if(PlayerPrefs.HasKey("Training"))
            {
                // Scene 1 is loaded once the Training flag exists; _gotoScene also sets that flag
                // before loading.
                _gotoScene(1);
            }
        }
        else
        {
            // Test mode clears both flags so the tutorial runs again on every start.
            PlayerPrefs.DeleteKey("Training");
            PlayerPrefs.DeleteKey("CharacterTraining");
        }
    }
    void Start()
    {
        // Switching the panel on and off in one call lets its components run Awake and OnEnable
        // once while it stays hidden.
        _panelStep3.SetActive(true);
        _panelStep3.SetActive(false);
        // These statics outlive a scene reload, so every restart begins from a clean state here.
        _isLose = false;
        _charMute = false;
        _isX2 = false;
        _isPlaying = true;
        _trainingScore = 0;
        _leadShowed = false;
        

        if(_numberOfRestart == 0)
        {
            _playCharacter(0);
        }
    }
    void Update() {
        _txtScore.text = _trainingScore.ToString();
    }

    [System.Obsolete]
    public void _psCreator(Color _tmpGetColor)
    {
        GameObject _tmpCreateParticle;
        // Particles appear at the stored touch position; the color is set on the root and then,
        // through GetComponentsInChildren, on every child system including the root again.
        _tmpCreateParticle = Instantiate(_psDelete, _mousePos, new Quaternion(transform.rotation.x, 180, transform.rotation.z, 0));
        _tmpCreateParticle.GetComponent<ParticleSystem>().startColor = _tmpGetColor;
        var _tmpFindChilds = _tmpCreateParticle.GetComponentsInChildren<ParticleSystem>();
        Instantiate(_audTouch, Vector2.zero, Quaternion.identity);
        for(int i = 0; i < _tmpFindChilds.Length; i++)
        {
            _tmpFindChilds[i].startColor = _tmpGetColor;
        }
        _tmpCreateParticle.GetComponent<ParticleSystem>().Play();
        // The score pop animation is switched off after 0.15 s by _IE_SetFalseScoreAnim.
        _txtScore.GetComponent<Animator>().SetBool("on", true);
        StartCoroutine(_IE_SetFalseScoreAnim());
    }    

    public void _cutVoices()
    {
        for(int i = 0; i < _voice.Length; i++)
        {
            _voice[i].Stop();
        }
    }
    public void _playCharacter(byte _index)
    {
        if(_charMute == false)
        {
            // _index must be a valid index into _voice; the mouth animator gets the same index and
            // returns to -1 after 0.1 s.
            _voice[_index].Play();
            _charMouth.SetInteger("index", _index);
            StartCoroutine(_IE_SetCharAnimToZero());
        }
    }
    public void _setBlocksTouch(byte _index)
    {
        _shapesStep1[_index].GetComponent<BlocksTraining>()._canTouch = true;
    }
    public void _disableGameObject(GameObject _obj)
    {
        _obj.SetActive(false);
    }
    public void _createExplosionParticle(Vector3 _posToCreate)
    {
        _isPlaying = true;
        Instantiate(_PS_Explosion, _posToCreate, transform.rotation);
        _dangerEFX.Play();
        StartCoroutine(_IE_X2());
        // Called with false, so both panel animators are set back to not ended on a later frame.
        StartCoroutine(_setSpeedPanel(false));
        _panelCharacterTrnDanger.GetComponent<Animator>().SetBool("ended", false);
        Handheld.Vibrate();
    }
    public void _setStep3Off()
    {
        _isPlaying = true;
        _stepChecked[2] = true;
    }
    public void _setStep4Off()
    {
        _isPlaying = true;
        _stepChecked[3] = true;
    }
    public void _setCharOff()
    {
        _panelCharacterTrn.SetActive(false);
    }
    #region voice index
    public void _handStatus(bool _value)
    {
        _hand.SetActive(_value);
    }
        
    public void _voice_3()
    {
        _playCharacter(3);
    }
    #endregion
    public void _gotoScene(int _scene)
    {
        // Marks the tutorial as done, so Awake skips it next time.
        PlayerPrefs.SetInt("Training", 1);
        PlayerPrefs.Save();
        SceneManager.LoadScene(_scene);
    }
    public void _endTraining()
    {
        _isEnded = true;
        _isPlaying = false;
        _panelEnd.SetActive(true);
        _panelStepEnd.SetActive(true);
        _panelCharacterTrn.SetActive(true);
        _panelStepEnd.GetComponent<Animator>().SetBool("ended", true);
        _panelCharacterTrn.GetComponent<Animator>().SetBool("ended", true);
        PlayerPrefs.SetInt("Training", 1);
        PlayerPrefs.Save();
        // Every training block stops accepting touches once the tutorial ends.
        var _GetAllBlocks = FindObjectsOfType<BlocksTraining>();
        foreach(var _item in _GetAllBlocks)
        {
            _item._canTouch = false;
        }
    }
    public void _setLeadPanel()
    {
        _animCharLead.GetComponent<Animator>().SetBool("ended", false);
        _animPanelLead.GetComponent<Animator>().SetBool("ended", false);
    }
    #region IEnumerators
    IEnumerator _IE_SetCharAnimToZero()
    {
        yield return new WaitForSeconds(.1f);
        _charMouth.SetInteger("index", -1);
    }
    public IEnumerator _IE_Lose()
    {
        yield return new WaitForSeconds(1.0f);
        // Restarts only if the tutorial did not end during the one-second wait.
        if(_isEnded == false)
        {
            _numberOfRestart++;
            SceneManager.LoadScene("Training");
        }
    }
    public IEnumerator _IE_Step2()
    {
        yield return new WaitForSeconds(1f);
        _playCharacter(1);
    }
    public IEnumerator _IE_Step3()
    {
        _isPlaying = false;
        yield return new WaitForSeconds(1f);
        _playCharacter(2);
        _panelStep3.SetActive(true);
        _panelCharacterTrn.SetActive(true);
    }
    public IEnumerator _IE_Step4()
    {
        _isPlaying = false;
        BlocksTraining[] _tmpFind;
        _tmpFind = FindObjectsOfType<BlocksTraining>();
        // Only blocks named 01_danger stay touchable during this step; all others are locked.
        for(int i = 0; i < _tmpFind.Length; i++)
        {
            if(_tmpFind[i].gameObject.name == "01_danger")
            {
                _tmpFind[i]._canTouch = true;
            }
            else
            {
                _tmpFind[i]._canTouch = false;
            }
        }
        _panelStep4.SetActive(true);
        _panelCharacterTrnDanger.SetActive(true);
        _sprHandDanger.SetActive(true);
        _panelStep4.GetComponent<Animator>().SetBool("ended", true);
        yield return null;
    }

    public IEnumerator _IE_X2()
    {
        _panelX2.SetActive(true);
        _isX2 = true;
        // The bar restarts full even if a previous timer was still draining it.
        if(_imgX2Progress.fillAmount != 1)
        {
            _imgX2Progress.fillAmount = 1;
        }
        _audTimerX2.Play();
        _x2Anim.SetBool("open", true);
        // From a full bar, 0.01 is taken every 0.08 s until 0.05 or less remains. That takes about
        // 95 steps, roughly 7.6 s. _isX2 then stays true for another 0.7 s while the panel closes.
        while(_imgX2Progress.fillAmount > 0.05f)
        {
            _imgX2Progress.fillAmount -= 0.01f;
            yield return new WaitForSeconds(.08f);
        }
        _x2Anim.SetBool("open", false);
        yield return new WaitForSeconds(.7f);
        _isX2 = false;
        _panelX2.SetActive(false);
        _audTimerX2.Stop();
    }
    IEnumerator _setSpeedPanel(bool _value)
    {
        // A zero wait still delays the rest to a later frame.
        yield return new WaitForSeconds(0f);
        _panelStep4.GetComponent<Animator>().SetBool("ended", _value);
        _panelCharacterTrn.GetComponent<Animator>().SetBool("ended", _value);
    }
    IEnumerator _IE_SetFalseScoreAnim()
    {
        yield return new WaitForSeconds(.15f);
        if(_txtScore.isActiveAndEnabled)
        {
            _txtScore.GetComponent<Animator>().SetBool("on", false);
        }
    }
    public IEnumerator _IE_DisableStepChar(Animator _anim)
    {
        yield return new WaitForSeconds(.3f);
        // Hides the whole object carrying the animator after 0.3 s.
        _anim.GetComponent<Transform>().gameObject.SetActive(false);
    }
    #endregion

    void OnGUI()
    {
    }
}
