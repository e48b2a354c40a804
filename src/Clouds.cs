using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Clouds : MonoBehaviour
{
	public enum _dir
	{
		_toLeft,
		_toRight
	};

	[SerializeField] private _dir _direction;
	[SerializeField] private float _moveSpeed;
	private Vector2 _spanPos;

	private void Start()
	{
	}

	void Update()
	{
		// Past x = ±6 the cloud is sent back to an edge with a new random direction.
		if (transform.position.x < -6f || transform.position.x > 6f)
		{
			_randomDir();
			_getPos();
			_goToPosition();
		}

		transform.Translate(_moveSpeed * Time.deltaTime, 0, 0);
	}

	public void _randomDir()
	{
		// The speed's sign follows the direction, so the cloud comes in from the edge it is sent
		// to: rightwards from the left edge, leftwards from the right one.
		if (Random.Range(0, 2) == 0)
		{
			_direction = _dir._toLeft;
			_moveSpeed = Mathf.Abs(_moveSpeed);
		}
		else
		{
			_direction = _dir._toRight;
			_moveSpeed = -Mathf.Abs(_moveSpeed);
		}
	}

	private void _getPos()
	{
		if (_direction == _dir._toLeft)
		{
			_spanPos = new Vector2(-6f, transform.position.y);
		}
		else if (_direction == _dir._toRight)
		{
			_spanPos = new Vector2(6f, transform.position.y);
		}
	}

	private void _goToPosition()
	{
		transform.position = _spanPos;
	}

	private IEnumerator _waitForStart()
	{
		float _time = Random.Range(0.05f, 4f);
		yield return new WaitForSeconds(_time);
		Debug.Log(_time);
		_randomDir();
		_getPos();
		_goToPosition();
	}
}
