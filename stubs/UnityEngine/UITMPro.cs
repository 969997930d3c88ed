// Stand-in for TextMeshPro (TMPro): text components keep their text and colours, no rendering.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public UnityEngine.Color32 outlineColor { get; set; } = new UnityEngine.Color32(0, 0, 0, 255);
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
