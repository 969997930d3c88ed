/*
 * Pressing P plays Clip1 from its start and shows "Invincible"; it cannot restart until
 * onAnimationComplete resets the flag and the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames {
	public class TriggerInvincible : MonoBehaviour
	{
		public Animator anim;
		public Text textObj;
		bool animRunning;
		private void Update()
		{
			if (!animRunning && Input.GetKey(KeyCode.P)){
				anim.Play("Clip1", -1, 0f);
				animRunning = true;
				textObj.text = "Invincible";
			}
		}
		public void onAnimationComplete() {
			animRunning = false;
			textObj.text = "Damageable";
		}
	}
}
