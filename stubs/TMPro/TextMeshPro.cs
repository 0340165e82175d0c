// Stand-in for TextMesh Pro (TMPro), written for this project's scripts: a text that keeps its value.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
