// Stand-in for the Post Processing Stack v1 (UnityEngine.PostProcessing): a profile whose depth of field keeps its state.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile = new PostProcessingProfile();
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
    }

    public class DepthOfFieldModel
    {
        public struct Settings
        {
            public float focusDistance;
        }

        public bool enabled { get; set; }
        public Settings settings { get; set; } = new Settings { focusDistance = 10f };
    }
}
