/*
 * Measures the distance from the main camera while ignoring z; at 10 units it asks the
 * Manager-tagged object once to change the background, and at 25 units it destroys itself.
 */
using UnityEngine;

public class BackGroundChanger : MonoBehaviour
{
    private GameObject _camera;
    private bool _created;

    void Awake()
    {
        _camera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void Update()
    {
        if (Vector2.Distance(transform.position, _camera.transform.position) >= 10 && !_created)
        {
            GameObject.FindGameObjectWithTag("Manager").SendMessage("_backgroundChange");
            _created = true;
        }

        if (Vector2.Distance(transform.position, _camera.transform.position) >= 25)
        {
            Destroy(gameObject);
        }
    }
}
