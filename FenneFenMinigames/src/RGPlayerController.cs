/*
 * Moves the player with WASD inside fixed position limits at 500 units per second, and drives the
 * animator's Up, Down and Idle triggers from vertical movement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames {
	public class RGPlayerController : MonoBehaviour
	{
		public Animator animator;

		// Start is called before the first frame update
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			GetMovementInput();
		}

		private void GetMovementInput()
		{
			if (Input.GetKey(KeyCode.A))
			{
				// Limits are checked before stepping, so the player can pass one by up to a
				// frame's step, about 8 units at 60 frames per second.
				if (leftBounds < transform.position.x)
				{
					transform.position -= new Vector3(speed * Time.deltaTime, 0, 0);
					Debug.Log("pressed A");
				}
			}
			if (Input.GetKey(KeyCode.D))
			{
				if (transform.position.x < rightBounds)
				{
					transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
					Debug.Log("pressed D");
				}
			}
			// S is checked first, so holding S and W together moves down.
			if (Input.GetKey(KeyCode.S) && bottomBounds < transform.position.y)
			{
				transform.position -= new Vector3(0, speed * Time.deltaTime, 0);
				Debug.Log("pressed S");
				animator.SetTrigger("Down");
				animator.ResetTrigger("Up");
				animator.ResetTrigger("Idle");
			}
			else if (Input.GetKey(KeyCode.W) && transform.position.y < topBounds)
			{
				transform.position += new Vector3(0, speed * Time.deltaTime, 0);
				Debug.Log("pressed W");
				animator.SetTrigger("Up");
				animator.ResetTrigger("Down");
				animator.ResetTrigger("Idle");
			}
			else
			{
				// With no vertical move, Idle is set and the other triggers cleared so only one
				// stays pending.
				animator.ResetTrigger("Up");
				animator.ResetTrigger("Down");
				animator.SetTrigger("Idle");
			}
		}

		int speed = 500;

		int leftBounds = 110;
		int rightBounds = 1810;
		int bottomBounds = 140;
		int topBounds = 1040;
	}
}
