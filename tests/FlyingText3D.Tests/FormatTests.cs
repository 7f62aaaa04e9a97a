/*
 * These tests check the format helpers. FontSizeTrans converts between named Chinese font sizes,
 * points and metres; SortByChinese orders names; RichInfo writes itself out as rich-text tags and
 * clones itself. The RichInfo tests start from SetDefautValue, whose size comes from
 * Text3DSetting.FontSize, change a few fields, then check either the tag round trip or that the
 * copy is independent.
 */
using System.Collections.Generic;
using System.Linq;
using PriviZo.FlyingText3D;
using UnityEngine;
using Xunit;

public class FormatTests
{
    [Fact]
    public void FontSizeTrans_MapsNamedSizesToPointsAndMetresAndBack()
    {
        Assert.Equal(12f, FontSizeTrans.ConvertSizeToPT(FontSizeEnum.小四号));
        // 13 pt lies between named sizes and snaps to 小四号, which ConvertSizeToPT gives as 12 pt.
        Assert.Equal(FontSizeEnum.小四号, FontSizeTrans.GetFontSize(13));
        Assert.Equal(FontSizeEnum.大一号, FontSizeTrans.GetFontSize(31.9f));
        // A negative size still yields a named size, 八号.
        Assert.Equal(FontSizeEnum.八号, FontSizeTrans.GetFontSize(-3));
        // Metres are points times convertValue; 五号 is 10.5 pt.
        Assert.Equal(10.5f * FontSizeTrans.convertValue, FontSizeTrans.ConvertSizeToMetre(FontSizeEnum.五号), 6);
        // ToSize and MetreToPT round-trip 24 pt to within three decimals.
        Assert.Equal(24f, FontSizeTrans.MetreToPT(FontSizeTrans.ToSize(24)), 3);
        foreach (FontSizeEnum size in System.Enum.GetValues(typeof(FontSizeEnum)))
        {
            // Every named size must map back to itself, so no two named sizes can share a point
            // value.
            Assert.Equal(size, FontSizeTrans.GetFontSize(FontSizeTrans.ConvertSizeToPT(size)));
        }
    }

    [Fact]
    public void SortByChinese_PutsDigitsBeforeLettersAndIgnoresCase()
    {
        var names = new List<SortByChinese>();
        foreach (string name in new[] { "b", "A", "10", "2", "ab" })
        {
            names.Add(new SortByChinese { Name = name });
        }
        names.Sort();
        // "10" sorts before "2", so digits are compared as characters, not as numbers. "A", "ab",
        // "b" show that case is ignored.
        Assert.Equal(new[] { "10", "2", "A", "ab", "b" }, names.Select(n => n.Name));

        // With IncreasingSort false, the same comparison gives exactly the reverse order.
        names.ForEach(n => n.IncreasingSort = false);
        names.Sort();
        Assert.Equal(new[] { "b", "ab", "A", "2", "10" }, names.Select(n => n.Name));
    }

    [Fact]
    public void ConvertToRichInfo_WritesEachFormatAsATagThatReadsBack()
    {
        var richInfo = new RichInfo();
        richInfo.SetDefautValue();
        richInfo.isBold = true;
        richInfo.textFilling.color = new Color32(18, 171, 255, 255);
        richInfo.textFilling.gradientColor.graidentType = GradientColorType.Ray;
        richInfo.textFilling.gradientColor.aperture.Add(new GradientColor.Stop(new Color32(1, 2, 3, 255), 0.5f));
        richInfo.textFilling.texture.path = "/tmp/a.png";
        richInfo.textFilling.texture.scale = new Vector2(2, 3);

        // ToDictionary throws on a repeated key, so this also requires each tag type to appear
        // only once.
        var tags = richInfo.ConvertToRichInfo().ToDictionary(t => t.tagType, t => t.tagValue);
        // The colour is written as # plus uppercase hex RGB with no alpha: 18, 171, 255 gives 12,
        // AB, FF.
        Assert.Equal("#12ABFF", tags[RichTextTagType.Color]);
        Assert.Equal((Color)new Color32(18, 171, 255, 255), MathfHelper.HexToColor(tags[RichTextTagType.Color]));
        Assert.Equal("True", tags[RichTextTagType.Bold]);
        // Size was never changed, so the tag holds the default from Text3DSetting.FontSize as a
        // string.
        Assert.Equal(Text3DSetting.FontSize.ToString(), tags[RichTextTagType.Size]);

        // The gradient and texture tags hold JSON that JsonUtility reads back into the filling
        // types.
        var gradient = JsonUtility.FromJson<GradientColor>(tags[RichTextTagType.GradientColor]);
        Assert.True(Tools.EqualGradientColor(richInfo.textFilling.gradientColor, gradient));
        var texture = JsonUtility.FromJson<FillingTexture>(tags[RichTextTagType.Texture]);
        Assert.True(Tools.EqualTexture(richInfo.textFilling.texture, texture));
        Assert.Equal(new Vector2(2, 3), texture.scale);
    }

    [Fact]
    public void RichInfoClone_GivesTheCopyItsOwnFillings()
    {
        var richInfo = new RichInfo();
        richInfo.SetDefautValue();
        // Clone returns object, so the copy is cast to IRichInfo to reach its fillings.
        var copy = (IRichInfo)richInfo.Clone();
        copy.textFilling.gradientColor.aperture.Add(new GradientColor.Stop(new Color32(1, 2, 3, 255), 0f));
        copy.textFilling.texture.path = "other.png";
        copy.outlineFilling.expand = 2;
        // The original stays unchanged, so the gradient stop list, the texture and the outline
        // filling must be separate objects in the copy.
        Assert.Empty(richInfo.textFilling.gradientColor.aperture);
        Assert.Equal("", richInfo.textFilling.texture.path);
        Assert.Equal(0f, richInfo.outlineFilling.expand);
    }
}
