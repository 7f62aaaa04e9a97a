/*
 * Two layout directions, Horizontal then Vertical, each tagged with a Description string for
 * display.
 */
using UnityEngine;
using System.ComponentModel;

namespace PriviZo.FlyingText3D
{
    public enum FontDirection
    {
        [Description("横排")]
        Horizontal,
        [Description("竖排")]
        Vertical,
    }
}
