/*
 * A tappable training block. On start it takes its color from its parent mesh object's name. While
 * training is playing, it frees its rigidbody once it is near the camera. When touched, it
 * messages the TrainingManager object, may destroy itself, unlocks the blocks listed in
 * _blockToEnable and adds score, all through static Training fields.
 */
using UnityEngine;

public class BlocksTraining : MonoBehaviour {
    GameObject _trainingManager;
    GameObject _character;
    GameObject _camera;
    [SerializeField]GameObject[] _blockToEnable;
    public enum _PS_Size {Small,Medium,Large };
    [SerializeField]_PS_Size _ParticleSize;
    public Color _tempSelfColor;
    bool _isColliderToDanger;
    Rigidbody2D _rg;
    public bool _canTouch;
    public bool _clickToDisableHand;

    void Start () 
    {
        _rg = GetComponent<Rigidbody2D> ();
        _camera = GameObject.FindGameObjectWithTag("MainCamera");
        _trainingManager = GameObject.Find("TrainingManager");
        // The nearest object with a MeshFilter, itself or a parent, picks the color; names other
        // than ptt_1 to ptt_8 leave _tempSelfColor at its inspector value.
        GameObject o = GetComponentInParent<MeshFilter>().gameObject;
        // Unless play is already running, a block starts untouchable until another block's touch
        // sets _canTouch through _blockToEnable.
        _canTouch = Training._isPlaying;
        switch (o.gameObject.name) 
        {
            case ("ptt_1"):
            case ("ptt_7"):
                _tempSelfColor = _trainingManager.GetComponent<Training> ()._spawnColor [0];
                break;
            case ("ptt_2"):
            case ("ptt_8"):
                _tempSelfColor = _trainingManager.GetComponent<Training> ()._spawnColor [1];
                break;
            case ("ptt_3"):
                _tempSelfColor = _trainingManager.GetComponent<Training> ()._spawnColor [2];
                break;
            case ("ptt_4"):
                _tempSelfColor = _trainingManager.GetComponent<Training> ()._spawnColor [3];
                break;
            case ("ptt_5"):
                _tempSelfColor = _trainingManager.GetComponent<Training> ()._spawnColor [4];
                break;
            case ("ptt_6"):
                _tempSelfColor = _trainingManager.GetComponent<Training> ()._spawnColor [5];
                break;
        }
    }
    void Update () 
    {
        if (Training._isPlaying)
        {
            _character = GameObject.FindGameObjectWithTag ("Player");
            // Clearing all constraints lets physics move the block: at 4.8 units from the camera
            // it is freed, at 5 it stays frozen.
            if (Vector2.Distance (transform.position, _camera.transform.position) <= 4.8f)
            {
                _rg.constraints = RigidbodyConstraints2D.None;
            }
        }
        else if(Manager._isLose)
        {
            Destroy (gameObject);
        }
    }
    void OnMouseDown()
    {
        if (Training._isPlaying || _canTouch)
        {
            _getTouch ();
        }
    }
	public void _getTouch () 
    {
        // This is sent on every touch, before the sprite check.
        _trainingManager.SendMessage("_handStatus",false);
        if (GetComponent<SpriteRenderer> ().sprite.name != "danger")
        {
            Training._mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _trainingManager.SendMessage ("_psCreator",_tempSelfColor);
            Destroy (this.gameObject);
        }

        if (GetComponent<SpriteRenderer> ().sprite.name == "danger" && _canTouch)
        {
            _trainingManager.SendMessage ("_createExplosionParticle",transform.position);
            Destroy (this.gameObject);
        }

        // Destroy only takes effect at the end of the frame, so the rest of this method still runs
        // after either branch above.
        if (_blockToEnable.Length > 0)
        {
            for (int i = 0; i < _blockToEnable.Length; i++) {
                _blockToEnable [i].GetComponent<BlocksTraining> ()._canTouch = true;
            }
        }

        if (_clickToDisableHand)
        {
            GameObject.Find ("hand").SetActive(false);
            Training._isPlaying = true;
        }
        // Score is added on every touch, including a danger block touched while _canTouch is
        // false, which is not destroyed.
        if (Training._isX2)
        {
            Training._trainingScore += 10;
        }
        else
        {
            Training._trainingScore += 5;
        }

        // The static flag makes the lead panel appear only once, across all blocks.
        if (Training._leadShowed == false)
        {
            Training._leadShowed = true;
            _trainingManager.SendMessage("_setLeadPanel");
        }
    }
}
