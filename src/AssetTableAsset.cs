/*
 * An asset table mapping string keys to Unity objects, tagged with the platform it overrides.
 */
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public class AssetTableAsset : LookupTableAsset<string, Object>, IPlatformOverrideProvider
    {
        [field: SerializeField]
        public PlatformAbstraction.PlatformName PlatformOverride { get; set; }
    }
}
