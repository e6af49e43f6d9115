// Stand-in for UnityEngine.Rendering.SortingGroup: the sorting layer and order shared by a group of renderers.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
