/*
 * Spins this object every frame around the one local axis chosen by _Direction, at _speed degrees
 * per second, because the amount is scaled by Time.deltaTime.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    [SerializeField]
    _dir _Direction;
    [SerializeField]
    float _speed;
     void Update()
    {
        switch (_Direction)
        {
            case  _dir.X:_x(); break;
            case  _dir.Y:_y(); break;
            case  _dir.Z:_z(); break; }
    }
    void _x() {
        transform.Rotate( _speed *Time.deltaTime , 0 , 0); }
    void _y()
    {
        transform.Rotate( 0 ,  _speed * Time.deltaTime, 0); }
    void _z()
    {
        transform.Rotate(0 , 0, _speed * Time.deltaTime); }

    public enum _dir { 
        X, 
        Y, 
        Z, }
}
