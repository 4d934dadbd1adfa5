// Stand-in for RTLTMPro: a TextMeshPro text for right-to-left languages. It keeps the text exactly as set;
// no Persian/Arabic letter shaping or reordering is done (nothing is drawn here).
using TMPro;

namespace RTLTMPro
{
    public class RTLTextMeshPro : TextMeshProUGUI
    {
    }
}
