// Stand-in for the HighlightPlus asset's HighlightEffect: keeps the highlight state, no rendering.
using UnityEngine;

namespace HighlightPlus
{
    public class HighlightEffect : MonoBehaviour
    {
        public bool highlighted;
        /// <summary>Re-reads the renderers to highlight; nothing to render here.</summary>
        public void Refresh() { }
    }
}
