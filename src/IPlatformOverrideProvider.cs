/*
 * Lets the loader tell base tables apart from platform override tables.
 */
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public interface IPlatformOverrideProvider
    {
        public PlatformAbstraction.PlatformName PlatformOverride { get; }
    }
}
