/*
 * Reports the device's system language, mapped through a SystemLanguages table, synchronously
 * during registration. An unmapped language reports null, which LocalizationSettings turns into
 * the fallback.
 */
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public class SystemLanguageProvider : LanguageProvider
    {
        [SerializeField] private SystemLanguages systemLanguages;

        public override void RegisterGetLanguageCallback(System.Action<string> callback)
        {
            callback?.Invoke(GetSystemLanguageCode());
        }

        protected string GetSystemLanguageCode()
        {
            return systemLanguages.LanguageCode(Application.systemLanguage);
        }
    }
}
