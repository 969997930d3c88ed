// Stand-in for the Standard Assets' FreeLookCam and WaterBase (UnityStandardAssets.Cameras / .Water): state only.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        public bool CanMove = true;
        /// <summary>The draw distance last set.</summary>
        public int RenderDistance { get; private set; }
        public void SetRenderDistance(int distance) => RenderDistance = distance;
    }
}

namespace UnityStandardAssets.Water
{
    public class WaterBase : MonoBehaviour
    {
        public Material sharedMaterial;
    }
}
