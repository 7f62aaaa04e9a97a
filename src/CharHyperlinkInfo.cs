/*
 * Stores the hyperlink state of a single character: the link data it carries and whether it has
 * been clicked. NormalColor and ClickedColor are static, so changing either one affects every
 * character. Clone copies both properties into a new instance.
 */
using System;
using PriviZo.Hyperlink;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public struct CharHyperlinkInfo : ICharHyperlinkInfo, ICloneable
    {
        public static Color32 NormalColor = new Color32(7, 34, 174, 255);

        public static Color32 ClickedColor = new Color32(128, 0, 128, 255);

        public bool isClicked { get; set; }

        public bool hasHyperlink
        {
            // A character counts as linked only while hyperlinkData is set, so assigning null
            // removes the link.
            get { return hyperlinkData != null; }
        }

        public IHyperlinkData hyperlinkData { get; set; }

        public object Clone()
        {
            return new CharHyperlinkInfo()
            {
                isClicked = this.isClicked,
                hyperlinkData = this.hyperlinkData
            };
        }
    }
}
