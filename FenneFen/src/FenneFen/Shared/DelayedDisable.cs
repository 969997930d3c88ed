using UnityEngine;

namespace FenneFen.Shared
{
    /// <summary>
    /// TimeToDisable seconds after it is enabled, switches its object off (or destroys it when
    /// DeleteObject is set) and switches itself off, so enabling it again starts a new count.
    /// </summary>
    public class DelayedDisable : MonoBehaviour
    {
        public bool DeleteObject;
        public float TimeToDisable = 1f;

        private float elapsed;

        private void OnEnable()
        {
            elapsed = 0;
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            if (elapsed < TimeToDisable)
            {
                return;
            }

            enabled = false;
            if (DeleteObject)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
