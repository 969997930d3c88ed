using UnityEngine;

namespace FenneFen.Minigames.HoloScramble
{
    public class RandomMatch : MonoBehaviour
    {


        public GameObject[] HSImages = new GameObject[12];




        // Start is called before the first frame update
        /// <summary>
        /// Applys a random position to each puzzle piece when the components are loaded by the game
        /// </summary>
        void Start()
        {
            // Twelve slots in two rows of six; the count must match HSImages, because the
            // assignment loop below indexes both arrays up to 12.
            Vector3[] pos =
            {
            new Vector3(-224.3f, 16.4f, 0),
            new Vector3(-124.7f, 16.4f, 0),
            new Vector3(-21.9f, 16.4f, 0),
            new Vector3(77.4f, 16.4f, 0),
            new Vector3(177.5f, 16.4f, 0),
            new Vector3(280.7f, 16.4f, 1),

            new Vector3(-224.3f, -85f, 0),
            new Vector3(-124.7f, -85, 0),
            new Vector3(-21.9f, -85,0 ),
            new Vector3(77.4f, -85, 0),
            new Vector3(177.5f, -85, 0),
            new Vector3(280.7f, -85, 1)
        };



            //shuffle the array
            for (int i = 0; i < pos.Length; i++)
            {
                //obtain a random index

                int randomIndex = UnityEngine.Random.Range(i, pos.Length);

                //switch the index's value

                Vector3 tmp = pos[i];
                // Fisher–Yates swap: each slot picks from itself and the slots after it, so every
                // order of the pieces is equally likely.
                pos[i] = pos[randomIndex];
                pos[randomIndex] = tmp;


            }


            //assign each piece's transform using the index of the piece and the number within the pos array
            for (int i = 0; i < 12; i++)
            {
                HSImages[i].transform.localPosition = pos[i];

            }

        }

        /// <summary>
        /// Update is called every frame if the MonoBehavior is enabled.
        /// </summary>
        void Update()
        {
        }

        void HSScore()
        {
        }




    }
}
