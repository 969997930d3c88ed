/*
 * Gives each explosion a random rotation and starts its Explode animation as soon as it is
 * created.
 */
using UnityEngine;

namespace FenneFen.Minigames.StarTyper
{
    public class STExplosion2 : STOneShotAnimation
    {
        void Awake()
        {     
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
            GetComponent<Animator>().Play("Explode");
        }        
    }
}
