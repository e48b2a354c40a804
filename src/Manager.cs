/*
 * Runs the main game scene. At startup it reads login, pay, score, coin, character and restart
 * flags from PlayerPrefs, and it keeps the run state in public static fields that other scripts
 * read and that outlive scene reloads. Each frame it refreshes the score and coin texts and the
 * chosen character's sprite and animators, and it places danger and diamond blocks at set scores.
 * Scoring goes through _setScore, which raises _beforeScore at once while coroutines count _score
 * and _maxScore up toward it. Losing, pausing, resuming and retrying save state and clear the ES3
 * building keys, and resume or retry reload Main with an isRestarting flag that Start reads back.
 * Other objects are reached through SendMessage and tags, so a renamed receiver method or tag only
 * shows up at run time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Manager : MonoBehaviour
{
    /// <summary>
    /// Block group prefabs. Awake spawns one at the origin, and _IE_blocksCreator spawns later ones
    /// at _insPos, each picked at random.
    /// </summary>
    [SerializeField] private GameObject[] _groupsPTT;
    [SerializeField] private GameObject[] _Bubbles;
    /// <summary>
    /// Indexed by _charSwitch. Start sets _charCount to its length minus one, so this array's
    /// length sets how many characters _changeCharacter cycles through.
    /// </summary>
    [SerializeField] private Sprite[] _charactersSPR;
    [SerializeField] private Sprite[] _backGroundSprites;
    /// <summary>
    /// Preview sprites, also indexed by _charSwitch, so this array needs at least as many entries
    /// as _charactersSPR.
    /// </summary>
    [SerializeField] private Sprite[] _preCharSpr;
    /// <summary>
    /// Found by the MainCamera tag in Start. _retry moves it back to the origin, and the background
    /// coroutine parents new backgrounds to it.
    /// </summary>
    private GameObject _camera;
    [SerializeField] private GameObject _character;
    [SerializeField] private GameObject _panelLose;
    [SerializeField] private GameObject _panelPause;
    [SerializeField] private GameObject _psDelete;
    [SerializeField] private GameObject _buttonManager;
    [SerializeField] private GameObject _messageBoxPanel;
    [SerializeField] private GameObject _btnInviteMessageBox;
    [SerializeField] private GameObject _menuImgCharacter;
    [SerializeField] private GameObject _sync;
    [SerializeField] private GameObject _voiceManager;
    [SerializeField] private GameObject _panelGame;
    [SerializeField] private GameObject _imgNose;
    [SerializeField] private GameObject _sprNose;
    [SerializeField] private GameObject panelErrorNet;
    [SerializeField] private GameObject panelGetData;
    [SerializeField] private GameObject _panelX2;
    [SerializeField] private GameObject _objSprDimaonds;
    [SerializeField] private GameObject _DiamondParticles;
    [SerializeField] private GameObject _img6LeagueLogo;
    [SerializeField] private GameObject _panelFirstLoading;
    [SerializeField] private GameObject _panelTraining;
    [SerializeField] private GameObject _handCharSwitch;
    [SerializeField] private GameObject _sprCharacterMove;
    [SerializeField] private GameObject _sprTitleMove;
    [SerializeField] private GameObject _imgCoinMenu;
    [SerializeField] private GameObject _imgSettingMenu;
    [SerializeField] private GameObject _imgScoreMenu;
    [SerializeField] private GameObject _imgDiamondParticleToAnim;
    [SerializeField] private GameObject _backgroundChangerPre;
    [SerializeField] private GameObject _preBack;
    [SerializeField] private GameObject _panelLeaderBoard;
    [SerializeField] private GameObject _panelAccount;
    [SerializeField] private GameObject _panelDescreption;
    [SerializeField] private GameObject _panelShare;
    [SerializeField] private GameObject _panelErrorGetData;
    //***************************************************************************************
    public static bool _isGameRunning;
    public static bool _isLose;
    public static bool _isPause;
    public static bool _isMute;
    public static bool _isPlaying; // game play 
    /// <summary>
    /// Set in Awake only when both the P and N PlayerPrefs keys exist.
    /// </summary>
    public static bool _isLogin;
    public static bool _isPay;
    public static bool _isInGame;
    /// <summary>
    /// Read only in _lose, where a sync is sent when pay, online mode and login are all true.
    /// </summary>
    public static bool _isOnlineMode;
    [SerializeField] private bool _gameRun;
    /// <summary>
    /// True once a FirstHello key exists; Start sets it on every load.
    /// </summary>
    public static bool _firstHello;
    /// special variables
    public static bool _helloVoicePlayed;
    public static bool _isMarketingPlay;
    /// <summary>
    /// If another script sets this before the scene loads, Start takes both scores from tempScore
    /// and then clears the flag.
    /// </summary>
    public static bool _loadedFromSaveScore;
    /// <summary>
    /// Spawn point for new block groups. x stays 0 and y follows the point_to_spawn object,
    /// refreshed in Update.
    /// </summary>
    private Vector2 _insPos;
    private Vector2 _charDefaultPos;
    public static Vector2 _mousePos;
    //***************************************************************************************
    // colors 
    [SerializeField] private Sprite[] _blockColorsBlue;
    [SerializeField] private Sprite[] _blockColorsGreen;
    [SerializeField] private Sprite[] _blockColorsYello;
    [SerializeField] private Sprite[] _blockColorsOrang;
    [SerializeField] private Sprite[] _blockColorsPink;
    [SerializeField] private Sprite[] _blockColorPurple;
    /// <summary>
    /// Six rows in the order blue, green, yellow, orange, pink, purple, filled in Awake.
    /// </summary>
    public static Sprite[][] _colorPacks;
    public static Color _currentColor;
    [SerializeField] private AudioSource[] _sounds;
    [SerializeField] private AudioSource[] _audsMenuCharAnim;
    /// <summary>
    /// Static handle to _sounds, assigned in Start so other scripts can reach the same sources.
    /// </summary>
    public static AudioSource[] _soundsPlay;
    //***************************************************************************************
    // UI Variables:
    [SerializeField] private Text _txtScore;
    [SerializeField] private Text _txtMaxScore;
    [SerializeField] private Text _txtMaxScoreGame;
    [SerializeField] private Text _txtCoin;
    [SerializeField] private Text _txtCoinGame;
    [SerializeField] private Text _txtNeedCoin;
    [SerializeField] private Text _txtMyRefferalCode;
    //***************************************************************************************
    public static int _score;
    public static int _maxScore;
    public static int _beforeScore;
    public static int _coin;
    /// <summary>
    /// Coin price to resume after a loss. _lose makes it 1 on the first loss and doubles it on each
    /// later one: 1, 2, 4, 8.
    /// </summary>
    public static int _loseCount;
    public static int _charSwitch;
    /// <summary>
    /// Highest valid character index, not a count. With three character sprites it is 2.
    /// </summary>
    public static int _charCount;
    public static int _tmpScoreLose;
    public static int _colorSwitch;
    private float _charDefaultGravity;
    private Animator _animChar;
    /// <summary>
    /// Stops the record voice from playing more than once per scene load.
    /// </summary>
    private bool _isNewRecord;
    /// <summary>
    /// True when no MaxScore key existed at Start. The very first record then plays no record
    /// voice.
    /// </summary>
    private bool _firstRecord;
    public static string _messageText;
    //***************************************************************************************
    private uint _clickCount;
    //***************************************************************************************
    // X2 and Diamond
    public static bool _isX2;
    /// <summary>
    /// The score at which the next diamond is placed. It starts at 7000, may be loaded from
    /// PlayerPrefs, and doubles each time it is reached or passed.
    /// </summary>
    public static int _tmpDefaultDiamondRate;
    [SerializeField] Animator _animImgCharacter;
    [SerializeField] Animator _animObjCharacter;
    [SerializeField] Animator _animJerkBlink;
    [SerializeField] Animator _animMazandaraniBlink;
    [SerializeField] Animator _animJerkNone;
    [SerializeField] Animator _x2Anim;
    [SerializeField] Animator _animMazandaranNone;
    [SerializeField] Animator _animNone;
    [SerializeField] Animator _menuCharAnim;
    int _lastX2Score;
    //***************************************************************************************
    // created bools
    public static bool _dangerCreated;
    public static bool _coinDiamondCreated;
    //***************************************************************************************
    // images:
    [SerializeField] Image _imgX2Progress;
    [SerializeField] Image _sprPreCharShow;
    public Sprite _sprDanger;
    //***************************************************************************************
    // particle systems
    [SerializeField] private ParticleSystem _PS_Explosion;
    [SerializeField] private ParticleSystem _PS_Diamond;
    public Color[] _particleColorPack;
    /// <summary>
    /// Color stored by _getPS_Color and applied by the next _psCreator call.
    /// </summary>
    private Color _tmpPatternColor;
    //***************************************************************************************
    // Audio Sources
    [SerializeField] private AudioSource _audTimerX2;
    [SerializeField] private AudioSource _audDiamondEFX;
    [SerializeField] private AudioSource _audDangerEFX;
    //***************************************************************************************
    public static int _backgroundSwitch;
    /// <summary>
    /// Reads login and pay state, hides the top menu until training is done, fills _colorPacks and
    /// spawns the first block group.
    /// </summary>
    private void Awake ()
    {
        // Login needs both keys. Pay is only checked when logged in; otherwise _isPay keeps
        // whatever static value it already had. When logged in with no Pay key, 0 is written as
        // the default.
        if (PlayerPrefs.HasKey("P") && PlayerPrefs.HasKey("N")) {
            _isLogin = true;
            if (PlayerPrefs.HasKey("Pay")) {
                if (PlayerPrefs.GetInt("Pay") == 0) {
                    _isPay = false;
                }else {
                    _isPay = true;
                }
            }else {
                _isPay = false;
                PlayerPrefs.SetInt("Pay", 0);
                PlayerPrefs.Save();
            }
        }else {
            _isLogin = false;
        }
        // The CharacterTraining key is written by _setTrainingOff. Until it exists, the coin,
        // score and setting buttons stay hidden, and _setMenuAnimationTopButtons shows them later.
        if (!PlayerPrefs.HasKey("CharacterTraining")) {
            _imgCoinMenu.SetActive(false);
            _imgScoreMenu.SetActive(false);
            _imgSettingMenu.SetActive(false);
        }
        // filling colorPacks 
        _colorPacks = new Sprite[6][];
        for (int i = 0; i < _colorPacks.Length; i++) {
            _colorPacks[i] = new Sprite[_blockColorsBlue.Length];
        }
        for (int i = 0; i < _blockColorsBlue.Length; i++) {
            _colorPacks[0][i] = _blockColorsBlue[i];
        }
        for (int i = 0; i < _blockColorsGreen.Length; i++) {
            _colorPacks[1][i] = _blockColorsGreen[i];
        }
        for (int i = 0; i < _blockColorsYello.Length; i++) {
            _colorPacks[2][i] = _blockColorsYello[i];
        }
        for (int i = 0; i < _blockColorsOrang.Length; i++) {
            _colorPacks[3][i] = _blockColorsOrang[i];
        }
        for (int i = 0; i < _blockColorsPink.Length; i++) {
            _colorPacks[4][i] = _blockColorsPink[i];
        }
        for (int i = 0; i < _blockColorPurple.Length; i++) {
            _colorPacks[5][i] = _blockColorPurple[i];
        }
        // Random.Range(0, n) excludes n, so every group prefab can be chosen.
        Instantiate(_groupsPTT[Random.Range(0, _groupsPTT.Length)], Vector2.zero, transform.rotation);
    }
    /// <summary>
    /// Resets per-scene state, loads saved values with defaults, handles a pending restart and
    /// starts the background loop.
    /// </summary>
    void Start ()
    {
        // Time.timeScale carries across scene loads, so this undoes a 0 that _pause may have left
        // before a reload.
        Time.timeScale = 1;
        _clickCount = 0;
        _helloVoicePlayed = false;
        _isPlaying = false;
        _isNewRecord = false;
        _soundsPlay = _sounds;
        _isLose = false;
        _isPause = false;
        _charDefaultGravity = _character.GetComponent<Rigidbody2D>().gravityScale;
        _charDefaultPos = _character.transform.position;
        // For example, with 3 character sprites _charCount is 2, and _changeCharacter cycles 0, 1,
        // 2, 0.
        _charCount = _charactersSPR.Length - 1;
        _isMarketingPlay = false;
        _isX2 = false;
        _lastX2Score = 0;
        _tmpDefaultDiamondRate = 7000;
        _dangerCreated = false;
        _coinDiamondCreated = false;
        // The upper bound is exclusive, so any sprite in the array can be the starting background.
        _backgroundSwitch = Random.Range(0, _backGroundSprites.Length);
        // Exactly one object is expected to carry the background tag. The background coroutine and
        // _backgroundChange look it up the same way.
        GameObject.FindGameObjectWithTag("background").GetComponent<SpriteRenderer>().sprite = _backGroundSprites[_backgroundSwitch];
        if (_loadedFromSaveScore) {
            _score = PlayerPrefs.GetInt("tempScore");
            _beforeScore = PlayerPrefs.GetInt("tempScore");
            _loadedFromSaveScore = false;
        }else {
            _beforeScore = 0;
        }
        _camera = GameObject.FindGameObjectWithTag("MainCamera");
        _animChar = GetComponentInChildren<Animator>();

        // A saved diamond rate is kept only when a saved build exists. _lose and _retryLevel
        // delete that build, so after them the stale rate is dropped and 7000 is used.
        if (ES3.KeyExists("buildingsList_1")) {
            _tmpDefaultDiamondRate = PlayerPrefs.GetInt("DiamondRate", _tmpDefaultDiamondRate);
        }else {
            PlayerPrefs.DeleteKey("DiamondRate");
        }
        if (PlayerPrefs.HasKey("RefCode")) {
            _txtMyRefferalCode.text = PlayerPrefs.GetString("RefCode", "-1");
        }else {
            Debug.Log("Not Exist Ref Code!");
        }
        if (PlayerPrefs.HasKey("MaxScore")) {
            _maxScore = PlayerPrefs.GetInt("MaxScore");
            _firstRecord = false;
        }else {
            _maxScore = 0;
            PlayerPrefs.SetInt("MaxScore", _maxScore);
            PlayerPrefs.Save();
            _firstRecord = true;
        }
        if (PlayerPrefs.HasKey("Coin")) {
            _coin = PlayerPrefs.GetInt("Coin");
        }else {
            // A player with no Coin key starts with 10 coins, which are saved at once.
            _coin = 10;
            PlayerPrefs.SetInt("Coin", _coin);
            PlayerPrefs.Save();
        }
        // GetInt returns 0 for a missing key. 1 comes from _retryLevel and 2 from _resume. The
        // flag is cleared at once, so a later reload starts fresh.
        int _tmpSwitch = PlayerPrefs.GetInt("isRestarting");
        if (_tmpSwitch == 1) {
            PlayerPrefs.SetInt("isRestarting", 0);
            PlayerPrefs.Save();
            _buttonManager.SendMessage("_startObjs");
            _buttonManager.SendMessage("_blackWhite");
            _startWaitVoice();
            _menuImgCharacter.SetActive(true);
        }else if (_tmpSwitch == 2) {
            PlayerPrefs.SetInt("isRestarting", 0);
            PlayerPrefs.Save();
            _buttonManager.SendMessage("_startObjs");
            _buttonManager.SendMessage("_blackWhite");
            _score = PlayerPrefs.GetInt("tmpScore");
            _beforeScore = PlayerPrefs.GetInt("tmpScore");
            Character._isResumeLosing = true;
            PlayerPrefs.SetInt("tmpScore", 0);
            PlayerPrefs.Save();
            _startWaitVoice();
            _menuImgCharacter.SetActive(true);
        }else {
            // Only a fresh start resets the resume price.
            _loseCount = 0;
            _startWaitVoice();
        }
        if (PlayerPrefs.HasKey("CharacterSwitch")) {
            _charSwitch = PlayerPrefs.GetInt("CharacterSwitch");
        }else {
            _charSwitch = 0;
            PlayerPrefs.SetInt("CharacterSwitch", _charSwitch);
            PlayerPrefs.Save();
        }
        /// check first hello /// 
        if (!PlayerPrefs.HasKey("FirstHello")) {
            _firstHello = false;
        }else {
            _firstHello = true;
        }
        // Started once here; the coroutine starts itself again after each fade.
        StartCoroutine(_IE_BackgroundSwitchLerp());
        if (_sprPreCharShow.gameObject.activeInHierarchy) {
            _sprPreCharShow.sprite = _preCharSpr[_charSwitch];
        }
        if (!_panelFirstLoading.activeInHierarchy) {
            _menuImgCharacter.SetActive(true);
        }
    }
    /// <summary>
    /// Per-frame sync of displays, character visuals and the diamond threshold, after running the
    /// danger and diamond placement check.
    /// </summary>
    void Update ()
    {
        _isGameRunning = _gameRun;
        // Runs every frame. Its thresholds are exact score values, so it must run while the score
        // sits on them.
        _checkingX2();
        // Any overlay panel being open hides the menu character.
        if (_panelFirstLoading.activeInHierarchy || _panelPause.activeInHierarchy || _messageBoxPanel.activeInHierarchy || _panelLeaderBoard.activeInHierarchy
         || _panelAccount.activeInHierarchy || _panelDescreption.activeInHierarchy || _panelShare.activeInHierarchy || _panelErrorGetData.activeInHierarchy) {
            _menuImgCharacter.SetActive(false);
        }
        if (panelErrorNet.activeInHierarchy || panelGetData.activeInHierarchy) {
            _handCharSwitch.SetActive(false);
            _sprCharacterMove.SetActive(false);
            _sprTitleMove.SetActive(false);
        }
        // If the spawn marker is missing, for example after _checkingX2 untagged it, _insPos keeps
        // its last value.
        if (_character.activeInHierarchy && !_isLose) {
            GameObject _pointTmp = GameObject.FindWithTag("point_to_spawn");
            if (_pointTmp != null) {
                _insPos = new Vector2(0f, _pointTmp.transform.position.y);
            }
        }
        // _IE_UpdateMaxScore stores _beforeScore under MaxScore on its first step, so this read
        // sets _maxScore to the new best in the next frame.
        if (PlayerPrefs.HasKey("MaxScore")) {
            _maxScore = PlayerPrefs.GetInt("MaxScore");
        }
        if (_txtScore.isActiveAndEnabled) {
            _txtScore.text = _score.ToString();
        }
        if (_txtMaxScore.isActiveAndEnabled) {
            _txtMaxScore.text = _maxScore.ToString();
        }
        if (_txtMaxScoreGame.isActiveAndEnabled) {
            // While the count is below the best, the best is shown; after that the real total is
            // shown. For example, with best 120 and _score at 121 on the way to 125, the text
            // shows 125.
            if (_score < _maxScore) {
                _txtMaxScoreGame.text = _maxScore.ToString();
            }else {
                _txtMaxScoreGame.text = _beforeScore.ToString();
            }
        }
        if (_txtCoin.isActiveAndEnabled) {
            _txtCoin.text = _coin.ToString();
        }
        if (_txtCoinGame.isActiveAndEnabled) {
            _txtCoinGame.text = _coin.ToString();
        }
        _charSwitch = Mathf.Clamp(_charSwitch, 0, _charactersSPR.Length);
        switch (_charSwitch) {
            case 0:
            _menuImgCharacter.GetComponent<Image>().sprite = _charactersSPR[0];
            break;
        }
        // Characters 1 and 2 then have this sprite replaced by the Image sprite on the same object
        // in the switch below.
        _character.GetComponent<SpriteRenderer>().sprite = _charactersSPR[_charSwitch];
        // The nose objects belong only to character 1 and are hidden for every other index.
        if (_charSwitch == 1) {
            _imgNose.SetActive(true);
            _sprNose.SetActive(true);
        }else {
            _imgNose.SetActive(false);
            _sprNose.SetActive(false);
        }
        // Fires once when the total first reaches 50. Only character 1 has a voice for it, but the
        // flag is set for every character.
        if (!_helloVoicePlayed && _beforeScore >= 50) {
            _helloVoicePlayed = true;
            switch (_charSwitch) {
                case 1:
                _voiceManager.SendMessage("_firstOfGame");
                break;
            }
        }
        // Clicks only count during active, non-lost play, so menu clicks do not hold back the wait
        // voice.
        if (Input.GetMouseButtonDown(0)) {
            if (_isPlaying && !_isLose && !_panelLose.activeInHierarchy) {
                _clickCount += 1;
            }
        }
        // Both character animators take their controller from a template animator that matches the
        // chosen character.
        switch (_charSwitch) {
            case 0:
            _animImgCharacter.runtimeAnimatorController = _animNone.runtimeAnimatorController;
            _animObjCharacter.runtimeAnimatorController = _animNone.runtimeAnimatorController;
            break;
            case 1:
            _animImgCharacter.runtimeAnimatorController = _animJerkBlink.runtimeAnimatorController;
            _animObjCharacter.runtimeAnimatorController = _animJerkBlink.runtimeAnimatorController;
            _character.GetComponent<SpriteRenderer>().sprite = _character.GetComponent<Image>().sprite;
            break;
            case 2:
            _animImgCharacter.runtimeAnimatorController = _animMazandaraniBlink.runtimeAnimatorController;
            _animObjCharacter.runtimeAnimatorController = _animMazandaraniBlink.runtimeAnimatorController;
            _character.GetComponent<SpriteRenderer>().sprite = _character.GetComponent<Image>().sprite;
            break;
        }
        // Keeps the diamond target above the total. For example, a resumed run at 7005 against a
        // rate of 7000 moves the target to 14000, so the exact match in _checkingX2 can still
        // happen later.
        if (_beforeScore > _tmpDefaultDiamondRate) {
            _tmpDefaultDiamondRate = _tmpDefaultDiamondRate * 2;
        }
    }
    /// <summary>
    /// First-run check. If training was never finished, it shows the training panel and hints and
    /// sets their "ended" animator flags. _setTrainingFalse clears those flags and _setTrainingOff
    /// records the finish.
    /// </summary>
    public void _trainingFirstCheck ()
    {
        _menuImgCharacter.SetActive(true);
        if (!PlayerPrefs.HasKey("CharacterTraining")) {
            _panelTraining.SetActive(true);
            _handCharSwitch.SetActive(true);
            _sprCharacterMove.SetActive(true);
            _sprTitleMove.SetActive(true);
            _img6LeagueLogo.SetActive(true);
            if (_sprPreCharShow.gameObject.activeInHierarchy) {
                _sprPreCharShow.sprite = _preCharSpr[_charSwitch];
            }
            _sprCharacterMove.GetComponent<Animator>().SetBool("ended", true);
            _sprTitleMove.GetComponent<Animator>().SetBool("ended", true);
            Debug.Log("training not found!");
        }else {
            Debug.Log("found!");
        }
    }
    public void _setMenuAnimationTopButtons ()
    {
        _imgCoinMenu.GetComponent<Animator>().enabled = true;
        _imgScoreMenu.GetComponent<Animator>().enabled = true;
        _imgSettingMenu.GetComponent<Animator>().enabled = true;
        _imgCoinMenu.SetActive(true);
        _imgScoreMenu.SetActive(true);
        _imgSettingMenu.SetActive(true);
    }
    public void _setTrainingFalse ()
    {
        _sprCharacterMove.GetComponent<Animator>().SetBool("ended", false);
        _sprTitleMove.GetComponent<Animator>().SetBool("ended", false);
    }
    /// <summary>
    /// Places a danger block and a diamond block at set scores among blocks named "01" that have
    /// not entered the camera. Each placement renames its block, and that new name, together with
    /// the created flags, keeps the placement from repeating.
    /// </summary>
    public void _checkingX2 ()
    {
        GameObject _objDanger = GameObject.Find("01_danger");
        int _rndNumtmp = 0;
        // && binds tighter than ||. So it fires at exactly 50, or at any positive multiple of 400
        // except 400 itself (800, 1200 and so on), when no flag is set and no block is already
        // named 01_danger.
        if (_beforeScore == 50 && !_dangerCreated && _objDanger == null
         || _beforeScore > 0 && _beforeScore != 400 && _beforeScore % 400 == 0 && !_dangerCreated && _objDanger == null) {
            _dangerCreated = true;
            byte _loopingSafeCounter = 0;
            // Each lookup returns a single object, so one call retags at most one group_3 and one
            // group_2 as group_1.
            if (GameObject.FindGameObjectWithTag("group_3") != null) {
                GameObject.FindGameObjectWithTag("group_3").tag = "group_1";
            }
            if (GameObject.FindGameObjectWithTag("group_2") != null) {
                GameObject.FindGameObjectWithTag("group_2").tag = "group_1";
            }
            // With a single group_1 left and none of its blocks eligible, the spawn markers are
            // untagged, check_spawn's collider is turned off and a new group is spawned. That way
            // the search below has blocks to pick from.
            if (GameObject.FindGameObjectsWithTag("group_1").Length == 1) {
                Blocks[] _allBlocks = FindObjectsOfType<Blocks>();
                for (int i = 0; i < _allBlocks.Length; i++) {
                    if (!_allBlocks[i]._isEnterToCamera) {
                        if (_allBlocks[i].gameObject.name == "01") {
                            _loopingSafeCounter += 1;
                        }
                    }
                }
                if (_loopingSafeCounter == 0) {
                    GameObject.FindGameObjectWithTag("point_to_spawn").tag = "Untagged";
                    GameObject.FindGameObjectWithTag("check_spawn").GetComponent<BoxCollider2D>().enabled = false;
                    GameObject.FindGameObjectWithTag("check_spawn").tag = "Untagged";
                    _createBlock();
                }
            }
            // Candidates are the blocks named "01" whose _isEnterToCamera is false. One is picked
            // at random and given the danger sprite with a white tint.
            Blocks[] _allBlocksForDanger = FindObjectsOfType<Blocks>();
            List<GameObject> _objsSprBlockForDanger = new List<GameObject>();
            for (int j = 0; j < _allBlocksForDanger.Length; j++) {
                if (!_allBlocksForDanger[j]._isEnterToCamera) {
                    if (_allBlocksForDanger[j].gameObject.name == "01") {
                        _objsSprBlockForDanger.Add(_allBlocksForDanger[j].gameObject);
                    }
                }
            }
            _rndNumtmp = Random.Range(0, _objsSprBlockForDanger.Count);
            _objsSprBlockForDanger[_rndNumtmp].gameObject.GetComponent<SpriteRenderer>().sprite = _sprDanger;
            _objsSprBlockForDanger[_rndNumtmp].gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            _objsSprBlockForDanger[_rndNumtmp].gameObject.name = "01_danger";
        }
        GameObject _objDiamond = GameObject.Find("01_diamond");
        // For example, with the rate at 7000, a total of exactly 7000 places a diamond and moves
        // the rate to 14000 first. Totals step by 5 or 10, so the rate has to be a value they can
        // land on.
        if (_beforeScore > 0 && _beforeScore == _tmpDefaultDiamondRate && !_coinDiamondCreated && _objDiamond == null) {
            _tmpDefaultDiamondRate = _tmpDefaultDiamondRate * 2;
            byte _additionSafeCounter;
            _additionSafeCounter = 0;
            _coinDiamondCreated = true;
            _rndNumtmp = 0;
            if (GameObject.FindGameObjectWithTag("group_3") != null) {
                GameObject.FindGameObjectWithTag("group_3").tag = "group_1";
            }
            if (GameObject.FindGameObjectWithTag("group_2") != null) {
                GameObject.FindGameObjectWithTag("group_2").tag = "group_1";
            }
            if (GameObject.FindGameObjectsWithTag("group_1").Length == 1) {
                Blocks[] _allBlocksd = FindObjectsOfType<Blocks>();
                for (int i = 0; i < _allBlocksd.Length; i++) {
                    if (!_allBlocksd[i]._isEnterToCamera) {
                        if (_allBlocksd[i].gameObject.name == "01") {
                            _additionSafeCounter += 1;
                        }
                    }
                }
                if (_additionSafeCounter == 0) {
                    GameObject.FindGameObjectWithTag("point_to_spawn").tag = "Untagged";
                    GameObject.FindGameObjectWithTag("check_spawn").GetComponent<BoxCollider2D>().enabled = false;
                    GameObject.FindGameObjectWithTag("check_spawn").tag = "Untagged";
                    _createBlock();
                    Debug.Log("outed is 0!");
                }
            }
            Debug.Log("Coin_Created!");
            Blocks[] _allBlocks = FindObjectsOfType<Blocks>();
            List<GameObject> _objsSprBlockForDiamond = new List<GameObject>();
            for (int j = 0; j < _allBlocks.Length; j++) {
                if (!_allBlocks[j]._isEnterToCamera) {
                    if (_allBlocks[j].gameObject.name == "01") {
                        _objsSprBlockForDiamond.Add(_allBlocks[j].gameObject);
                    }
                }
            }
            Debug.Log(_objsSprBlockForDiamond.Count);
            _rndNumtmp = Random.Range(0, _objsSprBlockForDiamond.Count);
            // The diamond is made a child of the chosen block and moved onto it, with its local
            // scale reset to 1 so the parent's scale does not shrink or stretch it.
            GameObject _tmpDimondObj = Instantiate(_objSprDimaonds, Vector2.zero, Quaternion.identity);
            _tmpDimondObj.transform.SetParent(_objsSprBlockForDiamond[_rndNumtmp].transform);
            _tmpDimondObj.transform.position = _objsSprBlockForDiamond[_rndNumtmp].transform.position;
            _tmpDimondObj.transform.localScale = new Vector3(1, 1, 1);
            _objsSprBlockForDiamond[_rndNumtmp].name = "01_diamond";
        }
    }
    /// <summary>
    /// Advances the character with wraparound, plays its menu voice and animation, shows its
    /// preview and saves the choice.
    /// </summary>
    public void _changeCharacter ()
    {
        if (_charSwitch < _charCount) {
            _charSwitch += 1;
        }else {
            _charSwitch = 0;
        }
        _menuCharVoiceAnim((sbyte)_charSwitch);
        _sprPreCharShow.sprite = _preCharSpr[_charSwitch];
        // Turning the preview off and on again restarts its Animator from the default state.
        _sprPreCharShow.gameObject.SetActive(false);
        _sprPreCharShow.gameObject.SetActive(true);
        PlayerPrefs.SetInt("CharacterSwitch", _charSwitch);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Adds 5 points, or 10 during x2, to the real total, then starts the two count-up coroutines
    /// and a 0.15 second bump on the score text. For example, _score 100 in x2 makes _beforeScore
    /// 110, and _score reaches it in ten steps of 0.03 seconds.
    /// </summary>
    public void _setScore ()
    {
        if (_isX2) {
            _beforeScore += 10;
        }else {
            _beforeScore += 5;
        }
        // Calls close together start several counters at once. That only speeds the count, since
        // each counter stops when _score reaches _beforeScore.
        StartCoroutine(_IE_SetScoreUpdate());
        StartCoroutine(_IE_UpdateMaxScore());
        if (_txtScore.isActiveAndEnabled) {
            _txtScore.GetComponent<Animator>().SetBool("on", true);
            StartCoroutine(_IE_SetFalseScoreAnim());
        }
    }
    public void _TurnGameStat (bool _value)
    {
        _gameRun = _value;
    }
    public void _startWaitVoice ()
    {
        _clickCount = 0;
        // The waiting coroutine gets the count of 0, so after 7 seconds the wait voice plays only
        // if no click was counted in that time. A loop already running is stopped first.
        StopCoroutine("_IE_CountToClickForPlayWaitAnim");
        StartCoroutine("_IE_CountToClickForPlayWaitAnim", _clickCount);
    }
    public void _stopWaitVoice ()
    {
        _clickCount = 0;
        // The waiting loop is started by name, so this stops it.
        StopCoroutine("_IE_CountToClickForPlayWaitAnim");
    }
    /// <summary>
    /// Spawning is refused after a loss, both here and again inside the coroutine.
    /// </summary>
    public void _createBlock ()
    {
        if (!_isLose) {
            StartCoroutine(_IE_blocksCreator());
        }
    }
    /// <summary>
    /// Ends a run. It saves coins and the diamond rate, shows the lose panel, raises the resume
    /// price, may sync, and stores a new best.
    /// </summary>
    public void _lose ()
    {
        PlayerPrefs.SetInt("Coin", _coin);
        PlayerPrefs.SetInt("DiamondRate", _tmpDefaultDiamondRate);
        PlayerPrefs.Save();
        _panelPause.SetActive(false);
        _isLose = true;
        _buttonManager.SendMessage("_blackAndWhiteLose", true);
        _panelLose.SetActive(true);
        // The first loss costs 1 coin to resume and each later loss doubles the price. Only
        // _retry, _retryLevel and a fresh Start set it back to 0.
        if (_loseCount == 0) {
            _loseCount = 1;
        }else if (_loseCount > 0) {
            _loseCount *= 2;
        }
        if (_isPay) {
            if (_isOnlineMode) {
                if (_isLogin) {
                    _sync.SendMessage("_syncData", false);
                }
            }
        }
        _maxScore = PlayerPrefs.GetInt("MaxScore");
        // The lose panel shows the coins needed to resume.
        _txtNeedCoin.text = _loseCount.ToString();
        if (_score > _maxScore) {
            PlayerPrefs.SetInt("MaxScore", _score);
            PlayerPrefs.Save();
        }
        // Clearing the saved build means the next Start finds no buildingsList_1 and drops the
        // DiamondRate saved just above.
        ES3.DeleteKey("buildingsList");
        ES3.DeleteKey("buildingsList_1");
        ES3.DeleteKey("buildingsList_2");
        ES3.DeleteKey("buildingsList_3");
    }
    /// <summary>
    /// Saves coins, asks _sync to delete particle systems, opens the pause panel and hides every
    /// shape and the character.
    /// </summary>
    public void _pause ()
    {
        PlayerPrefs.SetInt("Coin", _coin);
        PlayerPrefs.Save();
        // delete PSs
        _sync.SendMessage("_deletePSS");
        _panelPause.SetActive(true);
        _isPause = true;
        // The time scale is set to 0 after 0.35 seconds, which lets the pause panel animate first,
        // and only if the game is still paused then.
        StartCoroutine(_IE_SetTimeScale());
        _disableShapes(false);
        _character.GetComponent<SpriteRenderer>().enabled = false;
    }
    /// <summary>
    /// Restores time scale and visibility at once. _isPause going false also keeps a pending
    /// _IE_SetTimeScale from freezing time.
    /// </summary>
    public void _unPause ()
    {
        _panelPause.SetActive(false);
        _isPause = false;
        Time.timeScale = 1;
        _disableShapes(true);
        _character.GetComponent<SpriteRenderer>().enabled = true;
    }
    [System.Obsolete]
    public void _resume ()
    {
        ES3.DeleteKey("buildingsList");
        ES3.DeleteKey("buildingsList_1");
        ES3.DeleteKey("buildingsList_2");
        ES3.DeleteKey("buildingsList_3");
        if (_coin >= _loseCount) {
            Time.timeScale = 1;
            _coin -= _loseCount;
            PlayerPrefs.SetInt("Coin", _coin);
            PlayerPrefs.Save();
            _isLose = false;
            PlayerPrefs.SetInt("isRestarting", 2);
            PlayerPrefs.SetInt("tmpScore", _beforeScore);
            PlayerPrefs.Save();
            // The resets after the load call change statics, which outlive the scene. Start then
            // sets the scores again from tmpScore.
            Application.LoadLevel("Main");
            _beforeScore = 0;
            _score = 0;
            _menuImgCharacter.SetActive(true);
        }else {
            Debug.Log("you not have enough coin!");
            _messageText = "!شما سکه کافی ندارید \n برای دریافت سکه دوستان خود را دعوت کنید.";
            _MessageBox(true);
            _btnInviteMessageBox.SetActive(true);
        }
    }
    /// <summary>
    /// Restarts inside the same scene without a reload. It destroys every ptt-tagged object, puts
    /// the character back at (0, 1.17) and the camera at (0, 0, -10), and zeroes the counters.
    /// </summary>
    public void _retry ()
    {
        _buttonManager.SendMessage("_blackAndWhiteLose", false);
        _isLose = false;
        _deletePTTS();
        _score = 0;
        _character.SetActive(true);
        _character.GetComponent<SpriteRenderer>().enabled = true;
        _character.SendMessage("_setReady");
        _character.transform.position = new Vector2(0, 1.17f);
        _character.transform.rotation = Quaternion.identity;
        _camera.transform.position = new Vector3(0, 0, -10.0f);
        _loseCount = 0;
        _beforeScore = 0;
        _score = 0;
        _isX2 = false;
    }
    [System.Obsolete]
    public void _retryLevel ()
    {
        _buttonManager.SendMessage("_blackAndWhiteLose", false);
        // deleting savings!:
        ES3.DeleteKey("buildingsList");
        ES3.DeleteKey("buildingsList_1");
        ES3.DeleteKey("buildingsList_2");
        ES3.DeleteKey("buildingsList_3");
        PlayerPrefs.DeleteKey("DiamondRate");
        PlayerPrefs.SetInt("isRestarting", 1);
        PlayerPrefs.Save();
        Application.LoadLevel("Main");
        _loseCount = 0;
        _beforeScore = 0;
        _score = 0;
        _isX2 = false;
    }

    [System.Obsolete]
    public void _getPS_Color (Color _col)
    {
        _tmpPatternColor = _col;
    }
    [System.Obsolete]
    public void _psCreator (string _size)
    {
        var _psToCreate = Instantiate(_psDelete, _mousePos, new Quaternion(transform.rotation.x, 180, transform.rotation.z, 0));
        _psToCreate.GetComponent<ParticleSystem>().startColor = _tmpPatternColor;
        foreach (ParticleSystem _ps in _psToCreate.GetComponentsInChildren<ParticleSystem>()) {
            _ps.startColor = _tmpPatternColor;
        }
        _psToCreate.GetComponent<ParticleSystem>().Play();
        switch (_size) {
            case "Small":
            _psToCreate.GetComponent<ParticleSystem>().startSize = .2f;
            _psToCreate.GetComponent<ParticleSystem>().emission.SetBurst(0, new ParticleSystem.Burst(0, 10, 20, 1, 1));
            break;

            case "Medium":
            _psToCreate.GetComponent<ParticleSystem>().startSize = .2f;
            _psToCreate.GetComponent<ParticleSystem>().emission.SetBurst(0, new ParticleSystem.Burst(0, 30, 40, 1, 1));
            break;

            case "Large":
            _psToCreate.GetComponent<ParticleSystem>().startSize = .2f;
            _psToCreate.GetComponent<ParticleSystem>().emission.SetBurst(0, new ParticleSystem.Burst(0, 50, 60, 1, 1));
            break;
        }
    }
    /// <summary>
    /// Sets each source's enabled flag to _value, so true turns sounds on and false silences them.
    /// </summary>
    public void _switchToMute (bool _value)
    {
        for (int i = 0; i < _sounds.Length; i++) {
            _sounds[i].enabled = _value;
        }
    }

    /// <summary>
    /// Removes every ptt-tagged object, which _retry uses to clear the block field.
    /// </summary>
    public void _deletePTTS ()
    {
        GameObject[] _objPTT = GameObject.FindGameObjectsWithTag("ptt");
        foreach (GameObject _tmp in _objPTT) {
            Destroy(_tmp);
        }
    }
    public void _disableShapes (bool _value)
    {
        GameObject[] _objs = GameObject.FindGameObjectsWithTag("shape");
        foreach (GameObject _obj in _objs) {
            _obj.GetComponent<SpriteRenderer>().enabled = _value;
        }
    }
    /// <summary>
    /// _IE_OpenMessageBox copies _messageText into the dialog when it opens, so the text has to be
    /// set before _MessageBox(true).
    /// </summary>
    public void _MessageText (string _text)
    {
        _messageText = _text;
    }
    public void _MessageInvite (bool _isInviteButton)
    {
        _btnInviteMessageBox.SetActive(_isInviteButton);
    }
    public void _MessageBox (bool _value)
    {
        StartCoroutine(_IE_OpenMessageBox(_value));
    }
    /// <summary>
    /// Sets the text and opens the box in one call.
    /// </summary>
    public void _messageBuyOK (string _text)
    {
        _messageText = _text;
        _MessageBox(true);
    }

    public void _x2Start ()
    {
        _audDangerEFX.Play();
        _panelX2.SetActive(true);
        _isX2 = true;
        // Each activation refills the bar and restarts _IE_X2, so an activation during a running
        // timer gives the full time again.
        if (_imgX2Progress.fillAmount != 1) {
            _imgX2Progress.fillAmount = 1;
        }
        _lastX2Score = _score;
        StopCoroutine("_IE_X2");
        StartCoroutine("_IE_X2");
        _x2Anim.SetBool("open", true);
    }
    /// <summary>
    /// Clears the danger guard after one second, by which time the score has usually moved off its
    /// threshold.
    /// </summary>
    public void _setCreateX2Off ()
    {
        StartCoroutine(_IE_SetDC());
    }
    /// <summary>
    /// Same one-second delay for the diamond guard.
    /// </summary>
    public void _setCreateDiamondOff ()
    {
        StartCoroutine(_IE_SetDiamondC());
    }
    public void _createExplosionParticle (Vector3 _posToCreate)
    {
        Instantiate(_PS_Explosion, _posToCreate, transform.rotation);
    }
    /// <summary>
    /// Spawns the diamond burst together with the animated diamond image at the same point.
    /// </summary>
    public void _createDiamondParticle (Vector3 _posToCreate)
    {
        Instantiate(_PS_Diamond, _posToCreate, transform.rotation);
        Instantiate(_imgDiamondParticleToAnim, _posToCreate, transform.rotation);
    }
    public void _audDiamondPlay ()
    {
        _audDiamondEFX.Play();
    }
    public void _playBubbleRandom ()
    {
        // The upper bound is exclusive, so any bubble prefab can be spawned.
        Instantiate(_Bubbles[Random.Range(0, _Bubbles.Length)], transform.position, transform.rotation);
    }
    ///********** coroutines:
    IEnumerator _IE_SetDC ()
    {
        yield return new WaitForSeconds(1);
        _dangerCreated = false;
    }
    IEnumerator _IE_SetDiamondC ()
    {
        yield return new WaitForSeconds(1);
        _coinDiamondCreated = false;
    }

    /// <summary>
    /// StartCoroutine runs a body up to its first yield at once, and this body has none before
    /// Instantiate. So the new group exists when _createBlock returns.
    /// </summary>
    IEnumerator _IE_blocksCreator ()
    {
        if (!_isLose) {
            Instantiate(_groupsPTT[Random.Range(0, _groupsPTT.Length)], _insPos, transform.rotation);
        }else {
            yield break;
        }
    }
    IEnumerator _IE_SetFalseScoreAnim ()
    {
        yield return new WaitForSeconds(.15f);
        if (_txtScore.isActiveAndEnabled) {
            _txtScore.GetComponent<Animator>().SetBool("on", false);
        }
    }
    /// <summary>
    /// Adds one every 0.03 seconds until the display reaches the total, then snaps to the total if
    /// it overshot, for example when _retry lowered _beforeScore.
    /// </summary>
    IEnumerator _IE_SetScoreUpdate ()
    {
        while (_score < _beforeScore) {
            yield return new WaitForSeconds(.03f);
            _score += 1;
        }
        if (_score != _beforeScore) {
            _score = _beforeScore;
        }
    }
    /// <summary>
    /// Counts the best up the same way and stores the total as the new best. The record voice plays
    /// the first time this happens in a scene, unless this is the player's first best ever.
    /// </summary>
    IEnumerator _IE_UpdateMaxScore ()
    {
        while (_maxScore < _beforeScore) {
            yield return new WaitForSeconds(.03f);
            _maxScore += 1;
            PlayerPrefs.SetInt("MaxScore", _beforeScore);
            PlayerPrefs.Save();
            if (!_isNewRecord && !_firstRecord) {
                _isNewRecord = true;
                _voiceManager.SendMessage("_record");
            }
        }
        if (_maxScore != _beforeScore) {
            _maxScore = _beforeScore;
        }
    }
    /// <summary>
    /// Opening sets the panel, the dialog's Animator and its text at once. Closing also waits 0.1
    /// seconds, then clears the text and hides the invite button, so the next message starts
    /// without them.
    /// </summary>
    IEnumerator _IE_OpenMessageBox (bool _ToOpen)
    {
        _messageBoxPanel.SetActive(_ToOpen);
        // The dialog body is the child with a BoxCollider2D. Passing true lets the search find it
        // while inactive.
        var _objMessageBoxChild = _messageBoxPanel.GetComponentInChildren<BoxCollider2D>(true).gameObject;
        _objMessageBoxChild.GetComponent<Animator>().SetBool("open", _ToOpen);
        _objMessageBoxChild.GetComponentInChildren<Text>(true).text = _messageText;
        if (!_ToOpen) {
            yield return new WaitForSeconds(0.1f);
            _messageText = "";
            if (_btnInviteMessageBox.activeSelf) {
                _btnInviteMessageBox.SetActive(false);
            }
        }
    }
	IEnumerator _IE_SetTimeScale ()
    {
        yield return new WaitForSeconds(.35f);
        if (_isPause) {
            Time.timeScale = 0f;
        }
    }
	/// <summary>
	/// After 7 seconds the wait voice plays only if the click count has not changed and the lose
	/// panel is not open. Either way, the coroutine restarts itself with the current count. For
	/// example, started with 0 and clicked 3 times, it skips the voice and restarts with 3.
	/// </summary>
	IEnumerator _IE_CountToClickForPlayWaitAnim (uint _tmpLastIndex)
    {
        yield return new WaitForSeconds(7);
        if (_tmpLastIndex == _clickCount) {
            if (!_isLose && !_panelLose.activeInHierarchy) {
                _voiceManager.SendMessage("_wait");
            }
        }
        StartCoroutine("_IE_CountToClickForPlayWaitAnim", _clickCount);
        yield return null;
    }
    /// <summary>
    /// Waits ten frames, then restarts the wait-voice loop and tells the character to start its
    /// voice.
    /// </summary>
    IEnumerator _IE_ResumeAfterLose ()
    {
        for (int i = 0; i < 10; i++) {
            yield return null;
        }
        _startWaitVoice();
        _character.SendMessage("_startVoice");
    }

    /// <summary>
    /// Drains the bar by 0.01 every 0.08 seconds from 1 down to 0.05, about 95 steps or roughly 7.6
    /// seconds. After the closing animation's 0.7 seconds, x2 ends. WaitForSeconds follows
    /// Time.timeScale, so a pause freezes the timer.
    /// </summary>
    IEnumerator _IE_X2 ()
    {
        _audTimerX2.Play();
        while (_imgX2Progress.fillAmount > 0.05) {
            _imgX2Progress.fillAmount -= 0.01f;
            yield return new WaitForSeconds(0.08f);
        }
        _x2Anim.SetBool("open", false);
        yield return new WaitForSeconds(.7f);
        _isX2 = false;
        _panelX2.SetActive(false);
        _audTimerX2.Stop();
    }
    /// <summary>
    /// Every 10 to 20 seconds, a new background made from _preBack is placed on the camera at z 10
    /// and animated in while the old one animates out. The old one is destroyed once its alpha
    /// reaches 0.
    /// </summary>
    IEnumerator _IE_BackgroundSwitchLerp ()
    {
        yield return new WaitForSeconds(Random.Range(10f, 20f));
        // The background steps to the next sprite, wrapping to 0 past the last index.
        _backgroundSwitch = (_backgroundSwitch + 1) % _backGroundSprites.Length;
        GameObject _currentBack = GameObject.FindGameObjectWithTag("background");
        GameObject _tmpObj = Instantiate(_preBack, _camera.transform.position, Quaternion.identity);
        _tmpObj.transform.SetParent(_camera.transform);
        _tmpObj.transform.position = new Vector3(_tmpObj.transform.position.x, _tmpObj.transform.position.y, 10f);
        _tmpObj.GetComponent<SpriteRenderer>().sprite = _backGroundSprites[_backgroundSwitch];
        _currentBack.GetComponent<Animator>().SetBool("off", true);
        _tmpObj.GetComponent<Animator>().SetBool("on", true);
        // This waits on the old sprite's alpha, which only the "off" animation lowers. If that
        // alpha never reaches 0, this coroutine stays here and the loop stops.
        while (_currentBack.GetComponent<SpriteRenderer>().color.a > 0) {
            yield return null;
        }
        Destroy(_currentBack);
        // The next round finds its background by tag again. It only finds the new object if the
        // _preBack prefab carries the background tag.
        StartCoroutine(_IE_BackgroundSwitchLerp());
    }
    /// <summary>
    /// Untags the current background and places a changer prefab 20 units below it with the next
    /// two sprites. For example, with 3 sprites and the index at 1, it gets sprites 2 and 0. Both
    /// passage objects are then reset to white.
    /// </summary>
    public void _backgroundChange ()
    {
        _backgroundSwitch = (_backgroundSwitch + 1) % _backGroundSprites.Length;
        GameObject _tmpCurrentBackground = GameObject.FindGameObjectWithTag("background");
        _tmpCurrentBackground.tag = "Untagged";
        Vector2 _newBackPos = new Vector2(_tmpCurrentBackground.transform.position.x, _tmpCurrentBackground.transform.position.y - 20);
        GameObject _tmpNewBackground = Instantiate(_backgroundChangerPre, _newBackPos, Quaternion.identity);
        _tmpNewBackground.GetComponentInChildren<BoxCollider2D>().gameObject.GetComponent<SpriteRenderer>().sprite = _backGroundSprites[_backgroundSwitch];
        // The index is raised twice, once for each sprite; each step wraps to 0 past the last
        // index.
        _backgroundSwitch = (_backgroundSwitch + 1) % _backGroundSprites.Length;
        _tmpNewBackground.GetComponentInChildren<CircleCollider2D>().gameObject.GetComponent<SpriteRenderer>().sprite = _backGroundSprites[_backgroundSwitch];
        GameObject _passage1 = GameObject.Find("passage_1");
        GameObject _passage2 = GameObject.Find("passage_2");
        _passage1.GetComponent<SpriteRenderer>().color = Color.white;
        _passage2.GetComponent<SpriteRenderer>().color = Color.white;
    }
    //***************************************************************************************
    public void _setTrainingOff ()
    {
        _sprCharacterMove.SetActive(false);
        _sprTitleMove.SetActive(false);
        PlayerPrefs.SetInt("CharacterTraining", 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// The same index picks the audio source and drives the animator's index parameter, so
    /// _audsMenuCharAnim needs an entry for every character.
    /// </summary>
    public void _menuCharVoiceAnim (sbyte _index)
    {
        _audsMenuCharAnim[_index].Play();
        _menuCharAnim.SetInteger("index", _index);
    }
    // ***************************************************************************************
    // reset stuff for testing:
    public void _logout ()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Training", 1);
        PlayerPrefs.SetInt("CharacterTraining", 1);
        PlayerPrefs.Save();
        SceneManager.LoadScene(0);
    }
    private void OnGUI ()
    {
    }
    //***************************************************************************************
}
