// Stand-in for the engine (Unity): TextMeshPro text elements, holding the text they would show.
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// A text element: its text and, from Graphic, its colour.
    /// </summary>
    public abstract class TMP_Text : Graphic
    {
        [UnityEngine.SerializeField] private string m_text = "";

        public string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    /// <summary>
    /// A text element on a canvas.
    /// </summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
