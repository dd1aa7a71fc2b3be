// Stand-in for Unity's engine (UnityEngine.dll): CanvasGroup, the alpha and interaction switches of a UI subtree
namespace UnityEngine
{
    public sealed partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
