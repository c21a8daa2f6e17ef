using TMPro;
using UnityEngine;

namespace Prinetix.WelsaTix.Example
{
    /// <summary>
    /// The game's own localized asset: shows the text of the TextAsset for its key on a TMP_Text.
    /// </summary>
    public class LocalizedTextAsset : LocalizedAsset<TextAsset, TMP_Text>
    {
        [SerializeField] private string key;

        protected override string Key => key;

        protected override void OnRefresh(TextAsset localizedAsset)
        {
            Target.text = localizedAsset != null ? localizedAsset.text : string.Empty;
        }
    }
}
