/*
 * One summary row that shows a label and a value as text and plays fade animations;
 * onAnimationComplte forwards to onFadeComplete, which is how the screen chains rows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames{
	public class EndStageScreenField : MonoBehaviour
	{
		public Text labelTF;
		public Text valueTF;
		public Animator anim;

		private RectTransform rTransform;
		public System.Action onFadeComplete;

		private void Awake()
		{
			rTransform = this.transform as RectTransform;
		}

		/// <summary>
		/// The height of this rect sets the row spacing in the screen.
		/// </summary>
		public Rect bounds() {
			return rTransform.rect;
		}

		public void fadeIn() {
			anim.Play("FadeIn");
		}

		public void fadeOut() {
			anim.Play("FadeOut");
		}

		public void setLabelAndValue(string label, object value) {
			labelTF.text = label;
			valueTF.text = value.ToString();
		}

		public void onAnimationComplte() {
			onFadeComplete?.Invoke();
		}
	}
}
