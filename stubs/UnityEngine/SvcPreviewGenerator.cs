// Stand-in for the RuntimePreviewGenerator asset: keeps the preview settings the scripts set.
using UnityEngine;

public static class RuntimePreviewGenerator
{
    public static bool OrthographicMode { get; set; }
    public static Vector3 PreviewDirection { get; set; } = new Vector3(-1f, -1f, -1f);
    public static bool TransparentBackground { get; set; }
    public static float Padding { get; set; }
}
