// Stand-in for TextMeshPro (not TextMeshPro itself): a label is its text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
