/*
 * When a collider tagged "check_spawn" enters this trigger, the component asks the manager object
 * to run _createBlock and deactivates the marker so it cannot fire again while inactive.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
    [SerializeField]
    GameObject _manager;
    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "check_spawn")
        {
            _manager.SendMessage("_createBlock");
            _other.gameObject.SetActive(false);
        }
    }
    
}
