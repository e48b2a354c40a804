/*
 * Drives a Unity game's online account, sync and tournament screens against one web endpoint.
 * Every request POSTs a WWWForm to _URL whose STATUS field picks the operation, and each reply is
 * plain text split on '^', '%', '|' or '$'. Start runs the game-status check, which gates on
 * version and service status and then either opens the login flow or loads the saved account's
 * data. Login goes phone check, then OTP match, then name lookup or registration, then data fetch.
 * State is shared through PlayerPrefs keys ("P" phone, "N", "LoginCount", "MaxScore", "Coin",
 * "Pay" and others) and Manager's static flags, and messages reach the user by setting
 * Manager._messageText and sending _MessageBox to _manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using ArabicSupport;
using System;

public class Sync : MonoBehaviour
{
    /// <summary>
    /// Single endpoint for every request in this class; the STATUS form field selects the server
    /// operation.
    /// </summary>
    [SerializeField] private string _URL;
    [SerializeField] private string _payLink;
    /// <summary>
    /// Compared with the server's version byte in _IE_GetGameStatus; a higher server value opens
    /// the update panel instead of continuing.
    /// </summary>
    [SerializeField] private byte _gameVersion;
    /// <summary>
    /// Upper bound on rows built per leaderboard; fewer rows appear when the reply holds fewer
    /// entries.
    /// </summary>
    [SerializeField] private uint _maxShowPlayerInLeaderBoards;

    [SerializeField] private InputField _txtPhone;
    [SerializeField] private InputField _txtOTP;

    [SerializeField] private Transform _contentScore;
    [SerializeField] private Transform _contentInvite;

    [SerializeField] private GameObject _ItemSpawner;
    [SerializeField] private GameObject _leaderBoardScore;
    [SerializeField] private GameObject _imgTournament;
    [SerializeField] private GameObject _imgStartTournament;
    [SerializeField] private GameObject _imgEndTournament;
    [SerializeField] private GameObject _btnLogin;
    [SerializeField] private GameObject _panelAccount;
    [SerializeField] private GameObject _panelLogin;
    [SerializeField] private GameObject _panelRegister;
    [SerializeField] private GameObject _panelOTP;
    [SerializeField] private GameObject _imgLoading;
    [SerializeField] private GameObject _manager;
    [SerializeField] private GameObject _panelRegisteredOK;
    [SerializeField] private GameObject _imgTournamenuAnimAndTexts;
    [SerializeField] private GameObject _panelGoOffline;
    [SerializeField] private GameObject _panelFirstLoading;
    [SerializeField] private GameObject _panelLeaderBoard;
    [SerializeField] private GameObject _leaderBoardInvite;
    [SerializeField] private GameObject _panelGame;
    [SerializeField] private Text _txtPlayerCount;
    [SerializeField] private GameObject _imgPanelLeaderLoading;
    [SerializeField] private GameObject _panelErrorGetData;
    [SerializeField] private GameObject _imgWaitForTournament;
    [SerializeField] private GameObject _imgNotPayWarning;
    [SerializeField] private GameObject _btnPayInLogin;
    [SerializeField] private GameObject _imgplayerCount;
    [SerializeField] private GameObject _btnSetRefferal;
    [SerializeField] private GameObject _tmpShowSelfScore;
    [SerializeField] private GameObject _tmpShowSelfInvite;
    [SerializeField] private GameObject _ItemSpawnerInvite;
    [SerializeField] private GameObject _imgPayItems;
    [SerializeField] private GameObject _panelUpdate;
    [SerializeField] private GameObject _panelLoginCountError;
    [SerializeField] private GameObject _loginBTNClose;
    [SerializeField] private GameObject _btnCloseAccount;
    [SerializeField] private GameObject _btnMoreInfo;
    [SerializeField] private GameObject _btnLogOut;

    /// <summary>
    /// _imgRanks is indexed by row for the top rows: the score board uses indexes 0–1 and the
    /// invite board 0–4, so five sprites are needed for the invite board. _imgBackRanks[3] is the
    /// background of the player's own panel.
    /// </summary>
    [SerializeField] private Sprite[] _imgRanks;
    [SerializeField] private Sprite[] _imgBackRanks;
    [SerializeField] private Text[] _tournamentTexts;

    [SerializeField] private InputField _inpName;
    [SerializeField] private InputField _inpLastName;
    [SerializeField] private InputField _txtInvitePhonePerson;
    [SerializeField] private InputField _txtInvitePhonePersonInPanel;

    [SerializeField] private GameObject[] _voiceCharacters;

    /// <summary>
    /// Shows the difference computed by the start and end tournament processes.
    /// </summary>
    [SerializeField] private TextMeshProUGUI _TMP_txtTimeRemaining;
    [SerializeField] private Image _imgLoadingProgress;

    [SerializeField] private Sprite _imgEmptyRegisteredOK;

    /// <summary>
    /// Rank of the last row built in each leaderboard, written row by row during a build.
    /// </summary>
    public static int _playerScoreCount;
    public static int _playerInviteCount;

    public static int _nowHour;

    /// <summary>
    /// Vertical position of the next row; reset to 75 before a build and moved down 125 per row.
    /// </summary>
    public static float _yScorePosSort;
    public static float _yInvitePosSort;

    /// <summary>
    /// Set by _IE_GetDay when the stored local date is three or more days (in 30-day months) behind
    /// the server date, or its month is later than the server's; Start clears it.
    /// </summary>
    public static bool _isLongTime;

    /// <summary>
    /// Code from the "check" reply; _checkOTP compares the typed input with it.
    /// </summary>
    public static string _OTPcode;

    /// <summary>
    /// Content height captured in Start; each leaderboard build restarts from it and adds 100 per
    /// row.
    /// </summary>
    private float _defaultRectContent;

    /// <summary>
    /// Four-slot arrays filled from '%' replies; only index 1 takes part in the tournament
    /// comparisons.
    /// </summary>
    private int[] _netTime;
    private int[] _giftStartTime;
    private int[] _giftEndTime;

    /// <summary>
    /// Taken from the "check" reply: true when the server reported an existing account, which
    /// steers _checkOTP toward the name lookup instead of registration.
    /// </summary>
    private bool _haveAccount;

    /// <summary>
    /// Gate flags for the self-rescheduling loops in _IE_GetData and _IE_SendData; a true value
    /// stops the reschedule.
    /// </summary>
    private bool _isGettingData;
    private bool _isSendingData;

    /// <summary>
    /// Picks which invite input _IE_SendInvite reads; each send-invite method sets it just before
    /// starting that coroutine.
    /// </summary>
    private bool _inviteInRegister;

    /// <summary>
    /// Server month and day from _IE_GetDay; _setLocalDayFromNet writes them as the new local
    /// baseline, so it needs a get_day reply first or both are still 0.
    /// </summary>
    private static byte _netMonth;
    private static byte _netDay;

    /// <summary>
    /// Local baseline date read from PlayerPrefs and compared with the server date.
    /// </summary>
    private byte _localMonth;
    private byte _localDay;

    /// <summary>
    /// Update link taken from the game-status reply and opened by _updateNow.
    /// </summary>
    private string _updateURL;



    private void Awake()
    {
        // When Manager._isInGame is already set, the first-loading panel is hidden and the voice
        // characters enabled at once; the second check also enables them whenever that panel is
        // not active in the hierarchy, which includes the case just handled.
        if (Manager._isInGame)
        {
            _panelFirstLoading.SetActive(false);
            for (int a = 0; a < _voiceCharacters.Length; a++)
            {
                _voiceCharacters[a].SetActive(true);
            }
        }

        //do not run the firstLoading in game

        if (!_panelFirstLoading.activeInHierarchy)
        {
            for (int a = 0; a < _voiceCharacters.Length; a++)
            {
                _voiceCharacters[a].SetActive(true);
            }
        }
    }
    // Start is called before the first frame update
    [Obsolete]
    void Start()
    {
        // Counters reset and the four-slot time arrays allocated before any coroutine starts,
        // because _IE_NetTime and the gift-time coroutines write into these arrays by index.
        _playerScoreCount = 0;
        _playerInviteCount = 0;
        _yScorePosSort = 75f;
        // Base height is taken before any rows exist; each leaderboard build grows the content
        // from this value.
        _defaultRectContent = _contentScore.GetComponent<RectTransform>().rect.height;
        _netTime = new int[4];
        _giftStartTime = new int[4];
        _giftEndTime = new int[4];
        _isLongTime = false;

        // With a connection the game-status check starts the normal flow; without one only the
        // offline panel opens, with its CircleCollider2D child hidden.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            StartCoroutine(_IE_GetGameStatus());
        }
        else
        {
            _panelGoOffline.SetActive(true);
            _panelGoOffline.GetComponentInChildren<Animator>().SetBool("open",true);
            _panelGoOffline.GetComponentInChildren<CircleCollider2D>().gameObject.SetActive(false);
        }

        // The logout button follows the login flag regardless of which network branch ran above.
        if(Manager._isLogin)
        {
            _btnLogOut.SetActive(true);
        }
    }
    public void _checkNameUser() //called by sceneChanger
    {
        // A player with a stored phone ("P") but no name flag ("N") is sent to registration;
        // _IE_Register then uses the stored phone when the phone field is empty.
        if (PlayerPrefs.HasKey("P") && !PlayerPrefs.HasKey("N"))//if has phredontial but dont have name
        {
            _panelRegister.SetActive(true);
        }
    }

    [Obsolete]
    public void _showScoreLeaderBoard() //called by button
    {
        StartCoroutine(_IE_ScoreLeaderBoard());
    }
    [Obsolete]
    public void _showInviteLeaderBoard() //called by button
    {
        StartCoroutine(_IE_InviteLeaderBoard());
    }
    [Obsolete]
    public void _register()
    {
        // Both name fields must be non-empty; otherwise a message box is shown and no request is
        // sent.
        if (_inpName.text.Length > 0 && _inpLastName.text.Length > 0)
        {
            StartCoroutine(_IE_Register());
        }
        else
        {
            Manager._messageText = "لطفا نام و نام خانوادگی را به صورت صحیح وارد کنید.";
            _manager.SendMessage("_MessageBox", true);
        }
    }

    [Obsolete]
    public void _showLeaderBoard() //called by button
    {
        // Opens the panel on the score board. Only paid players get the score rows and the
        // more-info button, but every call triggers _syncTimes, which chains net time into
        // tournament state.
        _panelLeaderBoard.SetActive(true);
        _leaderBoardInvite.SetActive(false);

        if (Manager._isPay)
        {
            _showScoreLeaderBoard();
            _btnMoreInfo.SetActive(true);

            //set setimg count pos

            RectTransform _pos = _imgplayerCount.GetComponent<RectTransform>();
            // Moves the player-count badge to local x = -130, keeping its y and z.
            _pos.transform.localPosition = new Vector3(-130, _pos.transform.localPosition.y, _pos.transform.localPosition.z);
            _imgplayerCount.GetComponent<RectTransform>().transform.position = _pos.transform.position;
        }

        _syncTimes();
    }

    public void _RefreshLeaderBoards()
    {
        //destroy all leaderboards

        foreach (Transform child in _contentScore)
        {
            // Unity's Destroy takes effect at the end of the frame, so destroying children while
            // iterating the transform is allowed; the old rows vanish after this frame.
            Destroy(child.gameObject);
        }
        foreach (Transform child in _contentInvite)
        {
            Destroy(child.gameObject);
        }

    }
    [Obsolete]
    public void _syncTimes()
    {
        // Starts the chain _IE_NetTime → _IE_GetTournament → gift-time coroutines.
        StartCoroutine(_IE_NetTime());
    }

    public void _deletePSS()
    {
        // Destroys every scene object tagged "PS".
        GameObject[] _pss = GameObject.FindGameObjectsWithTag("PS");
        for (int a = 0; a < _pss.Length; a++)
        {
            Destroy(_pss[a]);
        }
    }

    [Obsolete]
    public void _checkAccount()
    {
        // The phone needs at least 11 characters; the login close button stays hidden while the
        // check runs, and _IE_CheckAccount shows it again only on a network error.
        if (_txtPhone.text.Length >= 11)
        {
            StartCoroutine(_IE_CheckAccount());
            _loginBTNClose.SetActive(false);
        }
        else
        {
            Manager._messageText = "لطفا شماره را به صورت صحیح وارد کنید.";
            _manager.SendMessage("_MessageBox", true);
        }
    }

    [Obsolete]
    public void _pay() //called by button
    {
        // Hands the purchase to the object named "In App Store" through SendMessage.
        GameObject.Find("In App Store").SendMessage("_buy");
    }

    [Obsolete]
    public void _sendInviteInRegister()
    {
        if (_txtInvitePhonePerson.text.Length > 0)
        {
            // Register-screen variant: the flag makes _IE_SendInvite read _txtInvitePhonePerson.
            _inviteInRegister = true;
            StartCoroutine(_IE_SendInvite());
        }
        else
        {
            Manager._messageText = "لطفا کد دعوت معرف را به صورت صحیح وارد کنید.";
            _manager.SendMessage("_MessageBox", true);
        }
    }

    [Obsolete]
    public void _sendInviteInPanel()
    {
        if (_txtInvitePhonePersonInPanel.text.Length > 0)
        {
            // Panel variant: the cleared flag makes _IE_SendInvite read
            // _txtInvitePhonePersonInPanel.
            _inviteInRegister = false;
            StartCoroutine(_IE_SendInvite());
        }
        else
        {
            Manager._messageText = "لطفا کد دعوت معرف را به صورت صحیح وارد کنید.";
            _manager.SendMessage("_MessageBox", true);
        }
    }
    [Obsolete]
    public void _checkOTP()//called by FormOTP
    {
        // Input of five or more characters is compared with _OTPcode from the last check reply. On
        // a match an existing account goes on to the name lookup, while a new one stores the phone
        // under "P", sets the local login count to 0 and opens registration. A mismatch or short
        // input only shows a message box.
        if (_txtOTP.text.Length >= 5)
        {
            if (_txtOTP.text == _OTPcode)
            {
                _btnLogin.SetActive(false);
                if (_haveAccount)
                {
                    StartCoroutine(_IE_CheckAccountHaveName());
                }
                else
                {
                    _panelRegister.SetActive(true);
                    _panelOTP.SetActive(false);

                    PlayerPrefs.SetString("P", _txtPhone.text);
                    PlayerPrefs.Save();
                    Debug.Log(_txtPhone.text);
                    //reset loginCount
                    PlayerPrefs.SetInt("LoginCount",0);
                }
            }
            else
            {
                Manager._messageText = "کد تایید اشتباه است.";
                _manager.SendMessage("_MessageBox", true);
            }

        }
        else
        {
            Manager._messageText = "لطفا کد تایید را به صورت صحیح وارد کنید.";
            _manager.SendMessage("_MessageBox", true);
        }
    }

    [Obsolete]
    public void _syncData() //called by SceneChangeInGame
    {
        // Starts the score and coin upload loop; _IE_SendData decides whether it repeats.
        StartCoroutine(_IE_SendData());
    }

    public void _stopCoroutine(string _name) //called by accounnt
    {
        // Stops a coroutine of this component by method name through Unity's string overload of
        // StopCoroutine.
        StopCoroutine(_name);
    }

    [Obsolete]
    public void _offLineMode() //called by button
    {
        //first check and start training
        _manager.SendMessage("_trainingFirstCheck");
        // Play starts without a session: training check first, then the loading and offline panels
        // hide and the flags mark offline and in game. The connectivity loop started last can
        // switch Manager._isOnlineMode back to true once the network is reachable.
        _panelFirstLoading.SetActive(false);
        _panelGoOffline.SetActive(false);

        Manager._isOnlineMode = false;
        Manager._isInGame = true;

        StartCoroutine(_checkInternetFOrSync());
    }

    public void _setLocalDayFromNet()
    {
        // Makes the last server date the new local baseline for _IE_GetDay's day-gap check.
        PlayerPrefs.SetInt("localMonth", _netMonth);
        PlayerPrefs.SetInt("localDay", _netDay);
        PlayerPrefs.Save();
    }

    public void _updateNow()
    {
        // Opens the link stored when the update panel was shown.
        Application.OpenURL(_updateURL);

    }

    public void _resultPay(bool _isOK) //resault pay from inappstore
    {
        // Reports the purchase result in a message box in the game's language.
        if (_isOK)
        {
            Manager._messageText = "پرداخت با موفقیت انجام شد";
            _manager.SendMessage("_MessageBox", true);
        }
        else
        {
            Manager._messageText = "خطا در پرداخت";
            _manager.SendMessage("_MessageBox", true);
        }
    }

    public void _resultPayListener(bool _isOK)
    {
        // Same as _resultPay, with English messages.
        if (_isOK)
        {
            Manager._messageText = "Pay Sucessed!";
            _manager.SendMessage("_MessageBox", true);
        }
        else
        {
            Manager._messageText = "Error on Pay!";
            _manager.SendMessage("_MessageBox", true);
        }
    }

    #region IE_Coroutine

    [Obsolete]
    private IEnumerator _IE_CheckAccountHaveName()
    {
        // Asks the server for the name tied to the typed phone. A non-empty reply means a name
        // exists: phone and name flag are saved and _IE_GetData runs on the registered panel as a
        // first login. An empty reply opens registration. A network error starts a fresh copy of
        // this coroutine at once, so retries follow with no delay.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "get_name");
        _form.AddField("phone", _txtPhone.text);

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            StartCoroutine(_IE_CheckAccountHaveName());//try again
        }
        else
        {
            if (_www.downloadHandler.text != "")
            {
                PlayerPrefs.SetString("P", _txtPhone.text);
                PlayerPrefs.SetString("N", "1");
                PlayerPrefs.Save();
                StartCoroutine(_IE_GetData(true, false));
                _panelOTP.SetActive(false);
                _imgLoading.SetActive(true);
                Debug.Log(_txtPhone.text);
            }
            else
            {
                _panelRegister.SetActive(true);
                Debug.Log("have not acc");
            }

        }
        yield return null;
    }
    [Obsolete]
    private IEnumerator _IE_Register()
    {
        // Registers name and last name for the typed phone, or the stored "P" when the field is
        // empty. Reply "0" shows an error box; "1" saves phone and name flag, resets LoginCount to
        // 0 both locally and on the server, and shows the registered panel with the invite field;
        // any other reply changes nothing. A network error opens the error panel instead.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "r");
        if (_txtPhone.text.Length > 0)
        {
            _form.AddField("phone", _txtPhone.text);
        }
        else
        {
            _form.AddField("phone", PlayerPrefs.GetString("P"));
        }

        _form.AddField("name", _inpName.text);
        _form.AddField("lastname", _inpLastName.text);

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);

            _panelErrorGetData.SetActive(true);
            _panelErrorGetData.GetComponentInChildren<Animator>().SetBool("open",true);
        }
        else
        {
            Debug.Log(_www.downloadHandler.text);
            string _regOutput = _www.downloadHandler.text;
            if (_regOutput == "0")
            {
                Manager._messageText = "خطا.";
                _manager.SendMessage("_MessageBox", true);
            }
            else if (_regOutput == "1")
            {
                _panelRegisteredOK.SetActive(true);
                _txtInvitePhonePerson.gameObject.SetActive(true);
                _btnCloseAccount.SetActive(true);

                PlayerPrefs.SetInt("LoginCount", 0);
                PlayerPrefs.SetString("P", _txtPhone.text.Length > 0 ? _txtPhone.text : PlayerPrefs.GetString("P"));
                PlayerPrefs.SetString("N", "1");
                PlayerPrefs.Save();

                StartCoroutine(_IE_SendLoginCount(0));

                _panelRegister.SetActive(false);

                
            }
        }
        yield return null;
    }
    //leaderBoard For Score
    [Obsolete]
    private IEnumerator _IE_ScoreLeaderBoard()
    {
        // Rebuilds the score board from one "leader_board_score" reply. Old rows are destroyed and
        // the counters reset before the request, so the board starts empty. The reply is split
        // twice: on '^' for the row entries, and on '|' then '$' for the names, where entry a
        // pairs with name a + 1.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "leader_board_score");
        _RefreshLeaderBoards();
        _playerScoreCount = 0;
        _yScorePosSort = 75f;

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if(_www.isNetworkError)
        {
            Debug.Log(_www.error);

            _panelErrorGetData.SetActive(true);
            _panelErrorGetData.GetComponentInChildren<Animator>().SetBool("open", true);
        }
        else
        {
            string _output = _www.downloadHandler.text;

            string[] _outputSpited = _output.Split('|');

            string[] _outputSpitedSub = _output.Split('^');

            // Names come from the second '|' section; index 0 of its '$' split is skipped by the a
            // + 1 lookup below.
            string[] _outputSpitedSubNames = _outputSpited[1].Split('$');

            float _rectHigh = _defaultRectContent;

            // The piece after the final '^' is not a row, so rows = min(pieces − 1,
            // _maxShowPlayerInLeaderBoards); e.g. a reply with three '^' gives four pieces and
            // three rows when the cap is 10.
            for(int a = 0; a < Mathf.Clamp(_outputSpitedSub.Length - 1, 0, _maxShowPlayerInLeaderBoards); a++)
            {
                _playerScoreCount = a + 1;

                // Rows step down 125 from 75: the first row sits at y -50, the second at -175, the
                // third at -300, all at x 330.
                _yScorePosSort -= 125F;

                GameObject _itemSpawn = Instantiate(_ItemSpawner);
                _itemSpawn.transform.SetParent(_contentScore);
                _itemSpawn.transform.localScale = Vector3.one;
                _itemSpawn.transform.localPosition = new Vector2(330,_yScorePosSort);

                Text[] _txts = _itemSpawn.GetComponentsInChildren<Text>();

                // Columns are the first four characters of the entry and the four starting at
                // index 7, so each entry needs at least 11 characters for both calls.
                string _txtPhoneSub = _outputSpitedSub[a].Substring(0, 4);
                string _txtScoreSub = _outputSpitedSub[a].Substring(7, 4);

                // Text slots follow child order: 0 rank number, 1 phone part, 3 score part, 4
                // name; slot 2 keeps its prefab content.
                _txts[0].text = _playerScoreCount.ToString();
                _txts[1].text = _txtPhoneSub;
                _txts[3].text = _txtScoreSub;
                _txts[4].text = _outputSpitedSubNames[a + 1];

                // The first two rows swap the rank number for a medal sprite from _imgRanks; if
                // such a row is the player's, the self panel gets the same sprite.
                if (a < 2)
                {
                    Image _lBoardRankImg = _itemSpawn.GetComponentsInChildren<CircleCollider2D>()[0].gameObject.GetComponent<Image>();
                    _lBoardRankImg.enabled = true;
                    _lBoardRankImg.sprite = _imgRanks[a];
                    _txts[0].text = string.Empty;

                    if (_outputSpitedSub[a] == PlayerPrefs.GetString("P"))
                    {
                        Image _selfScorePanelRank = _tmpShowSelfScore.GetComponentsInChildren<CircleCollider2D>()[0].gameObject.GetComponent<Image>();
                        _selfScorePanelRank.enabled = true;
                        _selfScorePanelRank.sprite = _imgRanks[a];
                    }
                }
                // The player's own row (an entry equal to the stored phone) is removed from the
                // list and shown in the fixed self panel instead: rank, full phone in slot 2,
                // name, and background _imgBackRanks[3].
                if (_outputSpitedSub[a] == PlayerPrefs.GetString("P"))
                {
                    Destroy(_itemSpawn);

                    Text[] _txtsSelfScorePanel = _tmpShowSelfScore.gameObject.GetComponentsInChildren<Text>();
                    _tmpShowSelfScore.gameObject.GetComponent<Image>().sprite = _imgBackRanks[3];

                    _txtsSelfScorePanel[0].text = _playerScoreCount.ToString();
                    _txtsSelfScorePanel[1].text = string.Empty;
                    _txtsSelfScorePanel[3].text = string.Empty;
                    _txtsSelfScorePanel[2].text = PlayerPrefs.GetString("P");
                    _txtsSelfScorePanel[4].text = _txts[4].text;

                }


                // Height grows by 100 for every row, including a destroyed self row; e.g. a base
                // of 600 with three rows ends at 900.
                _rectHigh += 100;
                _contentScore.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _rectHigh);
            }

        }

        yield return null;
    }
    //leaderBoard For Invite
    [Obsolete]
    private IEnumerator _IE_InviteLeaderBoard()
    {
        // Same build as the score board, fed by "leader_board_invite" into _contentInvite and the
        // invite self panel.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "leader_board_invite");
        _RefreshLeaderBoards();
        _yInvitePosSort = 75f;

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);

            _panelErrorGetData.SetActive(true);
            _panelErrorGetData.GetComponentInChildren<Animator>().SetBool("open", true);
        }
        else
        {
            string _output = _www.downloadHandler.text;

            string[] _outputSpited = _output.Split('|');

            string[] _outputSpitedSub = _output.Split('^');

            string[] _outputSpitedSubNames = _outputSpited[1].Split('$');

            float _rectHigh = _defaultRectContent;

            for (int a = 0; a < Mathf.Clamp(_outputSpitedSub.Length - 1, 0, _maxShowPlayerInLeaderBoards); a++)
            {
                _playerInviteCount = a + 1;

                _yInvitePosSort -= 125F;

                GameObject _itemSpawn = Instantiate(_ItemSpawnerInvite);
                _itemSpawn.transform.SetParent(_contentInvite);
                _itemSpawn.transform.localScale = Vector3.one;
                _itemSpawn.transform.localPosition = new Vector2(330, _yInvitePosSort);

                Text[] _txts = _itemSpawn.GetComponentsInChildren<Text>();

                string _txtPhoneSub = _outputSpitedSub[a].Substring(0, 4);
                string _txtScoreSub = _outputSpitedSub[a].Substring(7, 4);

                _txts[0].text = _playerInviteCount.ToString();
                _txts[1].text = _txtPhoneSub;
                _txts[3].text = _txtScoreSub;
                _txts[4].text = _outputSpitedSubNames[a+1];

                // The first five rows take medals _imgRanks[0..4] instead of a rank number.
                if (a < 5)
                {
                    Image _lBoardRankImg = _itemSpawn.GetComponentsInChildren<CircleCollider2D>()[0].gameObject.GetComponent<Image>();
                    _lBoardRankImg.enabled = true;
                    _lBoardRankImg.sprite = _imgRanks[a];
                    _txts[0].text = string.Empty;

                    if (_outputSpitedSub[a] == PlayerPrefs.GetString("P"))
                    {
                        Image _selfScorePanelRank = _tmpShowSelfInvite.GetComponentsInChildren<CircleCollider2D>()[0].gameObject.GetComponent<Image>();
                        _selfScorePanelRank.enabled = true;
                        _selfScorePanelRank.sprite = _imgRanks[a];
                    }
                }
                if (_outputSpitedSub[a] == PlayerPrefs.GetString("P"))
                {
                    Destroy(_itemSpawn);

                    Text[] _txtsSelfInvitePanel = _tmpShowSelfInvite.gameObject.GetComponentsInChildren<Text>();
                    _tmpShowSelfInvite.gameObject.GetComponent<Image>().sprite = _imgBackRanks[3];

                    _txtsSelfInvitePanel[0].text = _playerInviteCount.ToString();
                    _txtsSelfInvitePanel[1].text = string.Empty;
                    _txtsSelfInvitePanel[3].text = string.Empty;
                    _txtsSelfInvitePanel[2].text = PlayerPrefs.GetString("P");
                    _txtsSelfInvitePanel[4].text = _txts[4].text;

                }


                _rectHigh += 100;
                _contentInvite.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _rectHigh);
            }

        }

        yield return null;
    }
    //get time to start and stop tournament
    [Obsolete]
    private IEnumerator _IE_NetTime()
    {
        // Fetches server time as four '%'-separated integers into _netTime and starts
        // _IE_GetTournament only when all four parse. A short or non-numeric reply is caught and
        // ends the chain here; a network error is only logged.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "net_time");

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            string[] _rawNetTime = _www.downloadHandler.text.Split('%');
            try //for get error
            {
                //args rawtime in %
                _netTime[0] = int.Parse(_rawNetTime[0]);
                _netTime[1] = int.Parse(_rawNetTime[1]);
                _netTime[2] = int.Parse(_rawNetTime[2]);
                _netTime[3] = int.Parse(_rawNetTime[3]);

                StartCoroutine(_IE_GetTournament());
            }
            catch (Exception) { }
        }

        yield return null;
    }
    //IE for start gift time tournament
    [Obsolete]
    private IEnumerator _IE_StartGiftTime()
    {
        // Fetches the tournament start time into the first two slots of _giftStartTime, then
        // processes the start countdown. Parsing is not wrapped in try here, so a reply that does
        // not parse throws from int.Parse and the countdown step is not reached.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "start_gift");

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            string[] _rawStartTime = _www.downloadHandler.text.Split('%');
            //args rawtime in %
            _giftStartTime[0] = int.Parse(_rawStartTime[0]);
            _giftStartTime[1] = int.Parse(_rawStartTime[1]);

            StartCoroutine(_IE_StartTournamentTimeProcess());
        }

        yield return null;
    }
    //IE for end gift time tournament
    [Obsolete]
    private IEnumerator _IE_EndGiftTime()
    {
        // Same as _IE_StartGiftTime for the end time, into _giftEndTime, followed by the end
        // countdown.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "end_gift");

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            string[] _rawEndTime = _www.downloadHandler.text.Split('%');
            //args rawtime in %
            _giftEndTime[0] = int.Parse(_rawEndTime[0]);
            _giftEndTime[1] = int.Parse(_rawEndTime[1]);

            StartCoroutine(_IE_EndTournamentTimeProcess());
        }

        yield return null;
    }

    //process time remainig for start
    private IEnumerator _IE_StartTournamentTimeProcess()
    {
        // Compares only index 1 of the start time with index 1 of server time. When the start is
        // not earlier, the difference is stored back into _giftStartTime[1] and shown, e.g. start
        // 20 and server 17 display "3". Otherwise only the start image shows and the text keeps
        // its last value.
        if (_giftStartTime[1] >= _netTime[1])
        {
            _imgTournament.SetActive(true);
            _imgStartTournament.SetActive(true);

            _giftStartTime[1] -= _netTime[1];

            _TMP_txtTimeRemaining.text = _giftStartTime[1].ToString();
        }
        else
        {
            _imgTournament.SetActive(true);
            _imgStartTournament.SetActive(true);
            Debug.Log("Start the tornomment!");
        }

        yield break;
    }
    //process time remainig for end
    private IEnumerator _IE_EndTournamentTimeProcess()
    {
        // Same rule for the end: end 22 and server 17 display "5"; once server time passes the
        // end, only the end image shows.
        if (_giftEndTime[1] >= _netTime[1])
        {
            _imgTournament.SetActive(true);
            _imgEndTournament.SetActive(true);

            _giftEndTime[1] -= _netTime[1];

            _TMP_txtTimeRemaining.text = _giftEndTime[1].ToString();
        }
        else
        {
            _imgTournament.SetActive(true);
            _imgEndTournament.SetActive(true);

            Debug.Log("Ended the tornomment!");
        }

        yield return null;
    }

    //IE for run torngomment
    [Obsolete]
    private IEnumerator _IE_GetTournament()
    {
        // Reads tournament state from a '^' reply: piece 0 is a state number, piece 1 a text for
        // logged-out players and piece 2 the player count for the badge. State 1 fetches the start
        // time, 2 the end time and 0 neither; the images shown with each state depend on login and
        // payment below.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS","tournament");

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            string[] _outputTournament = _www.downloadHandler.text.Split('^');
            // int.Parse throws on a non-numeric first piece, and pieces 1 and 2 must exist for the
            // lines below.
            int _outputTournamentOutput = int.Parse(_outputTournament[0]);

            //set playerCount

            _imgplayerCount.SetActive(true);
            _txtPlayerCount.text = _outputTournament[2];

            Debug.Log(_outputTournament[0] +_outputTournament[1]);

            //check many case

            if (Manager._isLogin && Manager._isPay)
            {
                // Paid and logged in: state 1 also shows the waiting image, and state 2 opens the
                // score leaderboard.
                _imgPanelLeaderLoading.SetActive(false); //you are online and pay

                switch (_outputTournamentOutput)
                {

                    case 0:
                        break;

                    case 1:

                        StartCoroutine(_IE_StartGiftTime());

                        _imgWaitForTournament.SetActive(true);
                        break;

                    case 2:

                        StartCoroutine(_IE_EndGiftTime());

                        _leaderBoardScore.SetActive(true);
                        break;
                }
            }
            else if (Manager._isLogin && !Manager._isPay) //you are online and not pay
            {
                // Logged in without payment: a pay warning plus the same countdown fetches.
                Debug.Log("pelsae pay!");
                _imgNotPayWarning.SetActive(true);

                switch (_outputTournamentOutput)
                {
                    case 0: break;
                    case 1: StartCoroutine(_IE_StartGiftTime()); break;
                    case 2: StartCoroutine(_IE_EndGiftTime()); break;
                }

                _imgPanelLeaderLoading.SetActive(false);
            }
            else //you are off line or not login!!!!
            {
                // Neither case: the login button shows, along with the tournament text taken from
                // piece 1.
                _imgPanelLeaderLoading.SetActive(false);
                _btnLogin.SetActive(true);

                _imgTournamenuAnimAndTexts.SetActive(true);
                _tournamentTexts[1].text = _outputTournament[1];

                switch (_outputTournamentOutput)
                {
                    case 0: break;
                    case 1: StartCoroutine(_IE_StartGiftTime()); break;
                    case 2: StartCoroutine(_IE_EndGiftTime()); break;
                }

            }

        }

        yield return null;
    }
    //check account and send otp to phone
    [Obsolete]
    private IEnumerator _IE_CheckAccount()
    {
        // Sends the phone with STATUS "check" and hides the login panel behind the loading image
        // while waiting. A network error brings back the login panel and its close button. Any
        // reply opens the OTP panel: piece 0 of the '%' split is "1" for an existing account or
        // "0" for a new one, each with the code in piece 1, while "-1" shows an error box.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS","check");

        _form.AddField("phone",_txtPhone.text);

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        _imgLoading.SetActive(true);
        _panelLogin.SetActive(false);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);        
            _imgLoading.SetActive(false);
            _panelLogin.SetActive(true);
            _loginBTNClose.SetActive(true);
        }
        else
        {
            _imgLoading.SetActive(false);
            _panelOTP.SetActive(true);

            Debug.Log(_www.downloadHandler.text.Split('%')[0]);

            string[] _output = _www.downloadHandler.text.Split('%');

            if (_output[0] == "-1")
            {
                Manager._messageText = "خطا.";
                _manager.SendMessage("_MessageBox", true);
            }
            else if (_output[0] == "1")
            {
                _haveAccount = true;
                _OTPcode = _output[1];

                _panelOTP.SetActive(true);
            }
            else if (_output[0] == "0")
            {
                _haveAccount = false;
                _OTPcode = _output[1];

                _panelOTP.SetActive(true);

            }
        }

        yield return null;
    }
    //get data from server
    [Obsolete]
    private IEnumerator _IE_GetData(bool _isOnRegisteredPanel,bool _updateInGame)
    {
        // Loads account data and enforces the login counter. _isOnRegisteredPanel = true skips the
        // counter check and shows the registered panel after loading. _updateInGame picks the
        // phone source (saved "P" when true, the login field when false) and whether this is a
        // periodic refresh or a first login. Reply pieces after '^': 0 status ("0" = ok), 1 max
        // score, 2 coin, 3 invite count, 4 pay flag, 5 server login count, 6 referral code.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS","get_data");

        if (!_updateInGame)
        {
            _form.AddField("phone", _txtPhone.text); //from login panels
        }
        else
        {
            _form.AddField("phone", PlayerPrefs.GetString("P"));
        }

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();

        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            Debug.Log(_www.downloadHandler.text);
            string[] _output = _www.downloadHandler.text.Split('^');

            if (_output[0] == "0")
            {
                // A server count different from the local "LoginCount" is treated as a login on
                // another device: outside the registered-panel case it opens the login-count error
                // panel and nothing is stored.
                if(int.Parse(_output[5]) != PlayerPrefs.GetInt("LoginCount") && !_isOnRegisteredPanel)
                {
                    _panelLoginCountError.SetActive(true);
                    _panelLoginCountError.GetComponentInChildren<Animator>().SetBool("open", true);
                    Debug.Log("server : " + int.Parse(_output[5]) + " - Local :" + PlayerPrefs.GetInt("LoginCount"));
                }
                else
                {
                    Debug.Log(PlayerPrefs.GetInt("LoginCount"));

                    if (_updateInGame)//get data in game running
                    {
                        // An online refresh copies the referral code even for unpaid players.
                        if (Manager._isOnlineMode) //if you are not offlinemode
                        {
                            PlayerPrefs.SetString("RefCode", _output[6]);
                            PlayerPrefs.Save();
                        }

                        // Online and paid: all values are stored, and Manager's max score and coin
                        // are replaced only while _panelGame is inactive, so they are not
                        // overwritten during an active game panel.
                        if (Manager._isOnlineMode && Manager._isPay)//Online update in game
                        {
                            PlayerPrefs.SetInt("MaxScore", int.Parse(_output[1]));
                            PlayerPrefs.SetInt("InviteCount", int.Parse(_output[3]));
                            PlayerPrefs.SetInt("Pay", int.Parse(_output[4]));
                            PlayerPrefs.SetInt("Coin", int.Parse(_output[2]));
                            PlayerPrefs.SetString("RefCode", _output[6]);
                            PlayerPrefs.Save();

                            // Second counter check for the refresh case; a mismatch here only
                            // shows a message box, and the stored values above have already
                            // changed.
                            if (int.Parse(_output[5]) != PlayerPrefs.GetInt("LoginCount"))
                            {
                                Manager._messageText = "شما در دستگاه دیگری وارد شده اید!";
                                _manager.SendMessage("_MessageBox", true);
                                Debug.Log("server : " + int.Parse(_output[5]));
                            }
                            else
                            {
                                Debug.Log(PlayerPrefs.GetInt("LoginCount"));
                            }

                            if (int.Parse(_output[4]) == 1)
                            {
                                Manager._isPay = true;
                                if (!_panelGame.gameObject.activeInHierarchy)
                                {
                                    Manager._maxScore = int.Parse(_output[1]);
                                    Manager._coin = int.Parse(_output[2]);
                                }
                            }
                            else
                            {
                                Debug.Log("not pay");
                            }
                        }

                        else // Offline update in game
                        {
                            // Offline, or online but unpaid: data is stored only when the server
                            // pay flag is 1.
                            if (int.Parse(_output[4]) == 1)
                            {
                                PlayerPrefs.SetInt("MaxScore", int.Parse(_output[1]));
                                PlayerPrefs.SetInt("InviteCount", int.Parse(_output[3]));
                                PlayerPrefs.SetInt("Pay", int.Parse(_output[4]));
                                PlayerPrefs.SetInt("Coin", int.Parse(_output[2]));
                                PlayerPrefs.SetString("RefCode", _output[6]);
                                PlayerPrefs.Save();


                                if (int.Parse(_output[4]) == 1)
                                {
                                    Manager._isPay = true;
                                    if (!_panelGame.gameObject.activeInHierarchy)
                                    {
                                        Manager._maxScore = int.Parse(_output[1]);
                                        Manager._coin = int.Parse(_output[2]);
                                    }
                                }
                                else
                                {
                                    Debug.Log("not pay");
                                }

                                if (_isOnRegisteredPanel) //show registered panel
                                {
                                    _imgLoading.SetActive(false);
                                    _panelRegisteredOK.SetActive(true);
                                    _btnCloseAccount.SetActive(true);

                                    if(int.Parse(_output[4]) == 1)
                                    {
                                        _imgPayItems.SetActive(false);
                                        _panelRegisteredOK.GetComponent<Image>().sprite = _imgEmptyRegisteredOK;
                                    }
                                }
                            }
                        }

                    }
                    else //get data in first login
                    {
                        // First login: every value is stored, then LoginCount becomes the server
                        // count plus one and is sent back, so a device still holding the old count
                        // fails the check at the top. Example: server count 4 makes both this
                        // device and the server 5.
                        Debug.Log("first login or register");

                        int _counterLogin = int.Parse(_output[5]) + 1;

                        PlayerPrefs.SetInt("MaxScore", int.Parse(_output[1]));
                        PlayerPrefs.SetInt("InviteCount", int.Parse(_output[3]));
                        PlayerPrefs.SetInt("Pay", int.Parse(_output[4]));
                        PlayerPrefs.SetInt("Coin", int.Parse(_output[2]));
                        PlayerPrefs.SetString("RefCode", _output[6]);

                        PlayerPrefs.SetInt("LoginCount", _counterLogin);
                       
                        PlayerPrefs.Save();

                        //send Login Count on registered or login only first time
                        StartCoroutine(_IE_SendLoginCount(_counterLogin));

                        if (int.Parse(_output[4]) == 1)
                        {
                            Manager._isPay = true;
                            if (!_panelGame.gameObject.activeInHierarchy)
                            {
                                Manager._maxScore = int.Parse(_output[1]);
                                Manager._coin = int.Parse(_output[2]);
                            }
                        }
                        else
                        {
                            Debug.Log("not pay");
                        }

                        // After loading, the registered panel shows; paid accounts also lose the
                        // pay button and pay items and get the empty background sprite.
                        if (_isOnRegisteredPanel) //show registered panel
                        {
                            _imgLoading.SetActive(false);
                            _panelRegisteredOK.SetActive(true);
                            _btnCloseAccount.SetActive(true);

                            if(int.Parse(_output[4]) == 1)
                            {
                                _btnPayInLogin.SetActive(false);
                                _imgPayItems.SetActive(false);
                                _panelRegisteredOK.GetComponent<Image>().sprite = _imgEmptyRegisteredOK;
                            }
                        }
                    }
                }

            }
            else
            {
                Debug.Log("Error to get data!");
            }
        }


        //update data if game is running
        if (Manager._isLogin && !_isGettingData && !Manager._isInGame)
        {
            yield return new WaitForSeconds(4f);
            StartCoroutine(_IE_GetData(false, true));
        }


        yield return null;
    }
    //sync data after 8 seconds and using with login
    [Obsolete]
    private IEnumerator _IE_SendData()
    {
        // Uploads the stored phone, max score and coin; a failure is only logged. The loop
        // continues every 8 s while logged in, online, paid and not flagged as sending; if any of
        // these fails when a send finishes, the loop ends until _syncData starts it again.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "send_data");
        _form.AddField("phone", PlayerPrefs.GetString("P"));
        _form.AddField("score", PlayerPrefs.GetInt("MaxScore"));
        _form.AddField("coin", PlayerPrefs.GetInt("Coin"));

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();

        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            Debug.Log("sended data!");
        }

        if (Manager._isLogin && Manager._isOnlineMode && Manager._isPay && !_isSendingData)
        {
            yield return new WaitForSeconds(8f);
            StartCoroutine(_IE_SendData());
        }
    }
    //wait for sceneChange to menu
    [Obsolete]
    private IEnumerator _IE_WaitForLoading()
    {
        // Gives the first-loading panel 2 s, then marks the game as in progress and starts the
        // connectivity loop, the hour and day fetches, the training check and the voice
        // characters.
        yield return new WaitForSeconds(2f);
        _panelFirstLoading.SetActive(false);

        Manager._isInGame = true;

        StartCoroutine(_checkInternetFOrSync());
        StartCoroutine(_IE_GetHour());
        StartCoroutine(_IE_GetDay());

        _manager.SendMessage("_trainingFirstCheck");

        for (int a = 0; a < _voiceCharacters.Length; a++)
        {
            _voiceCharacters[a].SetActive(true);
        }
    }

    //checking internet for sync
    [Obsolete]
    private IEnumerator _checkInternetFOrSync()
    {
        // Runs every 3 s while reachable, setting Manager._isOnlineMode on each pass. On a lost
        // connection it marks offline, opens the offline panel and stops re-queuing itself, so it
        // must be started again from outside.
        yield return new WaitForSeconds(3);


        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Manager._isOnlineMode = false;

            _panelGoOffline.SetActive(true);
            _panelGoOffline.GetComponentInChildren<Animator>().SetBool("open",true);
        }
        else
        {
            Manager._isOnlineMode = true;

            // A data refresh is started here only when logged in and not in game.
            if (Manager._isLogin && !Manager._isInGame)
            {

                StartCoroutine(_IE_GetData(false, true));//update data when game is running
            }

            
            StartCoroutine(_checkInternetFOrSync());
        }
    }
    //get hour for night mode
    [Obsolete]
    private IEnumerator _IE_GetHour()
    {
        // Stores the server hour in the static _nowHour; an unparsable reply sets 11, and a
        // network error leaves the previous value.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "get_hour");

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            try
            {
                _nowHour = int.Parse(_www.downloadHandler.text);
            }
            catch(Exception)
            {
                _nowHour = 11;
            }
        }
    }

    //get Day for reset info
    [Obsolete]
    private IEnumerator _IE_GetDay()
    {
        // Reads server month and day ('%' separated) as bytes; a parse error keeps the previous
        // static values. When no local date is stored yet, the server date becomes the local
        // baseline.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "get_day");

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            string[] _time = _www.downloadHandler.text.Split('%');
            try
            {
                _netMonth = byte.Parse(_time[0]);
                _netDay = byte.Parse(_time[1]);
            }
            catch(Exception) { }

            //set month and day if not exists

            if (PlayerPrefs.HasKey("localMonth") && PlayerPrefs.HasKey("localDay"))
            {
                _localMonth = (byte)PlayerPrefs.GetInt("localMonth");
                _localDay = (byte)PlayerPrefs.GetInt("localDay");
            }
            else
            {
                _localMonth = _netMonth;
                _localDay = _netDay;
                PlayerPrefs.SetInt("localMonth", _netMonth);
                PlayerPrefs.SetInt("localDay", _netDay);
                PlayerPrefs.Save();
            }

            //set _isLongTime = true;  while exit game for 3 day or more

            if (_localMonth > _netMonth)
            {
                _isLongTime = true;
            }
            else
            {
                if ((_netMonth - _localMonth) * 30 + _netDay - _localDay >= 3)
                {
                    _isLongTime = true;
                }
            }

        }
    }

    //send invite opinctly
    [Obsolete]
    private IEnumerator _IE_SendInvite()
    {
        // Posts the stored phone and the referrer code from the field chosen by _inviteInRegister.
        // Reply "0" means accepted: the referral button is disabled and the code saved under
        // "Person". "-2" means the player entered their own code, "1" a referrer is already set,
        // "-3" the referrer is not in the tournament, "-4" a save error, and anything else that
        // the number is not in the game.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "invite");
        _form.AddField("phone", PlayerPrefs.GetString("P"));
        if (_inviteInRegister)
        {
            _form.AddField("person", _txtInvitePhonePerson.text);
        }
        else
        {
            _form.AddField("person", _txtInvitePhonePersonInPanel.text);
        }

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            try
            {
                string _result = _www.downloadHandler.text;

                Debug.Log(_result);

                if (_result == "0")
                {
                    Manager._messageText = "کد معرف شما ثبت شد! برای دریافت الماس باید ثبت نام را تکمیل و اکانت مسابقات رو بخرید";
                    _manager.SendMessage("_MessageBox", true);
                    _btnSetRefferal.GetComponent<Button>().enabled = false;

                    PlayerPrefs.SetString("Person", _inviteInRegister ? _txtInvitePhonePerson.text : _txtInvitePhonePersonInPanel.text);
                    PlayerPrefs.Save();
                }
                else if (_result == "-2")
                {
                    Manager._messageText = "شما کد دعوت خودتان را وارد کردید! لطفا کد دعوت معرف را وارد کنید.";
                    _manager.SendMessage("_MessageBox", true);
                }
                else if (_result == "1")
                {
                    Manager._messageText = "شما قبلا معرف خودرا ثبت کردید!";
                    _manager.SendMessage("_MessageBox", true);
                }
                else if (_result == "-3")
                {
                    Manager._messageText = "معرف شما در مسابقات حضور ندارد!";
                    _manager.SendMessage("_MessageBox", true);
                }
                else if (_result == "-4")
                {
                    Manager._messageText = "خطا در ثبت شماره!";
                    _manager.SendMessage("_MessageBox", true);
                }
                else
                {
                    Manager._messageText = "این شماره موبایل در بازی وجود ندارد!";
                    _manager.SendMessage("_MessageBox", true);
                }
            }
            catch (Exception) { }
        }
    }

    //get game status
    [Obsolete]
    private IEnumerator _IE_GetGameStatus()
    {
        // Entry point from Start. The request goes out through SendWebRequest and is polled each
        // frame so the loading bar follows downloadProgress, then the bar is filled. Reply pieces
        // after '^': 0 server version, 1 service status (0 = open, else a maintenance message), 3
        // update link.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS","get_game_status");

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        _www.SendWebRequest(); //loading bar progress

        while (!_www.isDone)
        {
            _imgLoadingProgress.fillAmount = _www.downloadProgress;
            yield return null;
        }
        _imgLoadingProgress.fillAmount = 1f;

        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            string[] _output = _www.downloadHandler.text.Split('^');

            byte _onlineVersion = byte.Parse(_output[0]);
            byte _status = byte.Parse(_output[1]);
            string _urlupdate = _output[3];

            if(_status == 0)
            {
                // A server version above _gameVersion opens the update panel instead; e.g. server
                // 5 with game 4 asks for an update, while 4 with 4 continues.
                if (_onlineVersion <= _gameVersion)
                {
                    // Not logged in: with a connection, loading continues in offline mode with the
                    // login panel open; without one, the offline panel shows.
                    if (!Manager._isLogin)
                    {
                        //no login
                        if (Application.internetReachability != NetworkReachability.NotReachable)
                        {
                            Manager._isOnlineMode = false;
                            StartCoroutine(_IE_WaitForLoading());
                            _panelLogin.SetActive(true);
                        }
                        else
                        {
                            _panelGoOffline.SetActive(true);
                            _panelGoOffline.GetComponentInChildren<Animator>().SetBool("open", true);
                            _panelGoOffline.GetComponentInChildren<CircleCollider2D>().gameObject.SetActive(false);
                        }

                        // LoginCount is seeded with -1 when absent.
                        if (!PlayerPrefs.HasKey("LoginCount"))
                        {
                            PlayerPrefs.SetInt("LoginCount", -1);
                            PlayerPrefs.Save();
                        }
                    }
                    else if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        // Logged in but unreachable: the first-loading panel's BoxCollider2D child
                        // is hidden and the offline panel opens.
                        _panelFirstLoading.GetComponentInChildren<BoxCollider2D>().gameObject.SetActive(false);
                        _panelGoOffline.SetActive(true);
                        _panelGoOffline.GetComponentInChildren<Animator>().SetBool("open", true);
                    }
                    else
                    {
                        //Login data from Server
                        Manager._isOnlineMode = true;
                        // Logged in and online: loading continues and data refreshes from the
                        // server with the saved phone.
                        StartCoroutine(_IE_WaitForLoading());
                        StartCoroutine(_IE_GetData(false, true));
                    }
                }
                else
                {
                    //update game
                    _updateURL = _urlupdate;
                    _panelUpdate.SetActive(true);
                    _panelUpdate.GetComponentInChildren<Animator>().SetBool("open",true);
                }
            }
            else
            {
                Manager._messageText = "بازی در دست تعمیر است! لطفا دقایقی دیگر مجدد تلاش کنید.";
                _manager.SendMessage("_MessageBox", true);
            }

        }
    }

    //For send logincount
    [Obsolete]
    private IEnumerator _IE_SendLoginCount(int _count)
    {
        // Writes the given login count for the stored phone; a failure is only logged, so the
        // server and local counts can then differ.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "send_login_count");
        _form.AddField("phone", PlayerPrefs.GetString("P"));
        _form.AddField("login_count", _count.ToString());

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();
        if( _www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            Debug.Log("login count sended!");
        }
    }

    //call from In Store button for verification pay
    [Obsolete]
    public IEnumerator _IE_SendPay()
    {
        // Confirms payment with the server for the stored phone. Reply 1 sets "Pay" to 1 and
        // notifies the object named "Pay"; any other number repeats the request at once; a network
        // error ends the coroutine; a non-numeric reply throws from int.Parse.
        WWWForm _form = new WWWForm();

        _form.AddField("STATUS", "send_pay");
        _form.AddField("phone", PlayerPrefs.GetString("P"));

        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);

        yield return _www.Send();

        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }
        else
        {
            if(int.Parse(_www.downloadHandler.text) == 1)
            {
                PlayerPrefs.SetInt("Pay", 1);
                PlayerPrefs.Save();
                GameObject.Find("Pay").SendMessage("_paySent");
            }
            else
            {
                StartCoroutine(_IE_SendPay());
            }
        }
    }

    #endregion
}
