// Stand-in for TextMeshPro (TMPro): TextMeshProUGUI, the text component of the UI (see TMP_Text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
