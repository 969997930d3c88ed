using System.Linq;
using DarkRift;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Core.Housing
{
    /// <summary>
    /// Furniture inventory button: a click spawns the item, tells the server it was added to this
    /// lot (Tags.AddFurniture) and hands it to the BuildEditor's place-new mode, which follows the
    /// cursor and streams the edits until the next click sets it down.
    /// </summary>
    public class BuildPreview : MonoBehaviour
    {
        public GameObject objectToSpawn;
        public UIManager uiManager;
        public int ItemID;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(Preview);
        }

        public void Preview()
        {
            BuildEditor editor = uiManager.buildEditor;
            LoadSceneData sceneData = GameObject.Find("SceneData").GetComponent<LoadSceneData>();

            // The id is made the way LoadSceneData makes it for Tags.AddFurniture: one more than
            // the largest, or 0 for an empty lot.
            int instanceId = sceneData.furnitureList.Count > 0 ? sceneData.furnitureList.Keys.Max() + 1 : 0;
            GameObject item = Instantiate(objectToSpawn, Vector3.zero, Quaternion.identity);
            FurnitureManager fm = item.GetComponent<FurnitureManager>();
            fm.instanceId = instanceId;
            fm.itemId = ItemID;
            sceneData.furnitureList.Add(instanceId, item);

            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(sceneData.instance);
                writer.Write(ItemID);
                using (Message message = Message.Create(Tags.AddFurniture, writer))
                    AccountsManager.client.SendMessage(message, SendMode.Reliable);
            }

            // Same start as BuildEditor.SpawnOnClicked: the editor's child 0 is hidden until the
            // placing click shows it again.
            editor.transform.GetChild(0).gameObject.SetActive(false);
            editor.objectToSpawn = objectToSpawn;
            editor.Child = item;
            editor.CurrentRot = 0;
            editor.isplacingnew = true;
        }
    }
}
