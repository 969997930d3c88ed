/*
 * Each frame, writes the forward direction of an assigned light into the water's shared material
 * as _WorldLightDir, in play and edit mode.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [RequireComponent(typeof(WaterBase))]
    [ExecuteInEditMode]
    public class SpecularLighting : MonoBehaviour
    {
        public Transform specularLight;
        WaterBase m_WaterBase;

        public void Start()
        {
            m_WaterBase = (WaterBase) gameObject.GetComponent(typeof (WaterBase));
        }


        public void Update()
        {
            // Fetches WaterBase again whenever the cached reference is missing or destroyed.
            if (!m_WaterBase)
            {
                m_WaterBase = (WaterBase) gameObject.GetComponent(typeof (WaterBase));
            }

            if (specularLight && m_WaterBase.sharedMaterial)
            {
                // Writes to the shared material, so every renderer using it gets the new light
                // direction.
                m_WaterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
            }
        }
    }
}
