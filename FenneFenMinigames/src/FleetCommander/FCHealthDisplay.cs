/*
 * Shows a health count as seven child objects, Health1 to Health7, hiding the highest-numbered
 * visible one on each decreaseHealth and logging an error instead once health reaches zero.
 */
using UnityEngine;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCHealthDisplay : MonoBehaviour
    {
        public int health = 7;
        private GameObject[] healthObjs;

        private void Start()
        {
            // The array is sized from health but filled with exactly seven entries, so health must
            // be 7 when Start runs.
            healthObjs = new GameObject[health];
            healthObjs[0] = transform.Find("Health1").gameObject;
            healthObjs[1] = transform.Find("Health2").gameObject;
            healthObjs[2] = transform.Find("Health3").gameObject;
            healthObjs[3] = transform.Find("Health4").gameObject;
            healthObjs[4] = transform.Find("Health5").gameObject;
            healthObjs[5] = transform.Find("Health6").gameObject;
            healthObjs[6] = transform.Find("Health7").gameObject;
        }

        public void decreaseHealth()
        {
            if (health == 0)
            {
                Debug.LogError("Trying to decrease the health of an already dead health display!! Something is wrong!!");
                return;
            }

            health--;
            healthObjs[health].SetActive(false);
        }
    }
}
