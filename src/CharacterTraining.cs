/*
 * Tutorial version of the character: the camera follows it as in the main scene, and its triggers
 * move the Training manager forward by SendMessage. Leaving x ±2.3 sets Training._isLose, which
 * stops later step triggers from messaging, while a Lose trigger sends _IE_Lose in any case.
 * Clicking the character toggles its mouth between muted and talking once step 3 is checked.
 */
using UnityEngine;

public class CharacterTraining : MonoBehaviour
{
	[SerializeField] Transform _mainCamera;
	[SerializeField] float _moveSpeed;
	[SerializeField] GameObject _trainingManager;

	[SerializeField] private Sprite _sprMuteMouth, _sprUnMuteMouth;
	[SerializeField] private SpriteRenderer _sprMouth;
	[SerializeField] private Animator _mouthAnim;

	private Rigidbody2D _rgBody2dSelf;

	private void Awake()
	{
		_rgBody2dSelf = GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
		if (transform.position.x < 2.3f && transform.position.x > -2.3f)
		{
			_mainCamera.transform.position = Vector3.Lerp(_mainCamera.transform.position, new Vector3(0, transform.position.y - 1, -10), _moveSpeed * Time.deltaTime);
		}
		else
		{
			// Set every frame while outside the band and never cleared here.
			Training._isLose = true;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Lose")
		{
			_trainingManager.SendMessage("_IE_Lose");
		}

		// Each step trigger is deactivated after use so it fires only once; none fires after a
		// lose.
		switch (other.name)
		{
			case "Step2":
				if (!Training._isLose)
				{
					_trainingManager.SendMessage("_IE_Step2");
				}
				other.GetComponent<BoxCollider2D>().gameObject.SetActive(false);
				break;

			case "Step3":
				if (!Training._isLose)
				{
					_trainingManager.SendMessage("_IE_Step3");
				}
				other.GetComponent<BoxCollider2D>().gameObject.SetActive(false);
				break;

			case "Step4":
				if (!Training._isLose)
				{
					_trainingManager.SendMessage("_IE_Step4");
				}
				other.GetComponent<BoxCollider2D>().gameObject.SetActive(false);
				break;

			case "_voice_3":
				if (!Training._isLose)
				{
					_trainingManager.SendMessage("_playCharacter", (byte)3);
				}
				other.GetComponent<BoxCollider2D>().gameObject.SetActive(false);
				break;

			case "StepEnd":
				if (!Training._isLose)
				{
					_trainingManager.SendMessage("_endTraining", 3);
				}
				other.GetComponent<BoxCollider2D>().gameObject.SetActive(false);
				break;
		}
	}

	private void OnMouseDown()
	{
		// Muting the mouth is allowed only once tutorial step 3 has been checked.
		if (Training._isPlaying && _trainingManager.GetComponent<Training>()._stepChecked[2])
		{
			// Unmuting restores the talking sprite and re-enables the animator at speed 1. Muting
			// swaps the sprite, stops the animator and asks the manager to cut voices.
			if (Training._charMute)
			{
				_sprMouth.sprite = _sprUnMuteMouth;
				_mouthAnim.enabled = true;
				_mouthAnim.SetInteger("index", -1);
				Training._charMute = false;
				_mouthAnim.speed = 1;
			}
			else
			{
				_sprMouth.sprite = _sprMuteMouth;
				_mouthAnim.SetInteger("index", -1);
				_mouthAnim.enabled = false;
				_trainingManager.SendMessage("_cutVoices");
				Training._charMute = true;
				_mouthAnim.speed *= 50;
			}
		}
	}
}
