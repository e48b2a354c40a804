/*
 * Drives a tappable block whose behavior depends on the static Manager flags and on its distance
 * from the main camera. While play is running, Update frees the block's rigidbody once it is near
 * the camera and destroys the block when it drifts far away; a loss destroys it at once. A tap
 * goes through _getTouch, which messages the Manager object for sound, score and particles and
 * then destroys the block. For a sprite named "danger", a tap instead triggers an explosion and
 * flags the block so that, in its last 0.02 seconds, it removes touching shape-tagged objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blocks : MonoBehaviour
{
    private Rigidbody2D _rg;

    private bool _isUp,
        _isChangedColor;

    public bool _isCollidedToPlayer, _isEnterToCamera;
    private bool _isColliderToDanger;
    private GameObject _character;
    private GameObject _manager, _sync;
    private GameObject _camera;

    private SpriteRenderer _spriteRenderer;
    private ParticleSystem _particle;
    /// <summary>
    /// Sent by name, as Small, Medium or Large, to the Manager's _psCreator when the block is
    /// tapped.
    /// </summary>
    [SerializeField] private _PS_Size _ParticleSize;

    public enum _PS_Size
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// Tint passed to the Manager's _getPS_Color before the colored particle burst is requested.
    /// </summary>
    public Color _tempSelfColor;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        _character = GameObject.FindGameObjectWithTag("Player");
        _camera = GameObject.FindGameObjectWithTag("MainCamera");
        _sync = GameObject.FindGameObjectWithTag("sync");
        _manager = GameObject.Find("Manager");
        _particle = GetComponent<ParticleSystem>();
        _rg = GetComponent<Rigidbody2D>();
        _isCollidedToPlayer = false;
        _isColliderToDanger = false;
    }

    void Update()
    {
        _sync = GameObject.FindGameObjectWithTag("sync");
        if (Manager._isLose == false && Manager._isPause == false && Manager._isPlaying)
        {
            _character = GameObject.FindGameObjectWithTag("Player");

            // Within 4.8 units of the camera the block loses all constraints, so physics can move
            // and rotate it.
            if (Vector2.Distance(transform.position, _camera.transform.position) <= 4.8f)
            {
                _rg.constraints = RigidbodyConstraints2D.None;
            }

            // _isCollidedToPlayer is set only by a trigger tagged MainCamera, so a block that has
            // reached the camera trigger is removed once it is 6 units away.
            if (Vector2.Distance(transform.position, _camera.transform.position) >= 6 && _isCollidedToPlayer)
            {
                Destroy(gameObject);
            }

            // At 40 units or more the block is removed, whatever its flags.
            if (Vector2.Distance(transform.position, _camera.transform.position) >= 40)
            {
                Destroy(gameObject);
                return;
            }
        }

        else if (Manager._isLose)
        {
            Destroy(gameObject);
        }
    }

    private void OnMouseDown()
    {
        _getTouch();
    }

    public void _getTouch()
    {
        // Saves a new best score and the coin count on every tap, even when the tap is then
        // ignored.
        if (Manager._beforeScore > Manager._maxScore)
        {
            PlayerPrefs.SetInt("MaxScore", Manager._beforeScore);
            PlayerPrefs.SetInt("Coin", Manager._coin);
            PlayerPrefs.Save();
        }

        if (Manager._isGameRunning && !Manager._isPause && Manager._isPlaying &&
            GetComponent<SpriteRenderer>().sprite.name != "danger")
        {
            if (!Manager._isMute)
            {
                _manager.SendMessage("_playBubbleRandom");
            }

            // Stores the tap's world position on Manager before the score and particle messages
            // are sent.
            Manager._mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            _manager.SendMessage("_setScore");

            // A block named 01_diamond gets the diamond effect at its own position instead of the
            // colored burst.
            if (gameObject.name != "01_diamond")
            {
                _manager.SendMessage("_getPS_Color", _tempSelfColor);
                _manager.SendMessage("_psCreator", _ParticleSize.ToString());
            }

            else
            {
                _manager.SendMessage("_createDiamondParticle", transform.position);
            }

            Destroy(gameObject);
        }

        if (Manager._isGameRunning && !Manager._isPause && Manager._isPlaying &&
            GetComponent<SpriteRenderer>().sprite.name == "danger")
        {
            _manager.SendMessage("_x2Start");
            _isColliderToDanger = true;
            _manager.SendMessage("_createExplosionParticle", transform.position);
            Handheld.Vibrate();
            // The short delay keeps the block alive with _isColliderToDanger set, so its stay
            // callbacks can destroy overlapping shape-tagged objects first.
            Destroy(gameObject, 0.02f);
        }

        // Any tap clears the Manager's pending danger flag, even one the checks above ignored.
        if (Manager._dangerCreated)
        {
            _manager.SendMessage("_setCreateX2Off");
        }

        // A diamond with at least one child awards one coin and saves it, also without the running
        // and pause checks.
        if (gameObject.name == "01_diamond" && transform.childCount > 0)
        {
            _manager.SendMessage("_audDiamondPlay");
            Manager._coin++;
            PlayerPrefs.SetInt("Coin", Manager._coin);
            PlayerPrefs.Save();
        }

        if (Manager._coinDiamondCreated)
        {
            _manager.SendMessage("_setCreateDiamondOff");
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Touching the player lowers this block's mass to 0.5 after a 0.03-second wait.
        if (other.tag == "Player")
        {
            StartCoroutine(_IE_SetLow());
        }

        if (other.tag == "MainCamera")
        {
            _isCollidedToPlayer = true;
        }

        if (other.tag == "CamEnterColl")
        {
            _isEnterToCamera = true;
        }
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        if (_isColliderToDanger && other.gameObject.tag == "shape")
        {
            Destroy(other.gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (_isColliderToDanger && other.gameObject.tag == "shape")
        {
            Destroy(other.gameObject);
        }
    }

    IEnumerator _IE_SetLow()
    {
        yield return new WaitForSeconds(0.03f);
        gameObject.GetComponent<Rigidbody2D>().mass = 0.5f;
    }
}
