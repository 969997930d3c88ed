/*
 * Moves its object's local position in a straight line from where it was at Awake to FinalPos over
 * Duration seconds, then snaps there, calls OnComplete and removes itself.
 */
using System;
using UnityEngine;

namespace FenneFen.Minigames {
	public class STTweendTranslation : MonoBehaviour
	{
		public System.Action OnComplete {get; set;}
		public float Duration {get; set;}
		public Vector3 FinalPos {get; set;}
		private float elapsed;
		private Vector3 initialPos;

		void Awake () {
			initialPos = this.transform.localPosition;
		}

		// Update is called once per frame
		void Update () {
			elapsed += Time.deltaTime;
			if (elapsed > Duration)
			{
				transform.localPosition = FinalPos;
				OnComplete();
				Destroy(this);
				return;
			}
			transform.localPosition = Vector3.Lerp(initialPos, FinalPos, elapsed/Duration);
		}
	}
}
