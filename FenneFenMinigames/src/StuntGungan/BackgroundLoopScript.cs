using UnityEngine;

namespace FenneFen.Minigames.StuntGungan
{
    /// <summary>
    /// This script will instantiate the necessary number of children needed to keep the parent game object looping backgrounds.
    /// </summary>
    public class BackgroundLoopScript : MonoBehaviour
    {
        //This array holds the of parent objects of the looping backgrounds.
        public GameObject[] levels;

        //A local refrence to the Main Camera.
        Camera MainCamera;

        //Holds the World coordinates of the *camera* screen bounds.
        Vector2 ScreenBounds;

        //Used for checking the previous position of the *camera* in the current frame.
        Vector3 LastScreenPosition;

        //Sometimes there will be a gap between loops of textures, this value account for that.
        public float Choke;

        // Use this for initialization
        void Start()
        {
            MainCamera = gameObject.GetComponent<Camera>();
            // Taken once at start; the x value is treated as the half-width of the view in later
            // sums.
            ScreenBounds = MainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, MainCamera.transform.position.z));

            // Children must be built before LastScreenPosition is set so the first LateUpdate sees
            // zero movement.
            foreach (GameObject obj in levels)
            {
                LoadChildObjects(obj);
            }
            
            LastScreenPosition = transform.position;
        }


        /// <summary>
        /// Takes a background object, calculates the necessary number of children needed, instantiates them into the scene, positions them, then removes the background object's sprite renderer.
        /// </summary>
        /// <param name="obj">The parent background object to be chilcloned.</param>
        void LoadChildObjects(GameObject obj)
        {
            //Obtains the bounds of the background objects to find it's width...and adjusts if there is a choke.
            float objectWidth = obj.GetComponent<SpriteRenderer>().bounds.size.x - Choke;

            //Calculates the number of objects needed to fill the screen, with an extra copy on each side to compensate for any movement.
            int childrenNeeded = (int)Mathf.Ceil(ScreenBounds.x * 3 / objectWidth);

            //Holds the object to clone from.
            GameObject clone = Instantiate(obj);

            // Loop is inclusive, so childrenNeeded + 1 copies are made, placed from world x = 0
            // rightwards.
            for (int i = 0; i <= childrenNeeded; i++)
            {
                //Instantiates the copies.
                GameObject partObject = Instantiate(clone);

                //Makes them children of the original.
                partObject.transform.SetParent(obj.transform);

                //Repositions them next to each other without a y or z change.
                partObject.transform.position = new Vector3(objectWidth * i, obj.transform.position.y, obj.transform.position.z);

                //Renames them to a discernable format.
                partObject.name = obj.name + i;   
                
                //Resizes the scale because the image is huge on high-res monitors
                partObject.transform.localScale = Vector3.one;
            }

            //Destroys the clone
            Destroy(clone);

            //Removes the original's sprite renderer, as it is no longer necessary.
            Destroy(obj.GetComponent<SpriteRenderer>());
        }
        

        /// <summary>
        /// Checks and repositions child objects.
        /// </summary>
        /// <param name="obj">The parent background object to be chilcloned.</param>
        void RepositionChildObjects(GameObject obj)
        {
            //Holds the set of children belonging to the current background object.
            Transform[] children = obj.GetComponentsInChildren<Transform>();

            // Index 0 of GetComponentsInChildren is obj's own transform, so at least one real
            // child is needed.
            if (children.Length > 1)
            {
                //Objects to swap - first and last if going right, last and first if going left
                GameObject firstChild = children[1].gameObject;
                // Only valid while hierarchy order matches left-to-right order, which the sibling
                // moves below keep up.
                GameObject lastChild = children[children.Length - 1].gameObject;

                //Get the width of the object, which is needed to remove the choke.
                float objectWidth = lastChild.GetComponent<SpriteRenderer>().bounds.extents.x - Choke;

                //The Distance is used to determine when the player is close to the end of the level. In this case, I've chosen to use the right side, or the x + extents side.
                if (transform.position.x + ScreenBounds.x > lastChild.transform.position.x + objectWidth)
                {
                    //Set the new parent as the last sibling
                    firstChild.transform.SetAsLastSibling();
                    //Update location
                    firstChild.transform.position = new Vector3(lastChild.transform.position.x + (objectWidth * 2), lastChild.transform.position.y, lastChild.transform.position.z);
                }
                else if (transform.position.x - ScreenBounds.x < firstChild.transform.position.x - objectWidth)
                {
                    // Moving the rightmost tile to the left end keeps the first and last children
                    // in screen order.
                    lastChild.transform.SetAsFirstSibling();
                    //Update location
                    lastChild.transform.position = new Vector3(firstChild.transform.position.x - (objectWidth * 2), firstChild.transform.position.y, firstChild.transform.position.z);
                }
            }
        }

        // Update is called once per frame
        void LateUpdate()
        {
            foreach (GameObject obj in levels)
            {
                RepositionChildObjects(obj);

                //This creation of parallax is done by slightly changing the position of the background parent object. However, to make the background look even more real, we can do it on each individual background using a kind of "relative velocity" equation.
                float parallaxResult = 1 - Mathf.Clamp01(Mathf.Abs(transform.position.z / obj.transform.position.z));

                //Determines the difference of the current camera position and the last
                float differenceInStartPosition = transform.position.x - LastScreenPosition.x;

                //Alters the position of the object according to the parallax results and the difference in camer position.
                obj.transform.Translate(Vector3.right * differenceInStartPosition * parallaxResult);
            }

            // Stored after all layers so each uses the same frame delta.
            LastScreenPosition = transform.position;
        }
    }
}
