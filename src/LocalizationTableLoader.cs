/*
 * Base component that owns the current language. On Awake it uses OverrideLanguage if set;
 * otherwise it subscribes to LocalizationSettings for a code. Setting a different language clears
 * all tables and calls the subclass's Load. When Load completes, LanguageChanged is raised and
 * initialization is marked finished. Only the most recently awakened loader is tracked.
 */
using System;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public abstract class LocalizationTableLoader : MonoBehaviour
    {
        private static LocalizationTableLoader instance;
        private static string currentLanguage;
        /// <summary>
        /// Must be set before Awake to bypass the settings provider.
        /// </summary>
        public static string OverrideLanguage;
        
        public static event Action LanguageChanged;

        public static bool InitializationFinished { get; private set; }

        private void Awake()
        {
            instance = this;

            // OverrideLanguage wins over the settings, and in that case the provider is never
            // registered.
            if (!string.IsNullOrEmpty(OverrideLanguage))
            {
                CurrentLanguage = OverrideLanguage;
            }
            else
            {
                LocalizationSettings.Instance.InitializeAndSubscribe(OnLanguageChanged);
            }
        }

        private void OnLanguageChanged(string languageCode)
        {
            CurrentLanguage = languageCode;
        }

        private void OnCurrentLanguageChanged(string languageCode)
        {
            // Clearing first keeps the previous language's entries from surviving, since base adds
            // never replace existing keys.
            Localization.ClearTables();

            Load(languageCode,
                () =>
                {
                    LanguageChanged?.Invoke();
                    // Set after the LanguageChanged handlers have run, and it stays true across
                    // later language changes.
                    InitializationFinished = true;
                });
        }

        public static string CurrentLanguage
        {
            get
            {
                // Returns empty until a language has been set and a loader has awoken.
                if (currentLanguage == null || instance == null || LocalizationSettings.Instance == null)
                {
                    return string.Empty;
                }
                
                // An empty stored code reads as the fallback language.
                if (currentLanguage.Length == 0)
                {
                    return LocalizationSettings.Instance.FallbackLanguage;
                }

                return currentLanguage;
            }

            set
            {
                // Setting the same code again skips the reload. The setter needs the instance
                // assigned in Awake.
                if (value != currentLanguage)
                {
                    currentLanguage = value;
                    instance.OnCurrentLanguageChanged(value);
                }
            }
        }

        protected abstract void Load(string languageCode, Action onComplete);
    }
}
