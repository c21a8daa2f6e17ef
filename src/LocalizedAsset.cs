/*
 * Base component that shows the asset for Key on a target component. It refreshes when enabled, on
 * every Localization.Changed while enabled, and on inspector edits in play mode. The subclass
 * applies the asset in OnRefresh, which receives null when the key is blank, missing or of the
 * wrong type.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Prinetix.WelsaTix
{
    public abstract class LocalizedAsset<TAsset, TComponent> : MonoBehaviour
        where TAsset : UnityEngine.Object
        where TComponent : UnityEngine.Component
    {
        [SerializeField] private TComponent target;
        protected abstract string Key { get; }

        protected TComponent Target => target;

        protected abstract void OnRefresh(TAsset localizedAsset);

        /// <summary>
        /// Fills an empty target with the first matching component on this object or its children.
        /// </summary>
        private void Reset()
        {
            if (target == null)
                target = GetComponentInChildren<TComponent>();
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

        protected void OnDisable()
        {
            Localization.Changed -= Refresh;
        }

        private void Refresh()
        {
            // OnValidate can call this while the component is inactive, so disabled components do
            // nothing.
            if (target == null || !isActiveAndEnabled) return;

            TAsset localizedAsset = Localization.GetAsset<TAsset>(Key);
            OnRefresh(localizedAsset);
        }
    }
}
