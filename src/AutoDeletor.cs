/*
 * Destroys its own game object after a serialized delay, in seconds.
 */
using UnityEngine;

public class AutoDeletor : MonoBehaviour
{
    [SerializeField] private float _timeToDelete;


    void Start()
    {
        Destroy(gameObject, _timeToDelete);
    }
}
