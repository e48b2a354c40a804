/*
 * Moves a spawned diamond sprite toward the object named img_Coin while fading it out, and
 * destroys it half a second after it comes within 0.5 units.
 */
using System.Collections;
using UnityEngine;


public class DiamondToUp : MonoBehaviour
{
	private GameObject _imgCoin;
	private SpriteRenderer _spr;
	
	private Color _tmpColor;

	private void Awake()
	{
		_imgCoin = GameObject.Find("img_Coin");
		_spr = GetComponent<SpriteRenderer>();
		_tmpColor = _spr.color;
		StartCoroutine(_IE_Transparent());
	}

	private void Update()
	{
		transform.position = Vector2.Lerp(transform.position, _imgCoin.transform.position, 5 * Time.deltaTime);
		if (Vector2.Distance(transform.position, _imgCoin.transform.position) < 0.5f)
		{
			Destroy(gameObject, 0.5f);
		}
		_spr.color = _tmpColor;
	}

	private IEnumerator _IE_Transparent()
	{
		yield return new WaitForSeconds(0.2f);
		// After 0.2 s, alpha drops by 0.1 every 0.02 s, roughly ten steps from full. Update copies
		// _tmpColor to the sprite each frame, which is how this loop sees the alpha fall.
		while (_spr.color.a > 0)
		{
			yield return new WaitForSeconds(0.02f);
			_tmpColor = new Color(_tmpColor.r, _tmpColor.g, _tmpColor.b, _tmpColor.a - 0.1f);
		}
		Debug.Log("enddddd");
	}
}
