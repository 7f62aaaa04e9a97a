/*
 * Checks ParagraphUnitConverter at one inch, 72 points or 2.54 cm against 96 pixels, in both
 * directions, and what it returns for zero and negative pixels.
 */
using PriviZo.FlyingText3D;
using Xunit;

public class ParagraphUnitConverterTests
{
    [Fact]
    public void Converters_ReadA96DpiScreenAndGoBothWays()
    {
        // 72 points and 2.54 cm are one inch, 96 pixels on the stand-in's 96-dpi screen.
        float pixels = ParagraphUnitConverter.PoundToPixel(72);
        Assert.Equal(96f, pixels, 1);
        Assert.Equal(72f, ParagraphUnitConverter.PixelToPound(pixels), 3);
        Assert.Equal(96f, ParagraphUnitConverter.CentimeterToPixel(2.54f), 3);
        Assert.Equal(2.54f, ParagraphUnitConverter.PixelToCentimeter(96), 4);

        // Negative pixels are not mirrored: centimetres come out as -1, the point conversion
        // passes -5 through unchanged, and zero gives zero in both.
        Assert.Equal(-1f, ParagraphUnitConverter.PixelToCentimeter(-5));
        Assert.Equal(0f, ParagraphUnitConverter.PixelToCentimeter(0));
        Assert.Equal(-5f, ParagraphUnitConverter.PixelToPound(-5));
        Assert.Equal(0f, ParagraphUnitConverter.PixelToPound(0));
    }
}
