/*
 * Restores a saved stack of building groups at scene start and writes it back on demand. Awake
 * checks for saved groups. If it finds them, it removes the scene's own group_1 object and loads
 * up to three saved lists through ES3. It then retags each restored group and rebuilds its blocks
 * with components, template physics settings and sprites chosen by child name, and restores score
 * and character position from PlayerPrefs. _SaveGame runs on Space and on quit, pause and focus
 * changes, and stores groups, score and position only when the character is near the camera with
 * enough shapes placed. Manager and Character statics carry score, loss and color state between
 * this class and others.
 */
using System.Collections.Generic;
using UnityEngine;

public class Load : MonoBehaviour
{
    [SerializeField] private Material _materialSpriteShape;
    /// <summary>
    /// Indexed by shape child name: a child named "01" gets element 0 and "13" gets element 12, so
    /// the array needs at least 13 sprites.
    /// </summary>
    [SerializeField] private Sprite[] _sprShapes;
    [SerializeField] private GameObject _sameShapeObjectToApply;
    [SerializeField] private GameObject _character;
    [SerializeField] private GameObject _manager;
    [SerializeField] private GameObject _diamondPrefab;
    /// <summary>
    /// Template whose Rigidbody2D mass, drag, angular drag and gravity scale are copied onto each
    /// restored shape.
    /// </summary>
    [SerializeField] private GameObject _rigidbodyInstance;
    [SerializeField] private Sprite _sprDanger;
    private Rigidbody2D _tmpRigidbodyShape;
    [SerializeField] private Animator _animSprDiamond;
    [SerializeField] private Animator _animSprDiamondFrontLight;
    
