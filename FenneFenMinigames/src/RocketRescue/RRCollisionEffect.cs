using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames.RocketRescue
{
    public class RRCollisionEffect : MonoBehaviour
    {
        // Start is called before the first frame update
        IEnumerator Start()
        {
            yield return new WaitForSeconds(.3f);
            Destroy(gameObject);
        }
    }
}
