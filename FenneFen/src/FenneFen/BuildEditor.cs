/*
 * Lets the player pick up, move, raise, scale, rotate and remove furniture in the scene, and sends
 * each change to the server through DarkRift. An idle left click on a layer-11 collider tagged
 * BuildItem hides the furniture root three levels above it. It then spawns a copy in the root's
 * place and opens an edit menu whose buttons set a mode flag or run hold-to-rotate coroutines.
 * While a flag is set, FixedUpdate raycasts from the mouse and updatePreview moves the copy. The
 * next click outside the UI ends the mode and sends the final transform. Child, oldObject,
 * oldEditMenu and hit are shared across all these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DynamicShadowProjector.Sample;
using System;
using DarkRift;
using FenneFen.Shared;
using DarkRift.Client;
using FenneFen.Core;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace FenneFen
{
    public class BuildEditor : MonoBehaviour
    {
        /// <summary>
        /// Last mouse raycast result, written by Raycast and read by updatePreview and
        /// OnDrawGizmos.
        /// </summary>
        RaycastHit hit;

        [Header("Main")]
        public GameObject objectToSpawn;
        private GameObject player;
        /// <summary>
        /// Surface normal under the mouse, snapped to the grid; the isplacingnew preview aligns the
        /// copy's up axis to it.
        /// </summary>
        private Vector3 origin;
        /// <summary>
        /// Hit point under the mouse, snapped to gridSize; it sets the copy's spawn, the ismoving
        /// height and the isplacingnew position.
        /// </summary>
        private Vector3 spawnPoint;
        /// <summary>
        /// The editable copy made by SpawnOnClicked; every preview step, coroutine and network
        /// update acts on it.
        /// </summary>
        public GameObject Child;
        /// <summary>
        /// Degrees added by the scroll wheel; only the isplacingnew preview reads it, and
        /// SpawnOnClicked resets it to 0.
        /// </summary>
        public int CurrentRot = 0;

        /// <summary>
        /// Any of the four flags counts as an active edit; updatePreview checks them in the order
        /// placing, scaling, moving, placing-new.
        /// </summary>
        public bool isplacing;
        public bool isscaling;
        public bool ismoving;
        public bool isplacingnew;
        /// <summary>
        /// Furniture being edited: first the collider's parent found by RaycastChecktag, then its
        /// root; it stays hidden while the copy is edited and is destroyed when placement ends.
        /// </summary>
        private GameObject oldObject;

        [Header("UI")]
        public GameObject editBuildMenu;
        /// <summary>
        /// Live instance of editBuildMenu for the current copy; while it exists and no mode is set,
        /// Update stays in the menu-open branch.
        /// </summary>
        public GameObject oldEditMenu;

        [Header("Settings")]
        public LoadSceneData sceneData;
        public float mouseScale = 10f;
        public bool editenabled = true;
        /// <summary>
        /// Snap step for Raycast; OnEnable replaces the inspector value.
        /// </summary>
        public float gridSize = 0.25f;
        private UIManager uiManager;

        private DateTime lastUpdate;
        private bool drawGizmos;

        private void OnEnable()
        {
            lastUpdate = DateTime.Now;
            player = GameObject.FindGameObjectWithTag("Player");
            // The grid scales with the player's parent: a parent scale of 2 gives 0.05 * 2 = 0.1
            // units.
            gridSize = 0.05f * player.transform.parent.localScale.x;
            // Fills spawnPoint and origin before anything reads them.
            Raycast();
            uiManager = UIManager.Instance;
            uiManager.RequestFurnitureInventory(0);
        }

        private void OnDisable() {
            isplacing = false;
            isscaling = false;
            ismoving = false;
            isplacingnew = false;
            if(oldEditMenu != null) {
                Destroy(oldEditMenu);
            }
            // Destroys the hidden original left by an edit that was still open.
            Destroy(oldObject);
            // Puts the copy back on layer 11, so the pick-up raycast can hit it again.
            if (Child == null) return;
            SetLayerRecursively(Child, 11);
            // Undoes the convex setting that the isplacing preview turns on.
            Child.GetComponent<FurnitureManager>().collider[0].GetComponent<MeshCollider>().convex = false;
        }

        public void FixedUpdate()
        {
            if (Child != null) {
                if (isplacing || isscaling || ismoving || isplacingnew)
                {
                    Raycast();
                    updatePreview();
                    // Layer 9 is outside the 1 << 11 mask, so later rays pass through the copy and
                    // land on the surface beneath it.
                    SetLayerRecursively(Child, 9);
                }
            }
        }

        public void Update()
        {
            // Looked up by name whenever the reference is missing, including after its object has
            // been destroyed.
            if (sceneData == null)
            {
                sceneData = GameObject.Find("SceneData").GetComponent<LoadSceneData>();
            }
            // Runs every frame in every state: a scroll delta of 1.5 with mouseScale 10 adds
            // RoundToInt(15) = 15 degrees to CurrentRot.
            Rotate(Mathf.RoundToInt(Input.mouseScrollDelta.y * mouseScale));
            // Three states: an edit mode is active, the menu is open with no mode, or nothing is
            // being edited.
            if (isplacing || isscaling || ismoving || isplacingnew) {
                // IsPointerOverGameObject stops a click on the menu's own buttons from also
                // counting as a placement click.
                if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
                {
                    Debug.Log("placed");
                    isplacing = false;
                    isscaling = false;
                    ismoving = false;
                    isplacingnew = false;
                    // Shows again the first child of this object, which SpawnOnClicked hid.
                    transform.GetChild(0).gameObject.SetActive(true);
                    // Back on layer 11 so the copy can be picked up again, with its colliders
                    // enabled below.
                    SetLayerRecursively(Child, 11);
                    Child.GetComponent<FurnitureManager>().collider[0].GetComponent<MeshCollider>().convex = false;
                    foreach (Collider c in Child.GetComponent<FurnitureManager>().collider)
                    {
                        c.enabled = true;
                    }
                    if (oldEditMenu != null)
                    {
                        oldEditMenu.SetActive(true);
                        // Reopens the menu at the cursor so the next action can be chosen without
                        // picking the item up again.
                        oldEditMenu.transform.GetChild(0).GetComponent<RectTransform>().position = Input.mousePosition;
                    }
                    // The copy takes the original's place; SpawnOnClicked already registered it
                    // under the same instanceId.
                    Destroy(oldObject);
                    // Sends the final transform once the mode ends.
                    UpdateFurniture();
                }
            } else if(oldEditMenu != null) {
                if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
                {
                    Debug.Log("placed");
                    isplacing = false;
                    isscaling = false;
                    ismoving = false;
                    isplacingnew = false;
                    SetLayerRecursively(Child, 11);
                    Child.GetComponent<FurnitureManager>().collider[0].GetComponent<MeshCollider>().convex = false;
                    foreach (Collider c in Child.GetComponent<FurnitureManager>().collider)
                    {
                        c.enabled = true;
                    }
                    if (oldEditMenu != null)
                    {
                        Destroy(oldEditMenu);
                    }
                    Destroy(oldObject);
                    transform.GetChild(0).gameObject.SetActive(true);
                }
            } else {
                if (editenabled &&
                   !isplacing &&
                   !isscaling &&
                   !isplacingnew &&
                   !ismoving &&
                    Input.GetMouseButtonDown(0) &&
                    !EventSystem.current.IsPointerOverGameObject())
                {
                    // On success RaycastChecktag also sets oldObject to the hit collider's parent.
                    if (RaycastChecktag("BuildItem"))
                    {
                        Debug.Log("picked up");
                        // Climbs two more levels, so oldObject ends three levels above the
                        // collider that was hit.
                        oldObject = oldObject.transform.parent.parent.gameObject;
                        objectToSpawn = oldObject;
                        SpawnOnClicked();
                        // Hidden rather than destroyed until the edit ends, since objectToSpawn
                        // still points at it.
                        oldObject.SetActive(false);
                    }
                }
            }
        }
        

        /// <summary>
        /// Starts editing objectToSpawn: hides this object's first child, creates the edit menu,
        /// spawns a copy with the source's rotation, position and scale, and maps its instanceId in
        /// furnitureList to the copy. The menu's first child is a panel placed at the cursor. Its
        /// children 1 to 3 set the move, scale and vertical flags, 4 to 9 turn by ±5 degrees about
        /// Y, X and Z while held, and 10 removes the item.
        /// </summary>
        public void SpawnOnClicked()
        {
            transform.GetChild(0).gameObject.SetActive(false);
            oldEditMenu = Instantiate(editBuildMenu, Vector3.zero, Quaternion.identity);
            Raycast();
            Child = Instantiate(objectToSpawn, spawnPoint, Quaternion.identity);
            // These overwrite the spawn pose so the copy starts exactly over the original.
            Child.transform.rotation = objectToSpawn.transform.rotation;
            Child.transform.position = objectToSpawn.transform.position;
            Child.transform.localScale = objectToSpawn.transform.localScale;
            sceneData.furnitureList[Child.GetComponent<FurnitureManager>().instanceId] = Child;
            oldEditMenu.transform.GetChild(0).GetComponent<RectTransform>().position = Input.mousePosition;
            oldEditMenu.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { MoveObject(); });
            oldEditMenu.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { ScaleObject(); });
            oldEditMenu.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(delegate { MoveObjectVertically(); });
            // Each call builds one iterator here; pressing the button starts it and releasing
            // stops that same iterator.
            SetButtonEvent(EventTriggerType.PointerDown, EventTriggerType.PointerUp, oldEditMenu.transform.GetChild(0).GetChild(4).gameObject, RotateObject(5));
            SetButtonEvent(EventTriggerType.PointerDown, EventTriggerType.PointerUp, oldEditMenu.transform.GetChild(0).GetChild(5).gameObject, RotateObject(-5));
            SetButtonEvent(EventTriggerType.PointerDown, EventTriggerType.PointerUp, oldEditMenu.transform.GetChild(0).GetChild(6).gameObject, RollObject(5f));
            SetButtonEvent(EventTriggerType.PointerDown, EventTriggerType.PointerUp, oldEditMenu.transform.GetChild(0).GetChild(7).gameObject, RollObject(-5f));
            SetButtonEvent(EventTriggerType.PointerDown, EventTriggerType.PointerUp, oldEditMenu.transform.GetChild(0).GetChild(8).gameObject, TiltObject(5));
            SetButtonEvent(EventTriggerType.PointerDown, EventTriggerType.PointerUp, oldEditMenu.transform.GetChild(0).GetChild(9).gameObject, TiltObject(-5));
            oldEditMenu.transform.GetChild(0).GetChild(10).GetComponent<Button>().onClick.AddListener(delegate { PickupObject(); });
            CurrentRot = 0;
        }

        /// <summary>
        /// Casts up to 100 units against layer 11 only; on a miss spawnPoint and origin keep their
        /// last values.
        /// </summary>
        private void Raycast()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            int layerMask = 1 << 11;

            if (Physics.Raycast(ray, out hit, 100, layerMask))
            {
                // With gridSize 0.05, x = 1.234 gives 1.234 / 0.05 = 24.68, which rounds to 25, so
                // the snapped x is 1.25.
                spawnPoint = RoundVec3(hit.point, gridSize);
                origin = RoundVec3(hit.normal, gridSize);
            }
        }

        /// <summary>
        /// True only when the first layer-11 collider within 100 units under the mouse carries the
        /// given tag.
        /// </summary>
        private bool RaycastChecktag(string tag)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit tagHit;

            int layerMask = 1 << 11;

            if (Physics.Raycast(ray, out tagHit, 100, layerMask))
            {
                if(tagHit.transform.tag == tag)
                {
                    oldObject = tagHit.transform.parent.gameObject;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The chosen mode lasts until the next click outside the UI is handled in Update.
        /// </summary>
        public void MoveObject()
        {
            isplacing = true;
            oldEditMenu.SetActive(false);
        }

        public void ScaleObject()
        {
            isscaling = true;
            oldEditMenu.SetActive(false);
        }

        /// <summary>
        /// Never ends by itself: every 0.1 s it turns the copy by amt degrees about its local X
        /// axis and sends the new state, so with amt 5 a one-second hold gives about 10 steps, 50
        /// degrees, until PointerUp stops it.
        /// </summary>
        IEnumerator RollObject(float amt)
        {
            while (true) {
                yield return new WaitForSeconds(0.1f);
                Child.transform.Rotate(amt, 0, 0);
                UpdateFurniture();
            }
        } 

        /// <summary>
        /// Same loop as RollObject, about the local Z axis.
        /// </summary>
        IEnumerator TiltObject(int amt)
        {
            while (true) {
                yield return new WaitForSeconds(0.1f);
                Child.transform.Rotate(0, 0, amt);
                UpdateFurniture();
            }
        }

        /// <summary>
        /// Same loop as RollObject, about the local Y axis.
        /// </summary>
        IEnumerator RotateObject(int amt)
        {
            while (true) {
                yield return new WaitForSeconds(0.1f);
                Child.transform.Rotate(0, amt, 0);
                UpdateFurniture();
            }
        }

        private void Rotate(int degrees)
        {
            CurrentRot += degrees;
        }

        public void MoveObjectVertically()
        {
            ismoving = true;
            oldEditMenu.SetActive(false);
        }

        /// <summary>
        /// Sends RemoveFurniture with the scene instance and the copy's instanceId, drops the entry
        /// from furnitureList, destroys the copy, the original and the menu, clears every mode and
        /// asks UIManager for the furniture inventory again.
        /// </summary>
        public void PickupObject()
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(sceneData.instance);
                writer.Write(Child.GetComponent<FurnitureManager>().instanceId);

                using (Message message = Message.Create(Tags.RemoveFurniture, writer))
                {
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                }
            }
            sceneData.furnitureList.Remove(Child.GetComponent<FurnitureManager>().instanceId);
            Destroy(Child);
            // After a pick-up in Update, objectToSpawn and oldObject are the same hidden original.
            Destroy(objectToSpawn);
            Destroy(oldObject);
            Destroy(oldEditMenu);
            isplacing = false;
            isscaling = false;
            ismoving = false;
            isplacingnew = false;
            uiManager.RequestFurnitureInventory(30);
            transform.GetChild(0).gameObject.SetActive(true);

        }

        /// <summary>
        /// Editor gizmos for the isplacing preview math: red at the hit, cyan at the nearest bounds
        /// point behind the surface, green at the hit mirrored away from that point.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (isplacing && drawGizmos) {
                // One thirty-second of the scene's X scale.
                float radius = sceneData.transform.localScale.x * 0.03125f;

                Gizmos.color = Color.red;
                Gizmos.DrawSphere(hit.point, radius);
                Gizmos.DrawLine(hit.point, hit.point + (hit.normal * -1000));
                Vector3 closestBoundsPoint = Child.GetComponent<FurnitureManager>().collider[0].ClosestPointOnBounds(hit.point + (hit.normal * -1000));
                Gizmos.color = Color.cyan;
                Gizmos.DrawSphere(closestBoundsPoint, radius);

                Vector3 dif = closestBoundsPoint - hit.point;
                Vector3 refPoint = hit.point - dif;

                Gizmos.color = Color.green;
                Gizmos.DrawSphere(refPoint, radius);
            }
        }

        private void updatePreview()
        {
            // Placing needs a real hit; without one the chain falls through to the later branches.
            if (isplacing && hit.collider != null)
            {
                // Convex stays on while placing; placement and OnDisable turn it off again.
                Child.GetComponent<FurnitureManager>().collider[0].GetComponent<MeshCollider>().convex = true;
                Child.transform.position = hit.point;

                // Two-step fit: the pivot sits on the hit, then the bounds point nearest a spot
                // 1000 units behind the surface gives the copy's deepest point along -normal, and
                // the copy moves back by that offset. On a floor with the bounds bottom 0.5 below
                // the pivot, dif is (0, -0.5, 0) and the copy rises 0.5 to rest on the floor.
                Vector3 closestBoundsPoint = Child.GetComponent<FurnitureManager>().collider[0].ClosestPointOnBounds(Child.transform.position + (hit.normal * -1000));
                Vector3 dif = closestBoundsPoint - Child.transform.position;

                Child.transform.position = Child.transform.position - dif;
            }
            else if (isscaling)
            {
                int x = Screen.width / 2;
                int y = Screen.height / 2;

                // The mouse's distance from screen centre sets the scale. Screen.width /
                // Screen.height is integer division, so at 1920x1080 the divisor is 1 * 100 and a
                // mouse 300 px from centre gives 3.
                float scale = Vector2.Distance(new Vector2(x, y), Input.mousePosition) / (Screen.width / Screen.height * 100);

                // Clamped to 0.5 to 3 times 0.2 of the player's parent X scale; with that scale at
                // 1 the range is 0.1 to 0.6, so 3 becomes 0.6.
                if(scale > 3 * (player.transform.parent.localScale * 0.2f).x)
                {
                    scale = 3 * (player.transform.parent.localScale * 0.2f).x;
                }
                if (scale < 0.5 * (player.transform.parent.localScale * 0.2f).x)
                {
                    scale = 0.5f * (player.transform.parent.localScale * 0.2f).x;
                }
                Child.transform.localScale = new Vector3(scale, scale, scale);
                oldEditMenu.transform.localScale = new Vector3(-1 / scale, 1 / scale, 1 / scale);
            }
            else if (ismoving)
            {
                // Only the height follows the cursor; X and Z stay put.
                Child.transform.position = new Vector3(Child.transform.position.x, spawnPoint.y, Child.transform.position.z);
            }
            else if (isplacingnew) {
                // Aligns the copy's up axis with the surface normal, then turns it about that axis
                // by the scroll total.
                Child.transform.SetPositionAndRotation(spawnPoint, Quaternion.FromToRotation(Vector3.up, origin));
                Child.transform.RotateAround(Child.transform.position, Child.transform.up, Mathf.RoundToInt(CurrentRot));
            }
            // Throttles preview updates to one message per 200 ms; at 50 fixed steps a second that
            // sends about 5 instead of 50.
            if (DateTime.Now.Subtract(lastUpdate).TotalMilliseconds >= 200) {
                lastUpdate = DateTime.Now;
                UpdateFurniture();
            }
        }

        /// <summary>
        /// Wire layout the receiver must read in this order: scene instance, instanceId, position
        /// x, y, z, Euler x, y, z, then only the X of localScale, taking scale as uniform.
        /// </summary>
        private void UpdateFurniture()
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                FurnitureManager fc = Child.GetComponent<FurnitureManager>();
                writer.Write(sceneData.instance);
                writer.Write(fc.instanceId);
                writer.Write(Child.transform.position.x);
                writer.Write(Child.transform.position.y);
                writer.Write(Child.transform.position.z);
                writer.Write(Child.transform.eulerAngles.x);
                writer.Write(Child.transform.eulerAngles.y);
                writer.Write(Child.transform.eulerAngles.z);
                writer.Write(Child.transform.localScale.x);

                using (Message message = Message.Create(Tags.EditFurniture, writer))
                {
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
                }
            }
        }

        // Help function to assign a coroutine call to an EventTrigger type
        private void SetButtonEvent(EventTriggerType beginType, EventTriggerType endType, GameObject g, IEnumerator f)
        {
            // Create new event entry
            EventTrigger.Entry entryBegin = new EventTrigger.Entry();
            // Set event type
            entryBegin.eventID = beginType; // Example EventTriggerType.PointerDown
            // Add method to coroutine
            entryBegin.callback.AddListener((eventData) => { StartCoroutine(f); });
            // Add entry to the EventTrigger component of the GameObject
            g.GetComponent<EventTrigger>().triggers.Add(entryBegin);

            // Create new event entry
            EventTrigger.Entry entryEnd = new EventTrigger.Entry();
            // Set event type
            entryEnd.eventID = endType; // Example EventTriggerType.PointerUp
            // Add method to coroutine
            entryEnd.callback.AddListener((eventData) => { StopCoroutine(f); });
            // Add entry to the EventTrigger component of the GameObject
            g.GetComponent<EventTrigger>().triggers.Add(entryEnd);
        }

        /// <summary>
        /// Snaps each axis to the nearest multiple of point; Mathf.RoundToInt rounds exact halves
        /// to the even integer.
        /// </summary>
        private Vector3 RoundVec3(Vector3 toRound, float point = 1f)
        {
            return new Vector3(point * Mathf.RoundToInt(toRound.x / point), point * Mathf.RoundToInt(toRound.y / point), point * Mathf.RoundToInt(toRound.z / point));
        }

        /// <summary>
        /// Depth-first, so obj and every descendant get the layer, because each child collider is
        /// matched by its own layer.
        /// </summary>
        void SetLayerRecursively(GameObject obj, int newLayer)
        {
            obj.layer = newLayer;

            foreach (Transform child in obj.transform)
            {
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }


    }
}
