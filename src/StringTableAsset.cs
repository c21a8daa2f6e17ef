/*
 * A string table mapping keys to text, tagged with the platform it overrides.
 */
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public class StringTableAsset : LookupTableAsset<string, string>, IPlatformOverrideProvider
    {
        [field: SerializeField]
        public PlatformAbstraction.PlatformName PlatformOverride { get; set; }
    }
}
