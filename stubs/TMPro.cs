// Stand-in for TextMesh Pro's UI text component (TMPro.TextMeshProUGUI), written for this build: it keeps
// its text and colour (Graphic) and draws nothing.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        private string textValue = "";

        public string text { get => textValue; set => textValue = value ?? ""; }
    }
}