	void Awake()
    {
        // The first saved list decides whether this is a resumed game; without it the else branch
        // starts from a zero score.
        if(ES3.KeyExists("buildingsList_1"))
        {
            _tmpRigidbodyShape = _rigidbodyInstance.GetComponent<Rigidbody2D>();
            GameObject _tmpDestroy;
            _tmpDestroy = GameObject.FindGameObjectWithTag("group_1");
            // Deactivating first matters because Destroy only takes effect at the end of the
            // frame, while FindGameObjectWithTag returns only active objects, so the loop below no
            // longer finds this group under group_1.
            _tmpDestroy.SetActive(false);
            Destroy(_tmpDestroy);
            Debug.Log(string.Format("before : {0} - Score : {1}", Manager._beforeScore, Manager._score));
            // Counts saved lists from the first: with buildingsList_2 and buildingsList_3 both
            // present the loop runs three times.
            byte _getLength = 1;
            if(ES3.KeyExists("buildingsList_2"))
            {
                _getLength++;
            }
            if(ES3.KeyExists("buildingsList_3"))
            {
                _getLength++;
            }
            for(int i2 = 0; i2 < _getLength; i2++)
            {
                List<GameObject> _buildingList = ES3.Load<List<GameObject>>("buildingsList_" + (i2 + 1));
                
                // Each load is expected to leave a group tagged group_1 in the scene. Renaming it
                // at once keeps the next iteration's search from returning the same object. The
                // first restored group becomes group_3, the second group_2, and a third keeps
                // group_1. _SaveGame turns all of them back into group_1 before saving.
                var _tmpG1 = GameObject.FindGameObjectWithTag("group_1");
                if(i2 + 1 == 1) _tmpG1.tag = "group_3";
                if(i2 + 1 == 2) _tmpG1.tag = "group_2";

                // Restored groups get their behaviour components again here; the child search
                // below also covers nested children.
                _tmpG1.AddComponent<Group>();
                var _getImageChild = _tmpG1.GetComponentsInChildren<SpriteRenderer>();
                var _getPatternFind = GameObject.FindGameObjectsWithTag("ptt");
                // Any pattern object without a Patterns component gets one, whichever group it
                // belongs to.
                for(int i = 0; i < _getPatternFind.Length; i++)
                {
                    if(_getPatternFind[i].GetComponent<Patterns>() == null)
                    {
                        _getPatternFind[i].AddComponent<Patterns>();
                        Debug.Log("Not Patterns!");
                    }
                }
                Rigidbody2D _tmpRigidbodyfromSameShape = _sameShapeObjectToApply.GetComponent<Rigidbody2D>();
                for(int i = 0; i < _getImageChild.Length; i++)
                {
                    // Only children tagged shape become physical blocks; FreezeAll keeps them
                    // fixed in place after loading.
                    if(_getImageChild[i].gameObject.tag == "shape")
                    {
                        _getImageChild[i].GetComponent<SpriteRenderer>().material = _materialSpriteShape;
                        _getImageChild[i].gameObject.AddComponent<Blocks>();
                        _getImageChild[i].gameObject.AddComponent<Shape_01>();
                        _getImageChild[i].gameObject.AddComponent<Rigidbody2D>();
                        _getImageChild[i].gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                        _getImageChild[i].gameObject.GetComponent<Rigidbody2D>().mass = _tmpRigidbodyShape.mass;
                        _getImageChild[i].gameObject.GetComponent<Rigidbody2D>().drag = _tmpRigidbodyShape.drag;
                        _getImageChild[i].gameObject.GetComponent<Rigidbody2D>().angularDrag = _tmpRigidbodyShape.angularDrag;
                        _getImageChild[i].gameObject.GetComponent<Rigidbody2D>().gravityScale = _tmpRigidbodyShape.gravityScale;
                    }
                    // Sprites are chosen by object name, independent of the tag check above, so
                    // any child with a matching name is reskinned.
                    switch(_getImageChild[i].gameObject.name)
                    {
                        case "01":
                            _getImageChild[i].sprite = _sprShapes[0];
                            break;
                        case "02":
                            _getImageChild[i].sprite = _sprShapes[1];
                            break;
                        case "03":
                            _getImageChild[i].sprite = _sprShapes[2];
                            break;
                        case "04":
                            _getImageChild[i].sprite = _sprShapes[3];
                            break;
                        case "05":
                            _getImageChild[i].sprite = _sprShapes[4];
                            break;
                        case "06":
                            _getImageChild[i].sprite = _sprShapes[5];
                            break;
                        case "07":
                            _getImageChild[i].sprite = _sprShapes[6];
                            break;
                        case "08":
                            _getImageChild[i].sprite = _sprShapes[7];
                            break;
                        case "09":
                            _getImageChild[i].sprite = _sprShapes[8];
                            break;
                        case "10":
                            _getImageChild[i].sprite = _sprShapes[9];
                            break;
                        case "11":
                            _getImageChild[i].sprite = _sprShapes[10];
                            break;
                        case "12":
                            _getImageChild[i].sprite = _sprShapes[11];
                            break;
                        case "13":
                            _getImageChild[i].sprite = _sprShapes[12];
                            break;
                        // Danger blocks get a trigger circle collider, so they detect overlaps
                        // without pushing other bodies.
                        case "01_danger":
                            _getImageChild[i].sprite = _sprDanger;
                            _getImageChild[i].color = Color.white;
                            _getImageChild[i].gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
                            break;
                        case "01_diamond":
                            Debug.Log("Dimanod Found!");
                            _getImageChild[i].sprite = _sprShapes[0];
                            // The diamond prefab is created, parented to the block and moved onto
                            // it with unit local scale. The lookups below search the block and its
                            // descendants, so they rely on the prefab carrying a CapsuleCollider
                            // and a SphereCollider. Those objects then get Animators using the
                            // controllers of the two template animators.
                            var _instanceObj = Instantiate(_diamondPrefab, Vector2.zero, Quaternion.identity);
                            _instanceObj.transform.SetParent(_getImageChild[i].transform);
                            _instanceObj.transform.position = _getImageChild[i].transform.position;
                            _instanceObj.transform.localScale = new Vector3(1,1,1);
                            _getImageChild[i].name = "01_diamond";
                            _getImageChild[i].GetComponentInChildren<CapsuleCollider>().gameObject.AddComponent<Animator>();
                            _getImageChild[i].GetComponentInChildren<CapsuleCollider>().gameObject.GetComponent<Animator>().runtimeAnimatorController = _animSprDiamond.runtimeAnimatorController;
                            _getImageChild[i].GetComponentInChildren<SphereCollider>().gameObject.AddComponent<Animator>();
                            _getImageChild[i].GetComponentInChildren<SphereCollider>().gameObject.GetComponent<Animator>().runtimeAnimatorController = _animSprDiamondFrontLight.runtimeAnimatorController;
                            break;
                        default:
                            break;
                    }
                }
            }
            // Both score values start from the saved tempScore, which _SaveGame wrote from
            // Manager._beforeScore.
            Manager._loadedFromSaveScore = true;
            Manager._beforeScore = PlayerPrefs.GetInt("tempScore");
            Manager._score = PlayerPrefs.GetInt("tempScore");
            // Position written by the last successful _SaveGame; Start sets it again after looking
            // up the Player-tagged object.
            var _cpPosition = new Vector2(PlayerPrefs.GetFloat("CP_X"), PlayerPrefs.GetFloat("CP_Y"));
            _character.transform.position = _cpPosition;
        }
        else
        {
            Debug.Log("There aren't any buildings yet!");
            // No saved groups means a fresh run: both scores reset and the stored diamond rate is
            // dropped.
            Manager._beforeScore = 0;
            Manager._score = 0;
            PlayerPrefs.DeleteKey("DiamondRate");
        }
    }

