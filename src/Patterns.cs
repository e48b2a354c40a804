/*
 * Manages a spawned pattern of blocks. Once it has spawned, it gives each child block a sprite and
 * a particle color from Manager's current color pack, then advances the shared pack index so the
 * next pattern uses the next pack. While the game is playing, it tracks how far away the player
 * is. It destroys itself once the player has entered its trigger and then moved more than 12.5
 * units away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Patterns : MonoBehaviour
{
    GameObject _Manager;
    GameObject _character;
    bool _isCollToCharacter;
    bool _isCollToCharacter2;
    BoxCollider2D _boxColl;
    SpriteRenderer[] _childs;
    ParticleSystem[] _particles;
    [SerializeField]
    bool _colorChanged;

    void Awake()
    {
        // Awake starts the coloring, but the coroutine yields before doing any work because that
        // work reads _Manager, which Start assigns.
        StartCoroutine(_IE_setBlocksColor());
    }
    void Start()
    {
        _Manager = GameObject.FindGameObjectWithTag("Manager");
        _character = GameObject.FindGameObjectWithTag("Player");
        _boxColl = GetComponent<BoxCollider2D>();
        _childs = GetComponentsInChildren<SpriteRenderer>();
        _particles = GetComponentsInChildren<ParticleSystem>();
        _isCollToCharacter = false;
        _isCollToCharacter2 = false;
        _colorChanged = false;
    }

    void Update()
    {
        if (Manager._isPlaying) {
            _character = GameObject.FindGameObjectWithTag("Player");
            // Once the player has touched this pattern, the near flag resets when the player is
            // more than 2.2 units away.
            if (Vector2.Distance(transform.position , _character.transform.position)> 2.2f  && _isCollToCharacter== true)
            {
                _isCollToCharacter = false;
            }
            if (Vector2.Distance(transform.position, _character.transform.position) > 12.5f && _isCollToCharacter2 == true)
            {
                Destroy(gameObject);
                _isCollToCharacter2 = false;
            }
            // Advances the pack index once per pattern, and only when an ES3 key named
            // "buildingsList_1" exists.
            if (!_colorChanged)
            {
                if (ES3.KeyExists("buildingsList_1") )
                {
                    // Wraps the index around: with four packs, 3 goes back to 0, and 0 to 2 each
                    // step up by one.
                    if (Manager._colorSwitch >= Manager._colorPacks.Length - 1)
                    {
                        Manager._colorSwitch = 0;
                    }
                    else
                    {
                        Manager._colorSwitch++;
                    }
                }
                _colorChanged = true;
            }
        }
        
    }



    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.gameObject.tag == "Player")
        {
            _isCollToCharacter = true;
            _isCollToCharacter2 = true;
            // Disabling the collider stops the trigger from firing again for this pattern.
            if (_boxColl)
                _boxColl.enabled = false;
        }
    }
    IEnumerator _IE_setBlocksColor() {
        yield return new WaitForSeconds(0);
        Blocks[] _childBlocks = GetComponentsInChildren<Blocks>();
        for (int i = 0; i < _childBlocks.Length; i++)
        {
            // Each block is compared against all 13 sprites of the pack, so every pack must hold
            // at least 13 sprites; the named danger and diamond blocks take the same branch on
            // every pass.
            for (int j = 0; j < 13 ; j++)
            {
                if (_childBlocks[i].gameObject.name == "01_danger") {
                    _childBlocks[i].gameObject.GetComponent<SpriteRenderer>().sprite = _Manager.GetComponent<Manager>()._sprDanger;
                    _childBlocks[i].gameObject.GetComponent<Blocks>()._tempSelfColor = _Manager.GetComponent<Manager>()._particleColorPack[Manager._colorSwitch];
                }
                else if (_childBlocks[i].gameObject.name == "01_diamond")
                {
                    _childBlocks[i].gameObject.GetComponent<SpriteRenderer>().sprite = Manager._colorPacks[Manager._colorSwitch][0];
                    _childBlocks[i].gameObject.GetComponent<Blocks>()._tempSelfColor = _Manager.GetComponent<Manager>()._particleColorPack[Manager._colorSwitch];
                }
                else if ((byte.Parse(_childBlocks[i].gameObject.name) == byte.Parse(Manager._colorPacks[Manager._colorSwitch][j].name)))
                {
                    _childBlocks[i].gameObject.GetComponent<SpriteRenderer>().sprite = Manager._colorPacks[Manager._colorSwitch][j];
                    _childBlocks[i].gameObject.GetComponent<Blocks>()._tempSelfColor = _Manager.GetComponent<Manager>()._particleColorPack[Manager._colorSwitch];
                }
            }
        }
        if (Manager._colorSwitch >= Manager._colorPacks.Length - 1)
        {
            Manager._colorSwitch = 0;
        }
        else
        {
            Manager._colorSwitch++;
        }
    }
}
