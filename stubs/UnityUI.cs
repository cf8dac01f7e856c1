// Stand-in for Unity's UI package (UnityEngine.UI): Text, Image, Button, Slider, ScrollRect and Outline
// hold the values the scripts set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
        public int resizeTextMaxSize = 40;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : MonoBehaviour
    {
        public ColorBlock colors;
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// A plain field in this stub, whereas Unity's Slider clamps value to its min and max.
        /// </summary>
        public float value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor;
    }
}
