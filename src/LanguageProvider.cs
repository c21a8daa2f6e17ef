/*
 * Base asset that hands a language code to a registered callback.
 */
using System;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public abstract class LanguageProvider : ScriptableObject
    {
        public abstract void RegisterGetLanguageCallback(Action<string> callback);
    }
}
