using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.BlasterTraining
{
    /// <summary>
    /// Spawns the bonus-round targets, keeps them until the next normal round clears them, and
    /// awards the fixed bonus score (the "+200" PrintBonusScore shows) for each hit on one.
    /// </summary>
    public class BTBonusManager : MonoBehaviour
    {
        public const int BONUS_SCORE = 200;

        public GameObject bonusTarget;
        public Transform spawnPoint;
        public GameObject bonusScoreText;
        public bool isBonusActive;

        BTStats stats;
        List<GameObject> bonusTargets = new List<GameObject>();

        public void SetStats(BTStats stats)
        {
            this.stats = stats;
        }

        /// <summary>
        /// Clones an inactive bonus target under spawnPoint at a random x within ±300; the caller
        /// activates and launches it with AddStartingForce.
        /// </summary>
        public GameObject GetInstantiatedBonusTarget()
        {
            System.Random rand = GetComponent<BTManager>().rand;
            GameObject target = Instantiate(bonusTarget, spawnPoint);
            target.SetActive(false);
            target.transform.localPosition += new Vector3(rand.Next(-300, 301), 0f, 0f);
            BTBonusTarget script = target.GetComponent<BTBonusTarget>();
            script.SetRandom(rand);
            script.SetStats(stats);
            stats.numOfBonusTargets++;
            bonusTargets.Add(target);
            return target;
        }

        public void AwardBonus(GameObject target)
        {
            stats.score += BONUS_SCORE;
            stats.roundScore += BONUS_SCORE;
            Instantiate(bonusScoreText, Vector3.zero, Quaternion.identity).GetComponent<BTText>().PrintBonusScore(target);
        }

        public void DestroyBonusTargets()
        {
            // Targets that already fell out are destroyed and compare equal to null.
            foreach (GameObject target in bonusTargets)
            {
                if (target != null)
                {
                    Destroy(target);
                }
            }
            bonusTargets.Clear();
            stats.numOfBonusTargets = 0;
        }
    }
}
