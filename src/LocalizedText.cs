/*
 * Shows the localized string for Key on a TextMeshPro text, optionally formatted with arguments.
 * It refreshes when enabled, on every Localization.Changed while enabled, and on inspector edits
 * in play mode. Key and arguments can also be changed from code.
 */
using TMPro;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    [DisallowMultipleComponent]
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField] private TMP_Text target;
        [field: SerializeField] private string Key { get; set; }

        /// <summary>
        /// Kept between refreshes, so a language change reformats the new text with the same
        /// arguments.
        /// </summary>
        [System.NonSerialized]
        protected object[] args;

        public static bool TMPReferenced => true;

        private void Reset()
        {
            // Passing true lets an inactive child's text component be found too.
            if (target == null)
                target = GetComponentInChildren<TMP_Text>(true);
        }

        private void OnValidate()
        {
            if (Application.isPlaying)
                Refresh();
        }

        protected virtual void OnEnable()
        {
            Localization.Changed += Refresh;
            Refresh();
        }

        private void OnDisable()
        {
            Localization.Changed -= Refresh;
        }

        /// <summary>
        /// Keeps the current key and replaces only the arguments.
        /// </summary>
        public void LocalizeArgs(params object[] args)
        {
            Localize(Key, args);
        }

        public void Localize(string key, params object[] args)
        {
            // A null key becomes empty, and GetString returns an empty key unchanged, so the text
            // is cleared.
            Key = key ?? string.Empty;
            this.args = args;

            Refresh();
        }

        [ContextMenu("Refresh")]
        public void Refresh()
        {
            if (target == null || !isActiveAndEnabled)
                return;

            string localizedString = Localization.GetString(Key);
            // With args given, a missing key is used as the format string itself.
            if (args != null && args.Length > 0)
            {
                // For example, the value "{0} coins" with the argument 5 shows "5 coins".
                localizedString = string.Format(localizedString, args);
            }

            target.text = localizedString;
        }
    }
}
