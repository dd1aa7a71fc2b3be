// Stand-in for TextMeshPro (TMPro): TMP_SelectionCaret, the graphic that would draw an input field's caret and
// selection; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_SelectionCaret : MaskableGraphic
    {
    }
}
