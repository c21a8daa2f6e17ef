/*
 * Editable asset mapping Unity SystemLanguage values to language codes. Lookup is a linear scan
 * where the first matching row wins, and it returns null when no row matches or the table is
 * unset. TupleCount and TupleAt expose the rows by index as plain pairs.
 */
using System;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public class SystemLanguages : ScriptableObject
    {
        [Serializable]
        private class LookupTuple
        {
            public LookupTuple(SystemLanguage systemLanguage, string languageCode)
            {
                SystemLanguage = systemLanguage;
                LanguageCode = languageCode;
            }

            public SystemLanguage SystemLanguage;
            public string LanguageCode;
        }

        [SerializeField] private LookupTuple[] languages;

        public string LanguageCode(SystemLanguage systemLanguage)
        {
            if (languages != null)
            {
                int count = languages.Length;

                // If two rows name the same language, the earlier row's code is used.
                for (int i = 0; i < count; i++)
                {
                    if (languages[i].SystemLanguage == systemLanguage)
                    {
                        return languages[i].LanguageCode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike LanguageCode, this reads the array without a null check.
        /// </summary>
        public int TupleCount => languages.Length;

        public (SystemLanguage, string) TupleAt(int index)
        {
            return new(languages[index].SystemLanguage, languages[index].LanguageCode);
        }

        /// <summary>
        /// Editor defaults mapping five languages to the same codes LocalizationSettings lists as
        /// supported by default.
        /// </summary>
        private void Reset()
        {
            languages = new LookupTuple[] {
                new(SystemLanguage.English,      "en"),
                new(SystemLanguage.French,       "fr"),
                new(SystemLanguage.Italian,      "it"),
                new(SystemLanguage.German,       "de"),
                new(SystemLanguage.Spanish,      "es"),
            };
        }
    }
}
