/*
 * Checks the static FlyingText font queries against the two bundled fonts whose names the
 * constants hold. The static constructor initializes the shared FlyingText once. Tests that need
 * Initialize to run from scratch load a second copy of the assembly in a collectable
 * AssemblyLoadContext and call it by reflection, leaving the shared state as it was. Tests that
 * change Text3DSetting, CurrentTextSetting, HistoryFont or a font's names restore them in finally
 * blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using PriviZo.FlyingText3D;
using Xunit;

// FlyingText's font queries over the bundled fonts, which are named in language 1033 only.
public class FontQueryTests
{
    const string Latin = "DejaVu Sans";
    const string Han = "Droid Sans Fallback";

    /// <summary>
    /// A static constructor runs once, although xUnit creates a new instance for each test, so
    /// Initialize runs only once for the class.
    /// </summary>
    static FontQueryTests()
    {
        FlyingText.Initialize();
    }

    [Fact]
    public void GetFont_AnUnknownNameFallsBackToTheDefaultFont_HasCharacterDoesNotFallBack()
    {
        // None of the default names is installed, so the default is the first font.
        SharpFontInfo first = FlyingText.FontInfo.Values.First();
        // A known name gets its own entry. An unknown name gets the first font every time, or null
        // when false is passed as the second argument.
        Assert.Same(FlyingText.FontInfo[Han], FlyingText.GetFont(Han));
        Assert.Same(first, FlyingText.GetFont("No Such Font"));
        Assert.Same(first, FlyingText.GetFont("No Such Font"));
        Assert.Null(FlyingText.GetFont("No Such Font", false));

        // HasCharacter looks only in the named font: the Latin font lacks '中', and an unknown font
        // has no characters, because HasCharacter does not fall back to the default font.
        Assert.True(FlyingText.HasCharacter('A', Latin));
        Assert.False(FlyingText.HasCharacter('中', Latin));
        Assert.True(FlyingText.HasCharacter('中', Han));
        Assert.False(FlyingText.HasCharacter('A', "No Such Font"));
    }

    // A FlyingText of its own, whose Initialize runs again; the process-wide one is set up already.
    static Func<string, object[], object> FreshFlyingText()
    {
        // A collectable load context loads the same assembly file again, so this FlyingText type
        // has static fields of its own; it is called through reflection because its types are not
        // the test's types.
        Type type = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(FlyingText).Assembly.Location).GetType(typeof(FlyingText).FullName);
        // Properties are reached through their get_ methods, and static methods are invoked with a
        // null target.
        return (method, args) => type.GetMethod(method).Invoke(null, args);
    }

    [Fact]
    public void Initialize_WithBytesThatAreNotAFont_ReturnsAndTheNextCallLoads()
    {
        var call = FreshFlyingText();
        // Eight bytes that are not a font: Initialize returns without building the font table,
        // which stays null.
        call("Initialize", new object[] { new List<byte[]> { new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 } } });
        Assert.Null(call("get_FontInfo", null));
        // Called again with null, it loads the two bundled fonts.
        call("Initialize", new object[] { null });
        Assert.Equal(2, ((IDictionary)call("get_FontInfo", null)).Count);
    }

    [Fact]
    public void GetFont_WithoutTheDefault_AnswersTheSpecificFontEveryTime()
    {
        // A font placed in the project folder before Initialize is loaded as the specific
        // character font.
        string folder = InstallFreetype.ProjectSpecificFontFolder;
        Directory.CreateDirectory(folder);
        File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSerif.ttf", Path.Combine(folder, "DejaVuSerif.ttf"));
        try
        {
            var call = FreshFlyingText();
            call("Initialize", new object[] { null });
            object serif = call("get_SpecificCharacterFontInfo", null);
            // The font is asked for twice, to show that the answer after the first lookup is the
            // same.
            for (int i = 0; i < 2; i++)
            {
                Assert.Same(serif, call("GetFont", new object[] { "DejaVu Serif", false }));
                Assert.Equal(true, call("HasCharacter", new object[] { 'A', "DejaVu Serif" }));
            }
        }
        finally
        {
            // The folder is removed even when an assert fails, so other tests see only the bundled
            // fonts.
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Metrics_AreTheFontsUnitsScaledToTheSize()
    {
        SharpFontInfo font = FlyingText.GetFont(Latin);
        // 20 is the size used in the calls below, and dividing by unitsPerEM converts font units
        // to units at that size.
        float scale = 20 / font.unitsPerEM;
        // The advance is in font units: 1401 for 'A'.
        Assert.InRange(FlyingText.GetCharWidth('A', Latin), 1400, 1402);
        // A character the font lacks has width 0.
        Assert.Equal(0, FlyingText.GetCharWidth('中', Latin));

        // Line height is the font's line height times the spacing 1.5, scaled to size 20; with the
        // last argument true, the spacing itself comes back.
        Assert.Equal(font.lineHeight * 1.5f * scale, FlyingText.GetLineHeight(Latin, 20, 1.5f), 3);
        Assert.Equal(1.5f, FlyingText.GetLineHeight(Latin, 20, 1.5f, true));
        Assert.Equal(font.fontXMin * scale, FlyingText.GetFontXMin(Latin, 20), 4);
        Assert.Equal(font.fontXMax * scale, FlyingText.GetFontXMax(Latin, 20), 4);
        Assert.Equal(font.fontYMin * scale, FlyingText.GetFontYMin(Latin, 20), 4);
        Assert.Equal(font.fontYMax * scale, FlyingText.GetFontYMax(Latin, 20), 4);

        // The widest character is the font's box; a spacing of 2 adds one em to both sides.
        FlyingText.GetFontMaxCharWidthAndHeight(Latin, 20, 1, out float width, out float height);
        Assert.Equal((font.fontXMax - font.fontXMin) * scale, width, 3);
        Assert.Equal(font.lineHeight * scale, height, 3);
        FlyingText.GetFontMaxCharWidthAndHeight(Latin, 20, 2, out float wideWidth, out float wideHeight);
        // At size 20 one em is 20 units, so width and height each grow by exactly 20.
        Assert.Equal(width + 20, wideWidth, 3);
        Assert.Equal(height + 20, wideHeight, 3);
    }

    [Fact]
    public void GetCanGenerateFont_TakesTheFontThatHasTheCharacter()
    {
        // The settings font is changed below, so it is saved here and restored in finally.
        string fontName = Text3DSetting.FontName;
        try
        {
            // A Chinese character takes the settings font, anything else the fallback font.
            Text3DSetting.FontName = Han;
            Assert.Same(FlyingText.GetFont(Han), FlyingText.GetCanGenerateFont('中', Latin));
            Assert.Same(FlyingText.GetFont(Latin), FlyingText.GetCanGenerateFont('A', Han));
            Assert.Same(FlyingText.GetFont(Latin), FlyingText.GetCanGenerateFont('A', Latin));
            // The settings font is taken without asking it again.
            Text3DSetting.FontName = Latin;
            // With the settings font now Latin, '中' gets the Latin font even though HasCharacter
            // shows that font lacks it.
            Assert.Same(FlyingText.GetFont(Latin), FlyingText.GetCanGenerateFont('中', Latin));
        }
        finally
        {
            Text3DSetting.FontName = fontName;
        }
    }

    // A language the fonts have no names in falls back to their 1033 names.
    [Theory]
    [InlineData(1033)]
    [InlineData(2052)]
    public void RefreshFontDisplayFamily_WithOnlyEnglishNames_KeepsThem(int language)
    {
        string fontName = Text3DSetting.FontName;
        // Refreshing with one language keeps the keys in the same order, keeps every display name
        // equal to its key and leaves the settings font unchanged.
        FlyingText.RefreshFontDisplayFamily(new List<int> { language });
        Assert.Equal(new[] { Latin, Han }, FlyingText.FontInfo.Keys);
        Assert.All(FlyingText.FontInfo, pair => Assert.Equal(pair.Key, pair.Value.displayName));
        Assert.Equal(fontName, Text3DSetting.FontName);
        Assert.Equal(Han, FlyingText.ConvertToCurrentLanaguageFontName(Han));
        // A name no lookup has fallen back for comes back as it is.
        Assert.Equal("Unasked Font", FlyingText.ConvertToCurrentLanaguageFontName("Unasked Font"));
        // Nor does one GetFont found no font for.
        Assert.Null(FlyingText.GetFont("Unfound Font", false));
        Assert.Equal("Unfound Font", FlyingText.ConvertToCurrentLanaguageFontName("Unfound Font"));
    }

    [Fact]
    public void RefreshFontDisplayFamily_WithAChineseName_ShowsItAndConvertsTheEnglishName()
    {
        SharpFontInfo droid = FlyingText.FontInfo[Han];
        string fontName = Text3DSetting.FontName;
        string family = CurrentTextSetting.FontFamilyName;
        // The font history is copied so finally can restore it along with the other settings.
        List<int> history = new List<int>(HistoryFont.histroyFonts);
        // Gives the Han font a name in language 2052 for this test only; finally removes it again.
        droid.allFullName[2052] = "卓体";
        Text3DSetting.FontName = Han;
        CurrentTextSetting.FontFamilyName = Han;
        try
        {
            // The refresh moves the key, the settings font and the family name to the 2052 name,
            // while GetFont still finds the font by its 1033 name.
            FlyingText.RefreshFontDisplayFamily(new List<int> { 2052 });
            // Chinese names are listed first.
            Assert.Equal(new[] { "卓体", Latin }, FlyingText.FontInfo.Keys);
            Assert.Equal("卓体", Text3DSetting.FontName);
            Assert.Equal("卓体", CurrentTextSetting.FontFamilyName);
            Assert.Equal("卓体", FlyingText.ConvertToCurrentLanaguageFontName(Han));
            Assert.Same(droid, FlyingText.GetFont(Han));

            // Refreshing with 1033 brings the names back, and the 2052 name converts to the 1033
            // one.
            FlyingText.RefreshFontDisplayFamily(new List<int> { 1033 });
            Assert.Equal(Han, Text3DSetting.FontName);
            Assert.Equal(Han, FlyingText.ConvertToCurrentLanaguageFontName("卓体"));
        }
        finally
        {
            droid.allFullName.Remove(2052);
            // Refreshing again after the name is removed rebuilds the 1033 keys before the saved
            // settings are put back.
            FlyingText.RefreshFontDisplayFamily(new List<int> { 1033 });
            Text3DSetting.FontName = fontName;
            CurrentTextSetting.FontFamilyName = family;
            HistoryFont.histroyFonts = history;
        }
    }
}
