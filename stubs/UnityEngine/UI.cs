// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems): the components only hold what the scripts set.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class GridLayoutGroup : Behaviour
    {
        /// <summary>
        /// This starts at zero here; Unity's GridLayoutGroup starts at 100 by 100.
        /// </summary>
        public Vector2 cellSize;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
