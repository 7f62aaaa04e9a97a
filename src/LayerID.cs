/*
 * Looks up the UI and 3D text layer indices from the configured layer names on every property
 * read.
 */
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public static class LayerID
    {
        public static int LayerUI
        {
            get { return LayerMask.NameToLayer(Text3DSetting.UILayerName); }
        }

        public static int LayerText3D
        {
            get { return LayerMask.NameToLayer(Text3DSetting.TextLayerName); }
        }
    }
}
