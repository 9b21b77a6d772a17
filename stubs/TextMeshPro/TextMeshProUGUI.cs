// Stand-in for TextMeshPro's UI text: a Graphic that holds its text. Nothing is rendered.
// Not the vendor's code; written from what the game's scripts call.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";

        public string text
        {
            get => m_text;
            set => m_text = value;
        }

        public void SetText(string sourceText) => m_text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
