/*
 * Scrolls the water material's wave offset over time, in play and edit mode, using its WaveSpeed
 * vector and _WaveScale; it does nothing without a renderer or material.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterBasic : MonoBehaviour
    {
        private void Update()
        {
            var waterRenderer = GetComponent<Renderer>();
            if (!waterRenderer)
            {
                return;
            }

            Material mat = waterRenderer.sharedMaterial;
            if (!mat)
            {
                return;
            }

            var waveSpeed = mat.GetVector("WaveSpeed");
            var waveScale = mat.GetFloat("_WaveScale");

            // voodoo math to make the texture move
            var t = (Time.time/20) * waveScale;
            // For example, at 40 s with scale 1, t is 2, so a speed component of 0.5 gives an
            // offset of 1.0.
            var offsetVector = waveSpeed * t;

            // Repeat wraps each component into [0, 1), so 2.3 becomes 0.3. The offset stays small
            // however long time runs.
            var offsetNormalVector4 = new Vector4
                (Mathf.Repeat(offsetVector.x, 1), Mathf.Repeat(offsetVector.y, 1), Mathf.Repeat(offsetVector.z, 1), Mathf.Repeat(offsetVector.w, 1));

            mat.SetVector("_WaveOffset", offsetNormalVector4);
        }
    }
}
