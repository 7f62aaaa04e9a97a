/*
 * Checks building a text object end to end. GetObject makes the object with its TextObjectInfo,
 * one glyph mesh under TextRoot/CharRoot with the main material, and a box collider sized to the
 * text box; ReplaceText and UpdateObject rebuild it in place. The update tests read the current
 * settings back with TextInfo.ParseTextInfo, change justification or width, and compare against
 * the earlier mesh or against a fresh build with the same settings. Each test destroys the objects
 * it made.
 */
using System.Linq;
using PriviZo.FlyingText3D;
using UnityEngine;
using Xunit;

public class TextObjectTests
{
    static Mesh CharMesh(GameObject textObject)
    {
        return textObject.transform.Find("TextRoot/CharRoot").GetComponentInChildren<MeshFilter>().sharedMesh;
    }

    [Fact]
    public void GetObject_BuildsTheTextObjectWithItsMeshMaterialAndColliders()
    {
        GameObject go = FlyingText.GetObject("Hello", TextInfo.DefaultTextInfo(), false);
        TextObjectInfo info = go.GetComponent<TextObjectInfo>();
        Assert.Equal("Hello", info.text);
        Assert.Single(info.lineInfos);
        // With default settings "Hello" fits on one line, with one word info per character.
        Assert.Equal("Hello", new string(info.lineInfos[0].wordInfos.Select(w => w.character).ToArray()));

        Mesh mesh = CharMesh(go);
        Assert.True(mesh.vertexCount > 0 && mesh.triangles.Length > 0);
        // The mesh's right edge lies within 2 units of the measured realWidth, and its z size
        // equals the depth setting.
        Assert.InRange(mesh.bounds.max.x, info.realWidth - 2, info.realWidth + 2);
        Assert.Equal(Text3DSetting.Depth, mesh.bounds.size.z, 3);
        Material material = CharMeshRenderer(go).sharedMaterial;
        Assert.StartsWith(StringDefine.TEXT_3D_MAINT, material.name);

        // The first box is the text box, its origin at the top left corner of the text.
        BoxCollider box = go.GetComponents<BoxCollider>()[0];
        Assert.Equal(new Vector3(Text3DSetting.TextWidth, Text3DSetting.TextHeight, Text3DSetting.Depth), box.size);
        // The center at (width / 2, -height / 2) follows from that top-left origin: a 400 × 200
        // box centers at (200, -100).
        Assert.Equal(new Vector3(Text3DSetting.TextWidth / 2, -Text3DSetting.TextHeight / 2, 0), box.center);
        Object.DestroyImmediate(go);
    }

    static MeshRenderer CharMeshRenderer(GameObject go) => go.transform.Find("TextRoot/CharRoot").GetComponentInChildren<MeshRenderer>();

    [Fact]
    public void ReplaceTextAndUpdateObject_TheMeshesFollow()
    {
        GameObject go = FlyingText.GetObject("Hello", TextInfo.DefaultTextInfo(), false);
        int helloVertices = CharMesh(go).vertexCount;
        float helloWidth = CharMesh(go).bounds.size.x;

        FlyingText.ReplaceText(go, "Hello World");
        TextObjectInfo info = go.GetComponent<TextObjectInfo>();
        Assert.Equal("Hello World", info.text);
        Assert.True(CharMesh(go).vertexCount > helloVertices);
        // Eleven characters against five: more vertices and over 1.8 times the width, while the
        // collider stays centred on the text box.
        Assert.True(CharMesh(go).bounds.size.x > helloWidth * 1.8f);
        Assert.Equal(new Vector3(Text3DSetting.TextWidth / 2, -Text3DSetting.TextHeight / 2, 0), go.GetComponents<BoxCollider>()[0].center);

        // An update lays the same text out again: right-justified, the glyphs move to the right
        // edge of the box.
        TextInfo right = TextInfo.ParseTextInfo(info);
        // Justify is set to Right both on the text-level settings and on every paragraph.
        right.paragraphExtend.justify = Justify.Right;
        foreach (IParagraph paragraph in right.paragraphInfo)
        {
            paragraph.paragraphExtend.justify = Justify.Right;
        }
        float left = CharMesh(go).bounds.min.x;
        // UpdateObject returns the object to use from here on; the glyphs move more than 100 to
        // the right and end within 20 of the box's right edge.
        go = FlyingText.UpdateObject(go, "Hello World", right, false);
        Assert.True(CharMesh(go).bounds.min.x > left + 100);
        Assert.InRange(CharMesh(go).bounds.max.x, Text3DSetting.TextWidth - 20, Text3DSetting.TextWidth);
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void UpdateObject_OnAnObjectThatHoldsNoTextYet_BuildsTheText()
    {
        // A bare GameObject without a TextObjectInfo still gets a full build.
        GameObject go = FlyingText.UpdateObject(new GameObject(), "Hello", TextInfo.DefaultTextInfo(), false);
        Assert.Equal("Hello", go.GetComponent<TextObjectInfo>().text);
        Assert.True(CharMesh(go).vertexCount > 0);
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void UpdateObject_GivesTheUVsOfAFreshBuildOfTheSameTextAndSettings()
    {
        // The outline gives the glyphs edge vertices; underline and shadow make effect meshes.
        TextInfo text = TextInfo.DefaultTextInfo();
        text.richInfo.outlineFilling.expand = 1;
        text.richInfo.isUnderline = true;
        text.richInfo.isShadow = true;
        GameObject go = FlyingText.GetObject("Hello World", text, false);
        TextInfo update = TextInfo.ParseTextInfo(go.GetComponent<TextObjectInfo>());
        // Narrowing the box to 300 and right-justifying moves every glyph, so the comparison
        // covers changed positions and not only unchanged ones.
        update.textWidth = 300;
        foreach (IParagraph paragraph in update.paragraphInfo)
        {
            paragraph.paragraphExtend.justify = Justify.Right;
        }
        go = FlyingText.UpdateObject(go, "Hello World", update, false);
        // The fresh build uses the settings read back from the updated object, so both should lay
        // out the same.
        GameObject fresh = FlyingText.GetObject("Hello World", TextInfo.ParseTextInfo(go.GetComponent<TextObjectInfo>()), false);
        foreach (string root in new[] { "TextRoot/CharRoot", "TextRoot/EffectRoot" })
        {
            Mesh updated = go.transform.Find(root).GetComponentInChildren<MeshFilter>().sharedMesh;
            Mesh built = fresh.transform.Find(root).GetComponentInChildren<MeshFilter>().sharedMesh;
            Assert.Equal(built.vertexCount, updated.vertexCount);
            // Positions must agree within 1e-3 and UVs within 1e-5, for both the glyph mesh and
            // the effect mesh.
            Assert.All(built.vertices.Zip(updated.vertices), p => Assert.True((p.First - p.Second).magnitude < 1e-3f));
            Assert.All(built.uv.Zip(updated.uv), p => Assert.True((p.First - p.Second).magnitude < 1e-5f));
        }
        Object.DestroyImmediate(go);
        Object.DestroyImmediate(fresh);
    }
}
