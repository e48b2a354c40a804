/*
 * Declares a component with an empty Start and an empty Update.
 */
using UnityEngine;

public class Shape_01 : MonoBehaviour
{
     void Start()
    {
        
    }

     void Update()
    {
        
    }
}
