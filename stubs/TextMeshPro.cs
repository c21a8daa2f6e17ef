// Stand-in for TextMeshPro (TMPro), which cannot run on this machine: the text component holds
// the text it is given and draws nothing.
namespace TMPro
{
    /// <summary>
    /// Text component.
    /// </summary>
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}
