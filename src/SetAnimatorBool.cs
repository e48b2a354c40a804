/*
 * Sets a named bool parameter on this object's Animator to true or false, fetching the Animator
 * again on every call.
 */
using UnityEngine;

public class SetAnimatorBool : MonoBehaviour
{
    public void _setAnimatorTrue(string parameter)
    {

        gameObject.GetComponent<Animator>().SetBool(parameter, true);
    }
    public void _setAnimatorFalse(string parameter)
    {

        gameObject.GetComponent<Animator>().SetBool(parameter, false);
    }
}
