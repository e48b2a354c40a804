/*
 * Untags and destroys this group object once no Blocks component remains beneath it.
 */
using UnityEngine;

public class Group : MonoBehaviour
{
    private void Update()
    {
        if (GetComponentsInChildren<Blocks>().Length == 0)
        {
            gameObject.tag = "Untagged";
            Destroy(gameObject);
        }
    }
}