    void Start()
    {
        if(ES3.KeyExists("buildingsList_1"))
        {
            // Replaces the serialized reference with the Player-tagged object, which _SaveGame
            // later reads.
            _character = GameObject.FindGameObjectWithTag("Player");
            var _cpPosition = new Vector2(PlayerPrefs.GetFloat("CP_X"), PlayerPrefs.GetFloat("CP_Y"));
            _character.transform.position = _cpPosition;
        }
        else
        {
            // Picks a color pack index from 0 up to one less than the number of packs, since the
            // int overload of Random.Range excludes its upper bound.
            Manager._colorSwitch = Random.Range(0, Manager._colorPacks.Length);
        }
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            // Manual save trigger from the keyboard; it goes through the same conditions as the
            // automatic saves.
            _SaveGame();
            Debug.Log("saved");
        }
    }
    void _SaveGame()
    {
            Debug.Log("Saved Done!");

        var _getSpawnChecker = GameObject.FindGameObjectWithTag("spawn_cheker");
        var _getcheckSpawnPos = GameObject.FindGameObjectWithTag("check_spawn");
        var _getCamPos = GameObject.FindGameObjectWithTag("MainCamera");

        // The diamond rate is stored on every call, before any of the conditions below are
        // checked.
        PlayerPrefs.SetInt("DiamondRate", Manager._tmpDefaultDiamondRate);
        PlayerPrefs.Save();
        bool _yPosChar = false;
        var _findShapes = GameObject.FindGameObjectsWithTag("shape");
        #region Tag Changer
        // Groups renamed during loading are turned back into group_1 so that one tag search below
        // finds every group.
        if(GameObject.FindGameObjectWithTag("group_3") != null)
        {
            GameObject.FindGameObjectWithTag("group_3").tag = "group_1";
        }
        if(GameObject.FindGameObjectWithTag("group_2") != null)
        {
            GameObject.FindGameObjectWithTag("group_2").tag = "group_1";
        }
        #endregion
        var _findGroup = GameObject.FindGameObjectsWithTag("group_1");
        // Asks the manager object to create a block when the two spawn markers are within 0.6
        // units; SendMessage needs a receiver named _createBlock on that object.
        if(Vector2.Distance(_getSpawnChecker.transform.position, _getcheckSpawnPos.transform.position) <= 0.6f)
        {
            _manager.SendMessage("_createBlock");
        }
        else
        {
            Debug.Log(Vector2.Distance(_getSpawnChecker.transform.position, _getcheckSpawnPos.transform.position));
        }
        #region Char Positions
        // Sets _yPosChar only when x lies between -1.7 and 1.7 and the character is closer than
        // 2.7 units to the camera.
        if(_character.transform.position.x <= 1.7f && _character.transform.position.x >= -1.7f)
        {
            if(Vector2.Distance(_character.transform.position, _getCamPos.transform.position) < 2.7f)
            {
                _yPosChar = true;
            }
        }
        #endregion
        // Nothing is written unless the player is not losing, stands within x = ±1.7 and 2.7 units
        // of the camera, and at least 10 shapes exist.
        // Otherwise the previous save stays as it is.
        if(Character._isLosing == false && _yPosChar == true && _findShapes.Length >= 10)
        {
            PlayerPrefs.SetFloat("CP_X", _character.transform.position.x);
            PlayerPrefs.SetFloat("CP_Y", _character.transform.position.y);
            // The stored score is _beforeScore, which Awake restores into both score fields.
            PlayerPrefs.SetInt("tempScore", Manager._beforeScore);
            PlayerPrefs.Save();

            // Each group is stored under its own numbered key, together with all objects under it,
            // in the order the tag search returned them.
            for(int i = 0; i < _findGroup.Length; i++)
            {
                List<GameObject> _buildingList = new List<GameObject>();
                _buildingList.Add(_findGroup[i]);
                var _findChild = _findGroup[i].GetComponentsInChildren<Transform>();
                for(int i2 = 0; i2 < _findChild.Length; i2++)
                {
                    _buildingList.Add(_findChild[i2].gameObject);
                }
                ES3.Save<List<GameObject>>("buildingsList_" + (i + 1), _buildingList);
                Debug.Log(i);
            }
            // Clears keys left over from an earlier save with more groups: with two groups,
            // buildingsList_3 is deleted so that Awake no longer counts it.
            for(int i = _findGroup.Length; i < 3; i++)
            {
                ES3.DeleteKey("buildingsList_" + (i + 1));
            }
        }
        else
        {
            Debug.Log(string.Format("CharLosing:{0} - NotLosing:{1} - Shapes:{2}", Character._isLosing, _yPosChar, _findShapes.Length));
        }
    }
    /// <summary>
    /// After a loss nothing is written, so the stored save keeps whatever the last successful
    /// _SaveGame wrote.
    /// </summary>
    private void OnApplicationQuit() {
        if(Manager._isLose == false)
        {
            Debug.Log("Saved!");
            _SaveGame();
        }
    }
    /// <summary>
    /// This runs on both pause and resume; after a loss the save is skipped, as on quit.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(Manager._isLose == false)
        {
            _SaveGame();
        }
    }
    /// <summary>
    /// This runs on both focus gain and focus loss; after a loss the save is skipped, as on quit.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if(Manager._isLose == false)
        {
            _SaveGame();
        }
    }
}
