/*
 * While the left mouse button is held, fires a pair of lasers from the forward cannon at most once
 * every 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames{
	public class RGProjectileSpawner : MonoBehaviour
	{
		public GameObject forwardCannon;
		public GameObject laser;

		float lastLaserFiredTime;
		float timeBetweenLasers = 0.2f;

		// Start is called before the first frame update
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			if (Input.GetKey(KeyCode.Mouse0))
				if (Time.time - lastLaserFiredTime > timeBetweenLasers){
					FireForwardLaser();
					lastLaserFiredTime = Time.time;
				}
		}

		void FireForwardLaser()
		{
			// The two shots sit 13 units above and below the cannon.
			Instantiate(laser, new Vector2(forwardCannon.transform.position.x, forwardCannon.transform.position.y + 13), Quaternion.identity);
			Instantiate(laser, new Vector2(forwardCannon.transform.position.x, forwardCannon.transform.position.y - 13), Quaternion.identity);
		}
	}
}
