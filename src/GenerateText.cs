/*
 * Builds 3D text from laid-out line and word data and places it under a GameObject hierarchy of
 * TextRoot, CharRoot, EffectRoot, NonCharRoot and TextNumberRoot children. GetObjectCombine is the
 * main path: it prepares the hierarchy, converts and if needed shrinks the layout, and finds the
 * anchor offset with Location. It then packs every glyph into mesh blocks of under 65000 vertices,
 * with one submesh per material. After that it applies bold, italic, sub and sup to the built
 * vertices and builds underline, strike and shadow geometry into separate effect meshes. Paragraph
 * number labels come from nested GetObjectCombine calls and are moved into place, and formulas and
 * emoji become textured quads. The static temp material lists let words share material instances
 * during one build and are cleared in its finally block. UpdateObjectCombine moves existing
 * vertices instead of rebuilding them.
 */
using UnityEngine;
using Kernal;
using System;
using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// FontAsset to Mesh, then draw to scene(Create GameObject).
    /// </summary>
    public class GenerateText
    {
        /// <summary>
        /// Child names that both build paths and CreateTextNumber look up with Transform.Find.
        /// Renaming one breaks the reuse of a hierarchy that an earlier build created.
        /// </summary>
        public const string TextRoot = "TextRoot";
        public const string CharRoot = "CharRoot";
        public const string NonCharRoot = "NonCharRoot";
        public const string EffectRoot = "EffectRoot";
        public const string TextNumberRoot = "TextNumberRoot";

        /// <summary>
        /// Please use GetObjectCombine replace.
        /// </summary>
        [Obsolete("Please use GetObjectCombine replace.")]
        public static GameObject GetObject(string text, Attribute txtAttribute)
        {
            // The text argument is not used: the text comes from txtAttribute.text. The null
            // parent makes GetObjectCombine create a new root every time.
            return GetObjectCombine(null, txtAttribute.text, txtAttribute);
        }

        /// <summary>
        /// Please don't use this.
        /// </summary>
        [Obsolete("Please don't use this.")]
        public static GameObject UpdateObject(GameObject textObject, string text, Attribute txtAttribute)
        {
            // Returns the given object as it is, without touching its meshes or attribute.
            return textObject;
        }

        /// <summary>
        /// Builds or rebuilds the whole text. With a null goParent a new "3DText" root is created;
        /// otherwise its TextObjectInfo and child roots are reused and their old children removed.
        /// Any exception is logged, not rethrown, and goParent is still returned, so a failed build
        /// leaves a partial hierarchy. addComponent false skips the box collider; CreateTextNumber
        /// passes false for its label objects.
        /// </summary>
        public static GameObject GetObjectCombine(GameObject goParent, string text, Attribute txtAttribute, bool addComponent = true)
        {
            // A missing richInfo gets default values and a warning, so that the conversion and the
            // per-word code below can read rich fields without a null check.
            if (txtAttribute.richInfo == null)
            {
                RichInfo richInfo = new RichInfo();
                richInfo.SetDefautValue();
                txtAttribute.richInfo = richInfo;
                Log.LogWarning("Attribute's rich is null.");
            }
            if (txtAttribute.padding == null)
            {
                txtAttribute.padding = default(Padding);
                Log.LogWarning("Attribute's padding is null.");
            }
            // A missing paragraphExtend is replaced by an empty one; CreateTextNumber later clones
            // this object, so it must not be null.
            if (txtAttribute.paragraphExtend == null)
            {
                txtAttribute.paragraphExtend = new ParagraphExtend();
                Log.LogWarning("Attribute's paragraphExtend is null.");
            }

            try
            {
                // A null text throws here. The catch block logs it, and the method returns
                // goParent as it was passed, which is null when no parent was given.
                text = text.Replace("\0", "");
                TextObjectInfo textInfo = null;
                Transform textTransform = null;
                Transform charTransform = null;
                Transform effectTransform = null;
                Transform nonCharTransform = null;
                // A fresh root gets TextRoot with CharRoot and EffectRoot under it. NonCharRoot is
                // not made here; CreateNonChar adds it only when formulas or emoji are present.
                if (goParent == null)
                {
                    goParent = new GameObject("3DText");
                    textTransform = new GameObject(TextRoot).transform;
                    textTransform.SetParent(goParent.transform, false);
                    Tools.SetTagLayer(textTransform.gameObject);
                    charTransform = new GameObject(CharRoot).transform;
                    charTransform.SetParent(textTransform, false);
                    Tools.SetTagLayer(charTransform.gameObject);

                    effectTransform = new GameObject(EffectRoot).transform;
                    effectTransform.SetParent(textTransform, false);
                    Tools.SetTagLayer(effectTransform.gameObject);
                }
                else
                {
                    // textInfo stays null when the parent has no TextObjectInfo; it is added after
                    // this branch.
                    textInfo = goParent.GetComponent<TextObjectInfo>();
                    textTransform = goParent.transform.Find(TextRoot);
                    if (textTransform == null)
                    {
                        textTransform = new GameObject(TextRoot).transform;
                        textTransform.SetParent(goParent.transform, false);
                        Tools.SetTagLayer(textTransform.gameObject);
                        charTransform = new GameObject(CharRoot).transform;
                        charTransform.SetParent(textTransform, false);
                        Tools.SetTagLayer(charTransform.gameObject);

                        effectTransform = new GameObject(EffectRoot).transform;
                        effectTransform.SetParent(textTransform, false);
                        Tools.SetTagLayer(effectTransform.gameObject);
                    }
                    else
                    {
                        // When TextRoot already exists, each missing sub-root is recreated. Then
                        // the old mesh GameObjects of both roots are destroyed, because every
                        // build creates new ones; the mesh holders kept in textInfo are reused
                        // later through ReuseMesh.
                        charTransform = textTransform.Find(CharRoot);
                        if (charTransform == null)
                        {
                            charTransform = new GameObject(CharRoot).transform;
                            charTransform.SetParent(textTransform, false);
                            Tools.SetTagLayer(charTransform.gameObject);
                        }
                        effectTransform = textTransform.Find(EffectRoot);
                        if (effectTransform == null)
                        {
                            effectTransform = new GameObject(EffectRoot).transform;
                            effectTransform.SetParent(textTransform, false);
                            Tools.SetTagLayer(effectTransform.gameObject);
                        }
                        nonCharTransform = textTransform.Find(NonCharRoot);
                        Tools.DestroyChild(charTransform);
                        Tools.DestroyChild(effectTransform);
                        if (nonCharTransform != null)
                        {
                            // Object.Destroy only takes effect at the end of the frame, so the old
                            // NonCharRoot is detached first. This keeps it out of later Find calls
                            // by name, such as the one in UpdateObjectCombine, which would
                            // otherwise see two NonCharRoot children.
                            nonCharTransform.parent = null;
                            UnityEngine.Object.Destroy(nonCharTransform.gameObject);
                        }
                    }
                }

                // The component is added and registered with TexturePool only on the first build
                // of this parent; later builds reuse it.
                if (textInfo == null)
                {
                    textInfo = goParent.AddComponent<TextObjectInfo>();
                    TexturePool.AddTextInfo(textInfo);
                }
                textInfo.ClearTexture();
                // The order matters: Conversion lays out the attribute, TryIndent may shrink it
                // and lay it out again, and only then is it given to textInfo. Location runs after
                // that and reads anchor, size, padding and lineInfos through textInfo.
                TextDataConversionUtility.Conversion(ref txtAttribute);
                TryIndent(ref txtAttribute);
                textInfo.attribute = txtAttribute;
                Vector3 addPos;
                Vector2 linePositionOffset;
                // addPos is subtracted from every glyph vertex below, so the chosen anchor point
                // lands on the object's origin. linePositionOffset is added to each line's
                // position to apply the vertical alignment.
                Location(textInfo, out addPos, out linePositionOffset);
                textInfo.addPos = addPos;

                // Collects the blocks of this build. meshInfos[i] holds the vertex data for
                // meshs[i], which ReuseMesh fills later, and richTextInfos records words that need
                // effects after the meshes exist.
                CombineTextInfo combineTextInfo = new CombineTextInfo()
                {
                    meshInfos = new List<MeshInfo>(),
                    meshs = new List<TextObjectInfo.MeshObjectInfo>(),
                    richTextInfos = new List<RichTextInfo>()
                };

                // These lists belong to the block being filled. They stay null until the first
                // word with vertices opens a block.
                List<Vector3> meshVertices = null;
                List<Vector2> meshUVs = null;
                List<Color32> meshColors = null;
                List<MaterialInfo> thisMat = null;
                List<NonCharInfo> nonCharInfos = null;
                // Starting above the limit forces the first glyph with vertices to open a new
                // block. For example, 65536 + 120 >= 65000, so the block lists are created before
                // any vertex is added.
                int currentMeshVertCount = 65536;
                int[] tris;
                Vector3[] thisVerts = null;
                Vector3 vertex = Vector3.zero;
                List<int> thisTris;
                float curLinePos = 0;
                bool haveEdge = false;
                SharpFontMeshInfo glyphData;
                int verCount;
                int meshCount;
                int vertBegin;
                bool haveWordArt;
                Color32 color;

                for (int i = 0; i < textInfo.lineInfos.Count; ++i)
                {
                    LineInfo lineInfo = textInfo.lineInfos[i];
                    // Moves the line by the alignment offset from Location. This changes the
                    // LineInfo stored in textInfo.
                    lineInfo.positionX += linePositionOffset.x;
                    lineInfo.positionY += linePositionOffset.y;
                    for (int k = 0; k < lineInfo.wordInfos.Count; ++k)
                    {
                        WordInfo wordInfo = lineInfo.wordInfos[k];
                        // Formulas and emoji are not meshed here. They are collected for
                        // CreateNonChar, and continue skips all glyph and rich-effect handling for
                        // them.
                        switch (wordInfo.charType)
                        {
                            case CharType.Char:
                                break;
                            case CharType.Formula:
                            case CharType.Emoji:
                                if (nonCharInfos == null)
                                {
                                    nonCharInfos = new List<NonCharInfo>();
                                }
                                nonCharInfos.Add(new NonCharInfo() { wordInfo = wordInfo, line = lineInfo });
                                continue;
                            default:
                                break;
                        }
                        // With a separate edge, the glyph's side triangles and vertices get their
                        // own material and colours; otherwise they share the face material.
                        haveEdge = IsSeparateEdge(textInfo, wordInfo);
                        haveWordArt = wordInfo.wordArtType != WordArtType.None;
                        glyphData = wordInfo.glyphData;
                        verCount = glyphData.verticeCount;
                        // A block is closed before this glyph when adding its vertices would reach
                        // 65000, which stays under the 65535-vertex limit of 16-bit mesh indices.
                        // For example, 64990 + 20 = 65010 closes the block. With splitWord every
                        // word starts a new block; empty blocks are dropped by the check below.
                        if ((verCount > 0 && (currentMeshVertCount + verCount) >= 65000) || textInfo.splitWord)
                        {
                            if (meshVertices != null && meshVertices.Count > 0)
                            {
                                MeshInfo thisMeshInfo = new MeshInfo()
                                {
                                    vertices = meshVertices,
                                    uvs = meshUVs,
                                    colors = meshColors,
                                    mats = thisMat
                                };
                                combineTextInfo.meshInfos.Add(thisMeshInfo);
                            }
                            // After closing a block the count restarts at 0, so this glyph's
                            // triangle indices are offset from the start of the new block.
                            currentMeshVertCount = 0;
                            meshVertices = new List<Vector3>();
                            meshUVs = new List<Vector2>();
                            meshColors = new List<Color32>();
                            thisMat = new List<MaterialInfo>();
                        }
                        // The current block is not yet in meshInfos, so its count is the index
                        // this block will get when it is stored. vertBegin is where this word's
                        // vertices start in it. RichTextInfo keeps both to find the word again
                        // after the meshes are built.
                        meshCount = combineTextInfo.meshInfos.Count;
                        vertBegin = currentMeshVertCount;
                        // Only glyphs that have vertices and are drawable characters are meshed.
                        // Spaces and line breaks still reach the rich-text step below.
                        if (verCount > 0 && IsCanCreateMesh(wordInfo.character))
                        {
                            //开始组装节点

                            //分层的话，Char暂时不支持Depth，所以应该不会出现缓存问题，后续有改动要注意
                            //判断缓存中有没有该字符的顶点信息
                            VerticePool.VerticeInfo savePointInfo;
                            // VerticePool is keyed by character, font, depth and size. On a hit
                            // the already scaled and extruded vertices are used; on a miss they
                            // are scaled and deepened here and stored for later words.
                            if (VerticePool.Get(wordInfo.character, wordInfo.fontFamilyName, wordInfo.depth, wordInfo.size, glyphData , out savePointInfo))
                            {
                                //将缓存的顶点信息赋值给 glyphData
                                glyphData.vertices = savePointInfo.vertices;
                                glyphData.depth = savePointInfo.depth;
                                glyphData.scaleFactor = savePointInfo.scaleFactor;
                            }
                            else//没有  缩放，增加
                            {
                                //缩放
                                if (glyphData.scaleFactor != wordInfo.size)
                                {
                                    // The vertices are scaled only when the glyph's current scale
                                    // differs from the wanted size. This keeps an already scaled
                                    // glyph from being scaled twice.
                                    glyphData.ScaleVertices(wordInfo.size);
                                }
                                //字母分层
                                if (wordInfo.depth > 0 && glyphData.depth != wordInfo.depth)
                                {
                                    // Depth is set only for positive depths that differ from the
                                    // glyph's current one. A zero depth keeps the depth the glyph
                                    // already has.
                                    glyphData.SetDepth(wordInfo.depth);
                                }
                                //将顶点添加进顶点池
                                VerticePool.Add(wordInfo.character, wordInfo.fontFamilyName, glyphData);
                            }
                            //拷贝顶点的值到 thisVerts
                            thisVerts = new Vector3[glyphData.vertices.Length];
                            // RotateWord rewrites the array in place. Working on a copy keeps
                            // glyphData.vertices unrotated; on a pool hit that array is the one
                            // handed out by VerticePool.
                            glyphData.vertices.CopyTo(thisVerts, 0);
                            
                            //围绕 定点 进行旋转
                            RotateWord(textInfo.textDirection, lineInfo.lineSpacing, wordInfo, thisVerts);

                            // The triangle array has up to three ranges: [0,
                            // wordArtTriangleStartIndex) for word art, up to
                            // edgeTriangleStartIndex for the face, and from there to triangleCount
                            // for the edge. Each range is added to the submesh list of its
                            // material.
                            if (haveEdge || haveWordArt)
                            {
                                tris = glyphData.triangles;
                                // A negative word-art start index means the glyph has no word-art
                                // range, so it goes through the plain face path below.
                                if (haveWordArt && glyphData.wordArtTriangleStartIndex < 0)
                                {
                                    haveWordArt = false;
                                }

                                if (haveWordArt)
                                {
                                    int wordArtCount = glyphData.wordArtTriangleStartIndex;
                                    string wordArtEdgeMatName = GetWordArtEdgeMatName(haveWordArt, wordInfo.wordArtType);
                                    // The named material is looked up in the per-build cache and
                                    // passed by ref. GetTrisByMat may create an instance, and
                                    // AddMatToList stores it so later words and blocks share it.
                                    Material wordArt = GetMatFromList(tempEdgeMat, wordArtEdgeMatName);
                                    // The bool is forced to false when the material name is not
                                    // EDGE_MAT and the rich word art type is not Filling. For a
                                    // Neon edge name this lets a gradient or texture text filling
                                    // choose the material; otherwise haveWordArt is kept and the
                                    // named material is used.
                                    thisTris = GetTrisByMat(thisMat, wordInfo.charInfo.richInfo.textFilling, textInfo, i, (wordArtEdgeMatName != StringDefine.EDGE_MAT && wordInfo.charInfo.richInfo.wordArtType != WordArtType.Filling) ? false : haveWordArt, wordArtEdgeMatName, ref wordArt, tempMainGradientMat, tempMainTextureMat);
                                    AddMatToList(tempEdgeMat, wordArt, wordArtEdgeMatName);
                                    for (int j = 0; j < wordArtCount; ++j)
                                    {
                                        // Glyph indices are local to the glyph, so they are
                                        // shifted by the number of vertices already in the block.
                                        // For example, index 3 of a glyph appended after 500
                                        // vertices becomes 503.
                                        thisTris.Add(tris[j] + currentMeshVertCount);
                                    }

                                    // For Filling, the middle range uses the main material without
                                    // word art, so the text filling applies. Other word art types
                                    // draw it with the material made for that type by
                                    // GetTrisByWordArt.
                                    if (wordInfo.charInfo.richInfo.wordArtType == WordArtType.Filling)
                                    {
                                        Material main = GetMatFromList(tempMainMat, StringDefine.TEXT_3D_MAINT);
                                        thisTris = GetTrisByMat(thisMat, wordInfo.charInfo.richInfo.textFilling, textInfo, i, false, StringDefine.TEXT_3D_MAINT, ref main, tempMainGradientMat, tempMainTextureMat);
                                        AddMatToList(tempMainMat, main, StringDefine.TEXT_3D_MAINT);
                                    }
                                    else
                                    {
                                        thisTris = GetTrisByWordArt(thisMat, textInfo.realWidth, textInfo.realHeight, wordInfo.wordArtType, tempWordArtMat);
                                    }

                                    // The face range between the word-art and edge start indices
                                    // goes into whichever list the branch above selected.
                                    for (int j = wordArtCount; j < glyphData.edgeTriangleStartIndex; ++j)
                                    {
                                        thisTris.Add(tris[j] + currentMeshVertCount);
                                    }
                                }
                                else
                                {
                                    // Without word art, the triangles before the edge start form
                                    // the face and use the main material, which a gradient or
                                    // texture text filling may replace.
                                    int mainCount = glyphData.edgeTriangleStartIndex;
                                    Material main = GetMatFromList(tempMainMat, StringDefine.TEXT_3D_MAINT);
                                    thisTris = GetTrisByMat(thisMat, wordInfo.charInfo.richInfo.textFilling, textInfo, i, haveWordArt, StringDefine.TEXT_3D_MAINT, ref main, tempMainGradientMat, tempMainTextureMat);
                                    AddMatToList(tempMainMat, main, StringDefine.TEXT_3D_MAINT);
                                    for (int j = 0; j < mainCount; ++j)
                                    {
                                        thisTris.Add(tris[j] + currentMeshVertCount);
                                    }
                                }

                                if (haveEdge)
                                {
                                    // An outline filling of any type other than None uses
                                    // EDGE_MAT, so the outline's own fill can apply. Otherwise the
                                    // edge takes the word-art edge name, which is EDGE_MAT except
                                    // for Neon word art.
                                    string wordEdgeMatName = (wordInfo.charInfo.richInfo.outlineFilling.fillingType != FillingType.None) ? StringDefine.EDGE_MAT : GetWordArtEdgeMatName(haveWordArt, wordInfo.wordArtType);
                                    //描边
                                    Material edge = GetMatFromList(tempEdgeMat, wordEdgeMatName);
                                    // The edge gets a separate triangle list from the outline
                                    // filling, and the same forcing of the word-art flag as above.
                                    List<int> edgeTris = GetTrisByMat(thisMat, wordInfo.charInfo.richInfo.outlineFilling, textInfo, i, (wordEdgeMatName != StringDefine.EDGE_MAT && wordInfo.charInfo.richInfo.wordArtType != WordArtType.Filling) ? false : haveWordArt, wordEdgeMatName, ref edge, tempEdgeGradientMat, tempEdgeTextureMat);
                                    AddMatToList(tempEdgeMat, edge, wordEdgeMatName);
                                    for (int j = glyphData.edgeTriangleStartIndex; j < glyphData.triangleCount; ++j)
                                    {
                                        edgeTris.Add(tris[j] + currentMeshVertCount);
                                    }
                                }
                                else
                                {
                                    // With no separate edge, the edge triangles are added to the
                                    // last face list, so the sides take the face material.
                                    for (int j = glyphData.edgeTriangleStartIndex; j < glyphData.triangleCount; ++j)
                                    {
                                        thisTris.Add(tris[j] + currentMeshVertCount);
                                    }
                                }
                            }
                            else
                            {
                                // Plain glyphs put every triangle into one main-material list.
                                tris = glyphData.triangles;
                                Material main = GetMatFromList(tempMainMat, StringDefine.TEXT_3D_MAINT);
                                thisTris = GetTrisByMat(thisMat, wordInfo.charInfo.richInfo.textFilling, textInfo, i, haveWordArt, StringDefine.TEXT_3D_MAINT, ref main, tempMainGradientMat, tempMainTextureMat);
                                AddMatToList(tempMainMat, main, StringDefine.TEXT_3D_MAINT);
                                for (int j = 0, max = glyphData.triangleCount; j < max; ++j)
                                {
                                    thisTris.Add(tris[j] + currentMeshVertCount);
                                }
                            }
                            //解决上下标渲染大小问题！
                            float wordSizeScale = wordInfo.isSub || wordInfo.isSup ? RichTextEffect.subSupScale : 1f;
                            // In Accumulation layout each glyph is centred across the tallest
                            // character of its line. For example, a scaled rect height of 12 and a
                            // scaled glyph width of 8 give an offset of (12 - 8) * 0.5 = 2. In
                            // other directions curLinePos stays 0.
                            if (textInfo.textDirection == TextDirection.Accumulation)
                            {                                
                                curLinePos = (lineInfo.maxLineHeightChar.rectFont.height * FlyingText.AccumulationScale - wordInfo.glyphData.width * wordInfo.scaleFactor) * 0.5f;
                            }
                            // Vertices before edgeVertIndex are face vertices. Without a separate
                            // edge every vertex counts as face, so the edge loop below adds
                            // nothing.
                            int edgeVertIndex = haveEdge ? glyphData.edgeVerticeStartIndex : verCount;
                            // Word art and hyperlinks decide the face colour first; see
                            // CalcFillingColor.
                            color = CalcFillingColor(wordInfo.hyperlinkInfo, wordInfo.charInfo.richInfo.textFilling, haveWordArt, false, default(Color32));
                            for (int j = 0; j < verCount; ++j)
                            {

                                //更新meshVertices 顶点
                                float x = (thisVerts[j].x * wordSizeScale) + wordInfo.positionX +  curLinePos  + wordInfo.meshOffset.x;
                                float y = (thisVerts[j].y * wordSizeScale) + wordInfo.positionY + wordInfo.meshOffset.y + wordInfo.verticalTextMeshOffsetY; ;

                                // The stored vertex has addPos removed. The UV below uses the
                                // position before that removal, which OffsetMeshVerticesPosition
                                // rebuilds by adding addPos back.
                                vertex.x = x - addPos.x;
                                vertex.y = y - addPos.y;
                                vertex.z = thisVerts[j].z - addPos.z;
                                meshVertices.Add(vertex);
                                // Face colours are added inside the loop and edge colours after
                                // it. Because edge vertices come after face vertices, the colour
                                // list matches the vertex list. For example, 100 vertices with the
                                // edge starting at 60 give 60 face colours and then 40 edge
                                // colours.
                                if (j < edgeVertIndex)
                                {
                                    meshColors.Add(color);
                                }
                                meshUVs.Add(GetCharUV(textInfo, wordInfo.depth, new Vector3(x, y, thisVerts[j].z), j < edgeVertIndex));
                            }

                            // Without a separate edge, vertNum is 0 and no edge colours are added,
                            // because the loop above already coloured every vertex.
                            int vertNum = haveEdge ? verCount : 0;
                            //边缘颜色
                            color = CalcFillingColor(wordInfo.hyperlinkInfo, wordInfo.charInfo.richInfo.outlineFilling, haveWordArt, true, wordInfo.outlineFilling.color);
                            for (int j = edgeVertIndex; j < vertNum; ++j)
                            {
                                meshColors.Add(color);
                            }

                            // Keeps the running count equal to the block's real vertex count,
                            // which offsets the next glyph's triangle indices and limits the block
                            // size.
                            currentMeshVertCount = meshVertices.Count;
                        }
                        else
                        {
                            // The warning is only for drawable characters whose glyph has no
                            // vertices; spaces and line breaks are skipped without it.
                            if (IsCanCreateMesh(wordInfo.character))
                            {
                                Log.LogWarning(string.Format("Can't create word {0} mesh.", wordInfo.character));
                            }
                        }

                        // Words with any rich effect are recorded, except line breaks. A space
                        // counts only when a later word on the line is not a plain space or line
                        // break. For example, in an underlined "ab  \n" the two trailing spaces
                        // get no record, so the underline stops after "b".
                        if (wordInfo.character != '\n' && (wordInfo.isBold || wordInfo.isItalic || wordInfo.isShadow || wordInfo.isUnderline || wordInfo.isStrike || wordInfo.isSub || wordInfo.isSup || wordInfo.hasHyperlink))
                        {
                            bool isEmpty = true;
                            if (wordInfo.character == ' ')
                            {
                                for (int j = k + 1; j < lineInfo.wordInfos.Count; ++j)
                                {
                                    if (lineInfo.wordInfos[j].charType == CharType.Char && (lineInfo.wordInfos[j].character == ' ' || lineInfo.wordInfos[j].character == '\n'))
                                    {
                                        continue;
                                    }
                                    isEmpty = false;
                                    break;
                                }
                            }
                            else
                            {
                                isEmpty = false;
                            }
                            if (isEmpty == false)
                            {
                                // Words without vertices are recorded too, with the current vertex
                                // count, because underline, strike and hyperlinks can cover
                                // spaces.
                                combineTextInfo.richTextInfos.Add(new RichTextInfo { meshIndex = meshCount, vertStartIndex = vertBegin, wordInfo = wordInfo, lineIndex = i });
                            }
                        }

                        // The vertex arrays are dropped after use. The later steps and
                        // UpdateObjectCombine read only verticeCount and index fields, not these
                        // arrays.
                        wordInfo.glyphData.vertices = null;
                        wordInfo.glyphData.baseVertices = null;
                    }
                }

                // The last block is stored here, since blocks are otherwise closed only when a
                // later glyph opens a new one.
                if (meshVertices != null && meshVertices.Count > 0)
                {
                    MeshInfo thisMeshInfo = new MeshInfo()
                    {
                        vertices = meshVertices,
                        uvs = meshUVs,
                        colors = meshColors,
                        mats = thisMat
                    };
                    combineTextInfo.meshInfos.Add(thisMeshInfo);
                }
                // Matches the blocks with mesh holders from the previous build, so meshs[i]
                // belongs to meshInfos[i]. The new list then replaces the stored one.
                ReuseMesh(textInfo.wordMeshObjectInfo, combineTextInfo);
                textInfo.wordMeshObjectInfo = combineTextInfo.meshs;
                // Creates one "Text n" GameObject per block under CharRoot and fills its mesh.
                CreateGameObjectAndSetMesh(charTransform, textInfo, combineTextInfo, textInfo.material, "Text");

                // The records are in build order, so their meshIndex never decreases. One cursor
                // is shared across meshes: the inner loop handles the records of mesh i and stops
                // at the first record for a later mesh, where the next pass continues.
                int richtextInfosIndex = 0;
                // Starts empty. DealRichTextEffect creates its lists on the first effect; with no
                // effects they stay null and no effect GameObjects are made.
                CombineTextInfo richtextCombineTextInfo = default(CombineTextInfo);
                for (int i = 0; i < combineTextInfo.meshs.Count; ++i)//循环mesh
                {
                    if (combineTextInfo.richTextInfos.Count > 0)
                    {
                        //工具效果
                        Vector3[] allNormals = null;
                        Vector3[] allVerts = null;
                        for (; richtextInfosIndex < combineTextInfo.richTextInfos.Count; ++richtextInfosIndex)
                        {
                            RichTextInfo richTextInfo = combineTextInfo.richTextInfos[richtextInfosIndex];
                            if (richTextInfo.meshIndex == i)
                            {
                                WordInfo wordInfo = richTextInfo.wordInfo;
                                bool isNoGlyph = wordInfo.glyphData.verticeCount <= 0;

                                if ((wordInfo.isBold || wordInfo.isItalic || wordInfo.isSub || wordInfo.isSup) && !isNoGlyph)
                                {
                                    // Mesh.vertices and Mesh.normals return copies, so each is
                                    // read once per mesh, edited as an array by every record of
                                    // that mesh, and written back after the record loop.
                                    if (allNormals == null)
                                    {
                                        allNormals = combineTextInfo.meshs[i].mesh.normals;
                                    }
                                    if (allVerts == null)
                                    {
                                        allVerts = combineTextInfo.meshs[i].mesh.vertices;
                                    }
                                }

                                // Bold, italic, sub and sup change only the glyph's own vertices,
                                // so characters without a mesh are skipped.
                                if (IsCanCreateMesh(wordInfo.character))
                                {
                                    //粗体
                                    if (wordInfo.isBold && !isNoGlyph)
                                    {
                                        RichTextEffect.Bold(allVerts, allNormals, richTextInfo.vertStartIndex, textInfo, wordInfo);
                                    }
                                    //斜体
                                    if (wordInfo.isItalic && !isNoGlyph)
                                    {
                                        RichTextEffect.Italic(allVerts, richTextInfo.vertStartIndex, textInfo, wordInfo);
                                    }
                                    //下标
                                    if (wordInfo.isSub && !isNoGlyph)
                                    {
                                        RichTextEffect.DownWord(allVerts, richTextInfo.vertStartIndex, FlyingText.IsVertical(textInfo.textDirection), wordInfo);
                                    }
                                    //上标
                                    if (wordInfo.isSup && !isNoGlyph)
                                    {
                                        RichTextEffect.UpWord(allVerts, richTextInfo.vertStartIndex, FlyingText.IsVertical(textInfo.textDirection), wordInfo);
                                    }
                                }


                                // Underline, strike, shadow and hyperlinks add new geometry to the
                                // effect blocks instead of changing the glyph.
                                if (wordInfo.isUnderline || wordInfo.isStrike || wordInfo.isShadow || wordInfo.hasHyperlink)
                                {
                                    Vector3[] vertices;
                                    int[] triangles;
                                    Color32[] colors;
                                    if (wordInfo.isUnderline || wordInfo.hasHyperlink)
                                    {
                                        // Decides whether this sup word's underline is drawn at
                                        // sup height, by looking at its underlined neighbours.
                                        bool underlineIsSup = IsUnderLineHaveSup(combineTextInfo,richtextInfosIndex, wordInfo);
                                        int[] edgeTriangles;
                                        int[] wordArtTriangles;
                                        DealUnderStrikeline(textInfo, richTextInfo, true, underlineIsSup, out vertices, out triangles, out edgeTriangles, out wordArtTriangles, out colors);
                                        // The vertex count is stored so that UpdateObjectCombine
                                        // knows how many effect vertices belong to this word.
                                        wordInfo.richEffectVerticeCount[RichTextTagType.Underline] = vertices.Length;
                                        DealRichTextEffect(textInfo, addPos, ref richtextCombineTextInfo, richTextInfo, vertices, triangles, edgeTriangles, wordArtTriangles, colors, true);
                                    }

                                    if (wordInfo.isStrike)
                                    {
                                        int[] edgeTriangles;
                                        int[] wordArtTriangles;
                                        DealUnderStrikeline(textInfo, richTextInfo, false, false, out vertices, out triangles, out edgeTriangles, out wordArtTriangles, out colors);
                                        wordInfo.richEffectVerticeCount[RichTextTagType.Strike] = vertices.Length;
                                        DealRichTextEffect(textInfo, addPos, ref richtextCombineTextInfo, richTextInfo, vertices, triangles, edgeTriangles, wordArtTriangles, colors, true);
                                    }

                                    if (wordInfo.isShadow && IsCanCreateMesh(wordInfo.character))
                                    {
                                        if (wordInfo.isShadow && !isNoGlyph)
                                        {
                                            // The shadow copies the glyph's vertices after bold,
                                            // italic and sub/sup were applied above, so it follows
                                            // the altered shape. These vertices already have the
                                            // word position and addPos in them, which is why
                                            // addPosition is false below.
                                            int startIndex = richTextInfo.vertStartIndex;
                                            if (allVerts == null)
                                            {
                                                allVerts = combineTextInfo.meshs[i].mesh.vertices;
                                            }
                                            //点的偏移和复制
                                            Vector3[] wordVerts = new Vector3[wordInfo.glyphData.verticeCount];
                                            for (int j = 0; j < wordVerts.Length; ++j)
                                            {
                                                wordVerts[j] = allVerts[startIndex++];
                                            }

                                            RichTextEffect.Shadow(wordInfo, wordVerts, out triangles, out colors);
                                            wordInfo.richEffectVerticeCount[RichTextTagType.Shadow] = wordVerts.Length;
                                            DealRichTextEffect(textInfo, addPos, ref richtextCombineTextInfo, richTextInfo, wordVerts, triangles, null, null, colors, false);
                                        }
                                    }
                                }
                            }
                            else if (richTextInfo.meshIndex > i)
                            {
                                break;
                            }
                        }
                        // The edited copies are written back once per mesh, after all of its
                        // records are done.
                        if (allNormals != null)
                        {
                            combineTextInfo.meshs[i].mesh.normals = allNormals;
                        }
                        if (allVerts != null)
                        {
                            combineTextInfo.meshs[i].mesh.vertices = allVerts;
                        }
                    }
                }

                // The effect blocks go through the same reuse as the glyph blocks and become
                // "RichEffect n" objects under EffectRoot.
                ReuseMesh(textInfo.richEffectMeshObjectInfo, richtextCombineTextInfo);
                textInfo.richEffectMeshObjectInfo = richtextCombineTextInfo.meshs;
                CreateGameObjectAndSetMesh(effectTransform, textInfo, richtextCombineTextInfo, textInfo.richEffectMaterial, "RichEffect");
                // Number labels are rebuilt on every build; CreateTextNumber removes any old
                // TextNumberRoot first.
                textInfo.textNumberObj = CreateTextNumber(textInfo);
                if (textInfo.textNumberObj != null)
                {
                    textInfo.textNumberObj.transform.SetParent(textTransform, false);
                }

                // Formula and emoji quads are built last and placed under TextRoot as NonCharRoot.
                var nonCharObject = CreateNonChar(textInfo, nonCharInfos);
                if (nonCharObject != null)
                {
                    nonCharObject.transform.SetParent(textTransform, false);
                }

                if (addComponent)
                {
                     PriviZo.FlyingText3D.FlyingText.CalcBoxCollider(textInfo);
                }

                // Applies the tag and layer to the root object as well.
                Tools.SetTagLayer(goParent);
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }
            finally
            {
                // Runs even after an exception. The temp materials are cleared so that sharing
                // stays within one build. A nested build from CreateTextNumber also clears them,
                // so later lookups in the outer build start from empty caches. UnloadUnusedAssets
                // frees assets that nothing references any more.
                ClearTempMat();
                GradientTexturePool.Clear();
                TexturePool.RefreshTexturePool();
                Resources.UnloadUnusedAssets();
            }

            return goParent;
        }

        /// <summary>
        /// Data for one group of meshes. meshInfos and meshs share indices, and richTextInfos lists
        /// words whose effects are applied after the meshes are built.
        /// </summary>
        struct CombineTextInfo
        {
            public List<MeshInfo> meshInfos;
            public List<TextObjectInfo.MeshObjectInfo> meshs;
            public List<RichTextInfo> richTextInfos;
        }

        /// <summary>
        /// Vertex data of one block. Each entry in mats becomes one submesh with its own material
        /// and triangle list.
        /// </summary>
        struct MeshInfo
        {
            public List<Vector3> vertices;
            public List<Vector2> uvs;
            public List<Color32> colors;
            public List<MaterialInfo> mats;
        }

        /// <summary>
        /// Used two ways: in MeshInfo.mats it pairs a material with its submesh triangles, and in
        /// the temp lists it pairs a material with the pool path it came from.
        /// </summary>
        struct MaterialInfo
        {
            public Material mat;
            public List<int> tris;
            public string matPath;
        }

        /// <summary>
        /// Locates a word inside a built block: meshIndex is the block and vertStartIndex is its
        /// first vertex.
        /// </summary>
        struct RichTextInfo
        {
            public WordInfo wordInfo;
            public int meshIndex;
            public int vertStartIndex;
            /// <summary>
            /// Line index of the word, used for per-line gradient and texture materials and for the
            /// tallest character of the line when building underlines.
            /// </summary>
            public int lineIndex;
        }

        /// <summary>
        /// A formula or emoji word and its line, kept for CreateNonChar.
        /// </summary>
        struct NonCharInfo
        {
            public WordInfo wordInfo;
            public LineInfo line;
        }

        /// <summary>
        /// Per-build material caches. The main and edge lists are keyed by pool path, word art by
        /// type, and the gradient and texture dictionaries by fill value together with the line
        /// index. ClearTempMat empties them when a build ends.
        /// </summary>
        static List<MaterialInfo> tempMainMat = new List<MaterialInfo>();
        static List<MaterialInfo> tempEdgeMat = new List<MaterialInfo>();
        static Dictionary<WordArtType, Material> tempWordArtMat = new Dictionary<WordArtType, Material>();
        static Dictionary<GradientColor, LineMaterialInfo> tempMainGradientMat = new Dictionary<GradientColor, LineMaterialInfo>();
        static Dictionary<GradientColor, LineMaterialInfo> tempEdgeGradientMat = new Dictionary<GradientColor, LineMaterialInfo>();
        static Dictionary<FillingTexture, LineMaterialInfo> tempMainTextureMat = new Dictionary<FillingTexture, LineMaterialInfo>();
        static Dictionary<FillingTexture, LineMaterialInfo> tempEdgeTextureMat = new Dictionary<FillingTexture, LineMaterialInfo>();
        /// <summary>
        /// A cached fill material. With repeat false it is reused only for the same line; with
        /// repeat true any line can use it.
        /// </summary>
        struct LineMaterialInfo
        {
            public int lineIndex;
            public Material mat;
            public bool repeat;
        }

        static void ClearTempMat()
        {
            tempMainMat.Clear();
            tempEdgeMat.Clear();
            tempWordArtMat.Clear();
            tempMainGradientMat.Clear();
            tempEdgeGradientMat.Clear();
            tempMainTextureMat.Clear();
            tempEdgeTextureMat.Clear();
        }

        /// <summary>
        /// Gives each new block a mesh holder: old entry i is cleared and reused, and blocks beyond
        /// the old count get new holders. Surplus old holders are destroyed and removed from the
        /// old list. For example, 3 old and 2 new reuses holders 0 and 1 and destroys holder 2. A
        /// null old list means every holder is new.
        /// </summary>
        static void ReuseMesh(List<TextObjectInfo.MeshObjectInfo> wordMeshObjectInfo, CombineTextInfo combineTextInfo)
        {
            int i = 0;
            if (wordMeshObjectInfo == null)
            {
                wordMeshObjectInfo = new List<TextObjectInfo.MeshObjectInfo>();
            }

            if (combineTextInfo.meshInfos != null)
            {
                for (; i < combineTextInfo.meshInfos.Count; ++i)
                {
                    if (wordMeshObjectInfo.Count > i)
                    {
                        TextObjectInfo.MeshObjectInfo meshObjectInfo = wordMeshObjectInfo[i];
                        meshObjectInfo.DoMeshClear();
                        combineTextInfo.meshs.Add(wordMeshObjectInfo[i]);
                    }
                    else
                    {
                        combineTextInfo.meshs.Add(new TextObjectInfo.MeshObjectInfo().Init());
                    }
                }
            }
            // i is now the new block count, so every old holder from there on is destroyed; with
            // no new blocks, all of them are.
            while (i < wordMeshObjectInfo.Count)
            {
                TextObjectInfo.MeshObjectInfo meshObjectInfo = wordMeshObjectInfo[i];
                meshObjectInfo.Destroy();
                wordMeshObjectInfo.RemoveAt(i);
            }
            wordMeshObjectInfo = combineTextInfo.meshs;
        }

        /// <summary>
        /// Creates one GameObject with MeshFilter and MeshRenderer per block, named like "Text 1".
        /// Vertices are set before SetTriangles, since Unity checks triangle indices against the
        /// vertex count. Normals are recalculated here; the bold step reads them later. Returns
        /// with nothing done when there are no mesh holders.
        /// </summary>
        static void CreateGameObjectAndSetMesh(Transform goParent, TextObjectInfo textInfo, CombineTextInfo combineTextInfo, Material defaultMaterial, string gameObjectName)
        {
            if (combineTextInfo.meshs == null)
            {
                return;
            }
            Material[] mats;
            TextObjectInfo.MeshObjectInfo meshObjectInfo;
            for (int i = 0; i < combineTextInfo.meshs.Count; ++i)
            {
                meshObjectInfo = combineTextInfo.meshs[i];
                meshObjectInfo.mesh.vertices = combineTextInfo.meshInfos[i].vertices.ToArray();
                meshObjectInfo.mesh.uv = combineTextInfo.meshInfos[i].uvs.ToArray();
                meshObjectInfo.mesh.colors32 = combineTextInfo.meshInfos[i].colors.ToArray();
                int subMeshCount = combineTextInfo.meshInfos[i].mats.Count;
                mats = new Material[subMeshCount];
                // One submesh per material entry; mats[j] is drawn with the triangles of submesh
                // j.
                meshObjectInfo.mesh.subMeshCount = subMeshCount;
                for (int j = 0; j < subMeshCount; ++j)
                {
                    meshObjectInfo.mesh.SetTriangles(combineTextInfo.meshInfos[i].mats[j].tris.ToArray(), j);
                    mats[j] = combineTextInfo.meshInfos[i].mats[j].mat;
                }

                meshObjectInfo.mesh.RecalculateBounds();
                meshObjectInfo.mesh.RecalculateNormals();
                GameObject thisGameObject = new GameObject(string.Format("{0} {1}", gameObjectName, i + 1), typeof(MeshFilter), typeof(MeshRenderer));
                thisGameObject.GetComponent<MeshFilter>().mesh = meshObjectInfo.mesh;
                MeshRenderer renderer = thisGameObject.GetComponent<MeshRenderer>();
                renderer.receiveShadows = Text3DSetting.ReceiveShadows;
                renderer.materials = mats;
                thisGameObject.transform.SetParent(goParent, false);
                Tools.SetTagLayer(thisGameObject);
            }
        }

        /// <summary>
        /// Moves an existing text to a new layout without rebuilding meshes. The attribute is
        /// converted again and addPos recomputed, then new and old words are walked in order and
        /// their vertices shifted in the existing glyph, effect and non-char meshes, with UVs
        /// rebuilt. Because matching is by order, the new layout must have the same glyphs and
        /// effects in the same order as the build that made the meshes. Without a previous layout,
        /// it runs a full build.
        /// </summary>
        public static GameObject UpdateObjectCombine(GameObject goParent, string text, Attribute txtAttribute)
        {
            TextObjectInfo textInfo = goParent.GetComponent<TextObjectInfo>();
            if (textInfo == null)
            {
                textInfo = goParent.AddComponent<TextObjectInfo>();
            }

            // A copy of the old line list, taken before the new attribute is applied; it gives the
            // old word positions to compare against.
            List<LineInfo> lineInfos = textInfo.lineInfos == null ? null : new List<LineInfo>(textInfo.lineInfos);
            if (lineInfos == null)
            {
                return GetObjectCombine(goParent, text, txtAttribute);
            }

            // Conversion runs without TryIndent here, so sizes are not shrunk again.
            Vector3 oldPosition = textInfo.addPos;
            TextDataConversionUtility.Conversion(ref txtAttribute);
            textInfo.attribute = txtAttribute;

            Vector3 addPos;
            Vector2 linePositionOffset;
            Location(textInfo, out addPos, out linePositionOffset);
            textInfo.addPos = addPos;
            // Stored vertices have addPos subtracted, so a change of anchor offset moves them by
            // old minus new. For example, an old addPos.x of 5 and a new one of 8 give -3: a
            // vertex stored as p - 5 becomes p - 8.
            Vector3 deltaPosition = -(addPos - oldPosition);

            // Cursors into the old data. The old line and word indices only move forward. The char
            // and effect meshes each keep a mesh index (-1 means none loaded), a vertex index and
            // cached arrays, which are written back when the cursor moves on and once more at the
            // end.
            int oldLineIndex = 0;
            int oldWordIndex = 0;
            int oldCharVertIndex = 0;
            int oldCharMeshIndex = -1;
            Mesh oldCharMesh = null;
            Vector3[] oldCharMeshVerts = null;
            Vector2[] oldCharMeshUV = null;
            int oldEffectVertIndex = 0;
            int oldEffectMeshIndex = -1;
            Mesh oldEffectMesh = null;
            Vector3[] oldEffectVerts = null;
            Vector2[] oldEffectUV = null;

            // NonCharRoot children are visited in the order CreateNonChar made them, which is the
            // order of formula and emoji words in the layout.
            Transform nonCharTransform = goParent.transform.Find(TextRoot).Find(NonCharRoot);
            int nonCharIndex = 0;
            for (int i = 0; i < textInfo.lineInfos.Count; ++i)
            {
                LineInfo newLineInfo = textInfo.lineInfos[i];
                newLineInfo.positionX += linePositionOffset.x;
                newLineInfo.positionY += linePositionOffset.y;
                for (int j = 0; j < newLineInfo.wordInfos.Count; ++j)
                {
                    WordInfo newWordInfo = newLineInfo.wordInfos[j];
                    bool paired = false;
                    // For each new word the old words are scanned from the cursor. Each plain-char
                    // old word visited moves the char-mesh cursor by the new word's vertex count
                    // when the new word is drawable, and an equal word index ends the scan. A
                    // non-char old word ends the scan at once.
                    for (; oldLineIndex < lineInfos.Count; ++oldLineIndex)
                    {
                        LineInfo oldLineInfo = lineInfos[oldLineIndex];
                        for (; oldWordIndex < oldLineInfo.wordInfos.Count; ++oldWordIndex)
                        {
                            WordInfo oldWordInfo = oldLineInfo.wordInfos[oldWordIndex];
                            if (oldWordInfo.charType == CharType.Char)
                            {
                                if (IsCanCreateMesh(newWordInfo.character))
                                {
                                    // With a separate edge only vertices before the edge start get
                                    // face UVs. addPos is passed as the UV origin to rebuild the
                                    // pre-anchor positions that GetCharUV expects.
                                    OffsetMeshVerticesPosition(textInfo, textInfo.wordMeshObjectInfo, newWordInfo, oldWordInfo, newWordInfo.glyphData.verticeCount, IsSeparateEdge(textInfo, newWordInfo) ? newWordInfo.glyphData.edgeVerticeStartIndex : newWordInfo.glyphData.verticeCount, addPos, deltaPosition, ref oldCharVertIndex, ref oldCharMeshIndex, ref oldCharMesh, ref oldCharMeshVerts, ref oldCharMeshUV);
                                }
                                if (oldWordInfo.index == newWordInfo.index)
                                {
                                    // The effect vertex counts stored by the full build are
                                    // carried over to the new word, so later updates can find its
                                    // effect vertices again.
                                    newWordInfo.richEffectVerticeCount = oldWordInfo.richEffectVerticeCount;
                                    if (newWordInfo.isUnderline || newWordInfo.hasHyperlink)
                                    {
                                        int vertCount;
                                        newWordInfo.richEffectVerticeCount.TryGetValue(RichTextTagType.Underline, out vertCount);
                                        // Underline and strike vertices got their UVs before
                                        // addPos was removed, so addPos is again the UV origin. A
                                        // missing count reads as 0 and moves nothing.
                                        OffsetMeshVerticesPosition(textInfo, textInfo.richEffectMeshObjectInfo, newWordInfo, oldWordInfo, vertCount, vertCount, addPos, deltaPosition, ref oldEffectVertIndex, ref oldEffectMeshIndex, ref oldEffectMesh, ref oldEffectVerts, ref oldEffectUV);
                                    }

                                    if (newWordInfo.isStrike)
                                    {
                                        int vertCount;
                                        newWordInfo.richEffectVerticeCount.TryGetValue(RichTextTagType.Strike, out vertCount);
                                        OffsetMeshVerticesPosition(textInfo, textInfo.richEffectMeshObjectInfo, newWordInfo, oldWordInfo, vertCount, vertCount, addPos, deltaPosition, ref oldEffectVertIndex, ref oldEffectMeshIndex, ref oldEffectMesh, ref oldEffectVerts, ref oldEffectUV);
                                    }
                                    if (newWordInfo.isShadow && IsCanCreateMesh(newWordInfo.character))
                                    {
                                        int vertCount;
                                        newWordInfo.richEffectVerticeCount.TryGetValue(RichTextTagType.Shadow, out vertCount);
                                        // Shadow UVs were computed from positions that already had
                                        // addPos removed, so the UV origin is zero.
                                        OffsetMeshVerticesPosition(textInfo, textInfo.richEffectMeshObjectInfo, newWordInfo, oldWordInfo, vertCount, vertCount, Vector3.zero, deltaPosition, ref oldEffectVertIndex, ref oldEffectMeshIndex, ref oldEffectMesh, ref oldEffectVerts, ref oldEffectUV);
                                    }
                                    paired = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (nonCharTransform != null)
                                {
                                    Transform child = nonCharTransform.GetChild(nonCharIndex++);
                                    MeshFilter meshFilter = child.GetComponent<MeshFilter>();
                                    Vector3[] nonCharverts = meshFilter.mesh.vertices;
                                    // A whole formula or emoji quad moves by its word's position
                                    // change plus the anchor change.
                                    Vector3 delta = new Vector3(newWordInfo.positionX - oldWordInfo.positionX, newWordInfo.positionY - oldWordInfo.positionY, 0) + deltaPosition;
                                    for (int k = 0; k < nonCharverts.Length; ++k)
                                    {
                                        nonCharverts[k] += delta;
                                    }
                                    meshFilter.mesh.vertices = nonCharverts;
                                }
                                paired = true;
                                break;
                            }
                        }
                        // A paired word moves the cursor past the old word and ends the search.
                        // Otherwise the old line is used up, so the word index restarts at 0 and
                        // the next old line is searched.
                        if (paired)
                        {
                            ++oldWordIndex;
                            break;
                        }
                        oldWordIndex = 0;
                    }
                }
            }
            // Writes back the last loaded meshes, which the cursor never moved past.
            if (oldCharMeshVerts != null && oldCharMeshVerts.Length > 0)
            {
                oldCharMesh.vertices = oldCharMeshVerts;
                oldCharMesh.uv = oldCharMeshUV;
                oldCharMesh.RecalculateBounds();
            }
            if (oldEffectVerts != null && oldEffectVerts.Length > 0)
            {
                oldEffectMesh.vertices = oldEffectVerts;
                oldEffectMesh.uv = oldEffectUV;
                oldEffectMesh.RecalculateBounds();
            }
            if (textInfo.textNumberObj != null)
            {
                // DestroyImmediate removes the old labels at once, so the Find in CreateTextNumber
                // does not meet them again.
                UnityEngine.Object.DestroyImmediate(textInfo.textNumberObj);
                textInfo.textNumberObj = null;
                Resources.UnloadUnusedAssets();
            }
            textInfo.textNumberObj = CreateTextNumber(textInfo);
            if (textInfo.textNumberObj != null)
            {
                textInfo.textNumberObj.transform.SetParent(goParent.transform.Find(TextRoot), false);
            }
            PriviZo.FlyingText3D.FlyingText.CalcBoxCollider(textInfo);
            return goParent;
        }

        /// <summary>
        /// The values of a numbered line that are needed to place its label after it has been
        /// built.
        /// </summary>
        struct GenerateTextNumberInfo
        {
            public GameObject textNumberObj;
            public WordInfo wordInfo;
            public float lineHeight;
            public float lineMaxWidth;
            public int columnIndex;
            public int paragraphIndex;
            public float paddingTop;
            public float paddingBottom;
            public float textNumberWidth;
            public float linePositionX;
            public float linePositionY;
            public float currentLineMin;
            public float paddingLeft;
            public float lineLeftEmpty;
        }

        /// <summary>
        /// Builds the paragraph number labels. For each line with a number type, the label string
        /// is built as its own text by a nested GetObjectCombine call with a changed copy of the
        /// settings, then its vertices are moved next to the line. Returns a new TextNumberRoot
        /// holding all labels, or null when no line is numbered; the caller sets its parent.
        /// </summary>
        static GameObject CreateTextNumber(TextObjectInfo textInfo)
        {
            if (textInfo != null)
            {
                // An old TextNumberRoot is detached before its deferred Destroy, so the new one is
                // the only child with that name.
                Transform oldNumberTrans = textInfo.transform.Find(TextRoot).Find(TextNumberRoot);
                if (oldNumberTrans != null)
                {
                    oldNumberTrans.SetParent(null);
                    UnityEngine.Object.Destroy(oldNumberTrans.gameObject);
                }

                List<GenerateTextNumberInfo> generateTextNumberInfos = new List<GenerateTextNumberInfo>();
                bool hasTextNumber = false;
                Attribute attribute = textInfo.attribute;
                for (int i = 0; i < textInfo.lineInfos.Count; ++i)
                {
                    LineInfo lineInfo = textInfo.lineInfos[i];
                    if (lineInfo.numberType != TextNumberType.None)
                    {
                        // The shared label settings are applied once, on the first numbered line:
                        // no box extent across lines, unlimited line width, adaption by word,
                        // default rich values and MiddleRight anchor. Later labels only change
                        // colour, size, font, depth and paragraph.
                        if (!hasTextNumber)
                        {
                            attribute.material = textInfo.attribute.material;
                            attribute.richEffectMaterial = textInfo.attribute.richEffectMaterial;
                            attribute.edgeMaterial = textInfo.attribute.edgeMaterial;
                            if (FlyingText.IsVertical(textInfo.textDirection))
                            {
                                attribute.textWidth = 0;
                            }
                            else
                            {
                                attribute.textHeight = 0;
                            }
                            attribute.splitWord = false;
                            attribute.isInfinityLineWidth = true;
                            attribute.textAdaption = TextAdaption.AdaptionByWord;
                            attribute.paragraphInfo = new List<IParagraph>();
                            attribute.richInfo.SetDefautValue();
                            attribute.richInfo.color = new Color32(0, 0, 0, 255);
                            attribute.anchor = TextAnchor.MiddleRight;
                            // The extend object is cloned so that zeroing paddingLeft does not
                            // change the parent's paragraph settings.
                            attribute.paragraphExtend = attribute.paragraphExtend.Clone() as IParagraphExtend;
                            attribute.paragraphExtend.paddingLeft = 0;
                            hasTextNumber = true;
                        }
                        attribute.richInfo.color = lineInfo.numberColor;

                        WordInfo firstWordInfo = null;
                        // The label takes size, font and depth from the first word of its line. An
                        // empty line falls back to the text's own values with a warning.
                        if (lineInfo.wordInfos.Count > 0)
                        {
                            firstWordInfo = lineInfo.wordInfos[0];
                            attribute.richInfo.size = firstWordInfo.size;
                            attribute.richInfo.fontFamilyName = firstWordInfo.fontFamilyName;
                            attribute.richInfo.depth = firstWordInfo.depth;
                        }
                        else
                        {
                            Log.LogWarning(string.Format("Create Text Number: Line {0} haven't word info.", i));
                            attribute.richInfo.size = textInfo.fontSize;
                            attribute.richInfo.fontFamilyName = textInfo.fontFamilyName;
                            attribute.richInfo.depth = textInfo.depth;
                        }
                        // The label's paragraph copies the line's paragraph with numbering
                        // switched off, no left padding and left justify, and receives the label
                        // characters below.
                        if (firstWordInfo != null)
                        {
                            IParagraph paragraph = textInfo.paragraphInfo[lineInfo.paragraphIndex];
                            attribute.paragraphInfo = new List<IParagraph>();
                            var pg = new Paragraph();
                            pg.CopyAttributeFrom(paragraph);
                            pg.textNumberInfo.NumberType = TextNumberType.None;
                            pg.paragraphExtend.numberType = TextNumberType.None;
                            pg.paragraphExtend.paddingLeft = 0;
                            pg.paragraphExtend.justify = Justify.Left;
                            attribute.paragraphInfo.Add(pg);

                            // Each character of the label string becomes a plain Char with reset
                            // rich info and no hyperlink. Project numbers keep the first word's
                            // bold, italic, shadow and strike; other numbers keep only shadow and
                            // strike.
                            for (int j = 0; j < lineInfo.textNumberStr.Length; ++j)
                            {
                                ICharInfo charinfo = (ICharInfo)firstWordInfo.charInfo.Clone();
                                charinfo.charStr = lineInfo.textNumberStr[j];
                                charinfo.charType = CharType.Char;
                                charinfo.ResetRichInfo();
                                charinfo.hyperlinkInfo = null;
                                charinfo.richInfo.size = firstWordInfo.size;
                                charinfo.richInfo.fontFamilyName = firstWordInfo.fontFamilyName;
                                if (lineInfo.isProjectNumber)
                                {
                                    charinfo.richInfo.isBold = firstWordInfo.isBold;
                                    charinfo.richInfo.isItalic = firstWordInfo.isItalic;
                                    charinfo.richInfo.isShadow = firstWordInfo.isShadow;
                                    charinfo.richInfo.isStrike = firstWordInfo.isStrike;
                                }
                                else
                                {
                                    charinfo.richInfo.isShadow = firstWordInfo.isShadow;
                                    charinfo.richInfo.isStrike = firstWordInfo.isStrike;
                                }
                                pg.InsertCharInfo(charinfo, pg.charCount);
                            }
                        }

                        // The nested build makes a separate root without a collider. It is renamed
                        // after the label string and later moved under TextNumberRoot.
                        var goNumber = GetObjectCombine(null, lineInfo.textNumberStr, attribute, false);
                        goNumber.name = lineInfo.textNumberStr;
                        generateTextNumberInfos.Add(new GenerateTextNumberInfo
                        {
                            textNumberObj = goNumber,
                            wordInfo = firstWordInfo,
                            lineHeight = lineInfo.height,
                            lineMaxWidth = lineInfo.lineMaxWidth,
                            columnIndex = lineInfo.columnIndex,
                            paragraphIndex = lineInfo.paragraphIndex,
                            paddingTop = lineInfo.paddingTop,
                            paddingBottom = lineInfo.paddingBottom,
                            textNumberWidth = lineInfo.textNumberWidth,
                            linePositionX = lineInfo.positionX,
                            linePositionY = lineInfo.positionY,
                            currentLineMin = lineInfo.currentLineMin,
                            paddingLeft = lineInfo.paddingLeft,
                            lineLeftEmpty = lineInfo.lineLeftEmpty
                        });
                    }
                }
                if (generateTextNumberInfos.Count > 0)
                {
                    GameObject textNumber = new GameObject(TextNumberRoot);
                    Tools.SetTagLayer(textNumber);
                    for (int i = 0; i < generateTextNumberInfos.Count; ++i)
                    {
                        GenerateTextNumberInfo generateTextNumberInfo = generateTextNumberInfos[i];
                        generateTextNumberInfo.textNumberObj.transform.SetParent(textNumber.transform, false);
                        var goNumberInfo = generateTextNumberInfo.textNumberObj.GetComponent<TextObjectInfo>();
                        float x = 0;
                        float y = 0;
                        // charWidth is half the font's glyph box width scaled to the word. For
                        // example, a box width of 2 and a scaleFactor of 5 give 2 * 5 * 0.5 = 5.
                        var numberFont = FlyingText.GetFont(generateTextNumberInfo.wordInfo.fontFamilyName, true);
                        var charWidth = (numberFont.fontXMax - numberFont.fontXMin) * generateTextNumberInfo.wordInfo.scaleFactor * 0.5f;
                        switch (textInfo.textDirection)
                        {
                            case TextDirection.Horizontal:
                                {
                                    // Horizontal labels end half a charWidth before the line
                                    // start. For example, linePositionX 100, label width 30 and
                                    // charWidth 10 give x = 100 - 30 - 5 = 65. y lifts the label
                                    // by its height less its first line's minimum.
                                    x = generateTextNumberInfo.linePositionX - goNumberInfo.realWidth;
                                    x -= charWidth * 0.5f;
                                    y = goNumberInfo.realHeight - goNumberInfo.lineInfos[0].currentLineMin;
                                }
                                break;
                            case TextDirection.Vertical:
                            case TextDirection.Rotate90:
                            case TextDirection.Accumulation:
                                {
                                    // In vertical layouts x follows the line position plus the
                                    // label height and half a charWidth, and y centres the label's
                                    // width within the line height. For example, a line height of
                                    // 40 and a label width of 20 give y = 10.
                                    x = generateTextNumberInfo.linePositionY + goNumberInfo.realHeight;
                                    x += charWidth * 0.5f;
                                    y += (generateTextNumberInfo.lineHeight - goNumberInfo.realWidth) * 0.5f;
                                }
                                break;
                            case TextDirection.Rotate270:
                                {
                                    // Rotate270 columns run upward, so the number ends below the line start.
                                    x = generateTextNumberInfo.linePositionY - charWidth * 0.5f;
                                    y += (generateTextNumberInfo.lineHeight - goNumberInfo.realWidth) * 0.5f;
                                }
                                break;
                            default:
                                {
                                    // Other directions place the label by column: column index
                                    // times (line width plus column gap), then the left padding
                                    // and empty space, less charWidth and the label height.
                                    x = generateTextNumberInfo.columnIndex * (generateTextNumberInfo.lineMaxWidth + textInfo.columnInterval);
                                    x += -charWidth + generateTextNumberInfo.paddingLeft + generateTextNumberInfo.lineLeftEmpty - goNumberInfo.realHeight;
                                }
                                break;
                        }
                        //下划线等需要偏移编号宽度的一半，加上空格的偏移
                        float paddingLeft = charWidth * 0.5f;
                        // With first-line or hanging indent, a measurement wider than the number
                        // moves the label back by the difference and adds it to the gap. For
                        // example, a measurement of 40 and a number width of 25 give delta 15:
                        // horizontal x goes down by 15 and the gap grows by 15.
                        switch (textInfo.paragraphInfo[generateTextNumberInfo.paragraphIndex].paragraphExtend.specialFormatType)
                        {
                            case SpecialFormat.FirstLineIndent:
                            case SpecialFormat.HangingIndent:
                                var delta = 0f;
                                if (textInfo.paragraphInfo[generateTextNumberInfo.paragraphIndex].paragraphExtend.measurementsValue > generateTextNumberInfo.textNumberWidth)
                                {
                                    delta = textInfo.paragraphInfo[generateTextNumberInfo.paragraphIndex].paragraphExtend.measurementsValue - generateTextNumberInfo.textNumberWidth;
                                }
                                switch (textInfo.textDirection)
                                {
                                    case TextDirection.Horizontal:
                                    case TextDirection.Rotate270:
                                        x -= delta;
                                        break;
                                    case TextDirection.Vertical:
                                    case TextDirection.Rotate90:
                                    case TextDirection.Accumulation:
                                        x += delta;
                                        break;
                                }
                                paddingLeft += delta;
                                break;
                        }

                        //编号下划线添加
                        if (generateTextNumberInfo.wordInfo.isStrike && paddingLeft > 0 && textInfo.textDirection != TextDirection.Accumulation)
                        {
                            var richInfo = new RichTextInfo();
                            richInfo.wordInfo = generateTextNumberInfo.wordInfo.Clone() as WordInfo;
                            switch (textInfo.textDirection)
                            {
                                case TextDirection.Horizontal:
                                    richInfo.wordInfo.positionX -= paddingLeft;
                                    richInfo.wordInfo.width = paddingLeft;
                                    break;
                                case TextDirection.Vertical:
                                    richInfo.wordInfo.positionY += richInfo.wordInfo.width;
                                    richInfo.wordInfo.width = paddingLeft;
                                    break;
                                case TextDirection.Rotate90:
                                    richInfo.wordInfo.positionY += richInfo.wordInfo.width;
                                    richInfo.wordInfo.width = paddingLeft;
                                    break;
                                case TextDirection.Rotate270:
                                    richInfo.wordInfo.positionY -= paddingLeft;
                                    richInfo.wordInfo.width = paddingLeft;
                                    break;
                            }
                            richInfo.meshIndex = 0;
                            richInfo.vertStartIndex = 0;
                            richInfo.lineIndex = 0;
                            // A fresh empty CombineTextInfo, so DealRichTextEffect starts new
                            // lists. ReuseMesh with a null list then makes new mesh holders for
                            // every block.
                            CombineTextInfo ctinfo = default(CombineTextInfo);
                            Vector3[] vertices;
                            int[] triangles;
                            int[] edgeTriangles;
                            int[] wordArtTriangles;
                            Color32[] colors;
                            DealUnderStrikeline(textInfo, richInfo, false, false, out vertices, out triangles, out edgeTriangles, out wordArtTriangles, out colors);
                            richInfo.wordInfo.richEffectVerticeCount[RichTextTagType.Strike] = vertices.Length;
                            DealRichTextEffect(textInfo, textInfo.addPos, ref ctinfo, richInfo, vertices, triangles, edgeTriangles, wordArtTriangles, colors, true);
                            ReuseMesh(null, ctinfo);
                            CreateGameObjectAndSetMesh(textNumber.transform, textInfo, ctinfo, textInfo.richEffectMaterial, "TextNumberPaddingLine");
                        }

                        //编号设置位置
                        Vector3 offsetPos;
                        // The label's own vertices have its addPos removed, and the parent's
                        // vertices have the parent's addPos removed. The offset undoes the
                        // parent's and applies the label's, then adds the label position computed
                        // above.
                        switch (textInfo.textDirection)
                        {
                            case TextDirection.Horizontal:
                                switch (textInfo.verticalAlign)
                                {
                                    case VerticalAlign.Middle:
                                    case VerticalAlign.MiddleCenter:
                                        // Horizontal labels also follow the vertical alignment of
                                        // text inside the box: half the spare height for Middle,
                                        // all of it for Lower.
                                        y += (textInfo.GetTextBoxHeight() - textInfo.realHeight) * 0.5f;
                                        break;
                                    case VerticalAlign.Lower:
                                    case VerticalAlign.LowerCenter:
                                        y += textInfo.GetTextBoxHeight() - textInfo.realHeight;
                                        break;
                                }
                                // Label vertices are moved into the parent text's space by undoing
                                // its addPos and applying the label's own addPos. The line's words
                                // stand above the line by the space after the paragraph, and by their
                                // meshOffset for the line's extra height, less the label's own.
                                offsetPos = -textInfo.addPos + goNumberInfo.addPos + new Vector3(x, generateTextNumberInfo.linePositionY + y, 0) + new Vector3(0, generateTextNumberInfo.paddingBottom + generateTextNumberInfo.wordInfo.meshOffset.y - goNumberInfo.lineInfos[0].wordInfos[0].meshOffset.y, 0);
                                break;
                            case TextDirection.Vertical:
                            case TextDirection.Rotate90:
                            case TextDirection.Rotate270:
                            case TextDirection.Accumulation:
                                // In vertical directions the label's y comes from the x computed
                                // above, and its x from the first word's x plus the centring
                                // value.
                                offsetPos = -textInfo.addPos + goNumberInfo.addPos + new Vector3(generateTextNumberInfo.wordInfo.positionX + y, x, 0);
                                break;
                            default:
                                // The default branch also moves the label left by the line's top
                                // padding.
                                offsetPos = -textInfo.addPos + goNumberInfo.addPos + new Vector3(generateTextNumberInfo.wordInfo.positionX + y, x, 0) + new Vector3(-generateTextNumberInfo.paddingTop, 0, 0);
                                break;
                        }

                        // Covers every MeshFilter under the label, including its effect meshes.
                        // Mesh.vertices returns a copy, so each array is edited and written back,
                        // and the bounds are recalculated.
                        var meshs = generateTextNumberInfo.textNumberObj.GetComponentsInChildren<MeshFilter>();
                        for (int j = 0; j < meshs.Length; ++j)
                        {
                            var verts = meshs[j].mesh.vertices;
                            for (int k = 0; k < verts.Length; ++k)
                            {
                                verts[k] += offsetPos;
                            }
                            meshs[j].mesh.vertices = verts;
                            meshs[j].mesh.RecalculateBounds();
                        }
                    }
                    return textNumber;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes NonCharRoot with one textured quad per formula or emoji. Formulas take their
        /// texture from TexturePool by extendStr; emoji take a rect of the shared emoji atlas. A
        /// word whose texture or atlas data is missing gets no quad. Returns null for a null or
        /// empty list.
        /// </summary>
        static GameObject  CreateNonChar(TextObjectInfo textInfo, List<NonCharInfo> nonChar)
        {
            GameObject nonCharObject = null;
            if (nonChar != null && nonChar.Count > 0)
            {
                nonCharObject = new GameObject(NonCharRoot);
                Tools.SetTagLayer(nonCharObject);
                for (int i = 0; i < nonChar.Count; ++i)
                {
                    switch (nonChar[i].wordInfo.charType)
                    {
                        case CharType.Char:
                            break;
                        case CharType.Formula:
                            Texture2D texture;
                            if (TexturePool.GetTexture(nonChar[i].wordInfo.extendStr, out texture))//取texture的值放在texture =   
                            {
                                // The texture is registered with textInfo, which the next build
                                // releases through ClearTexture.
                                textInfo.AddTexture(nonChar[i].wordInfo.extendStr, texture);
                                List<Vector3> points;
                                float rotateAngle;
                                CalcTextureMeshInfo(textInfo, nonChar[i], texture.width, texture.height, out points, out rotateAngle);
                                // Each quad gets its own material instance, so its rotation and
                                // texture do not change the pooled material.
                                var mat = UnityEngine.Object.Instantiate(ObjectPool<Material>.Get(StringDefine.TEXTURE_MAT));
                                SetTextureRotate(mat, rotateAngle);
                                var go = ConvexPolygonPlaneMesh.CreateMesh(points, mat, UnityEngine.Color.white, true, 3001);
                                Tools.SetTagLayer(go);
                                go.name = nonChar[i].wordInfo.extendStr;
                                var meshRenderer = go.GetComponent<MeshRenderer>();
                                meshRenderer.material.SetTexture("_MainTex", texture);
                                go.transform.SetParent(nonCharObject.transform, false);
                            }
                            break;
                        case CharType.Emoji:
                            Rect uv;
                            if (EmojiProxy.TryGetEmojiData(nonChar[i].wordInfo.charInfo.extendStr, out uv))//取数据放在uv =
                            {
                                var emojiTexture = ObjectPool<Texture2D>.Get(StringDefine.TEXTURE_EMOJI);
                                if (emojiTexture != null)
                                {
                                    var realSize = EmojiProxy.ParseEmojiRealSize(uv, emojiTexture);
                                    List<Vector3> points;
                                    float rotateAngle;
                                    CalcTextureMeshInfo(textInfo, nonChar[i], realSize.x, realSize.y, out points, out rotateAngle);
                                    var mat = UnityEngine.Object.Instantiate(ObjectPool<Material>.Get(StringDefine.TEXTURE_MAT));
                                    SetTextureRotate(mat, rotateAngle);
                                    var go = ConvexPolygonPlaneMesh.CreateMesh(points, mat, UnityEngine.Color.white, true, 3001);
                                    Tools.SetTagLayer(go);
                                    go.name = nonChar[i].wordInfo.extendStr;
                                    var meshRenderer = go.GetComponent<MeshRenderer>();
                                    meshRenderer.material.SetTexture("_MainTex", emojiTexture);
                                    // The atlas rect is mapped onto the quad according to the
                                    // rotation. At 90 degrees width and height swap and the offset
                                    // becomes (y, 1 - x - width); for example, x 0.25 and width
                                    // 0.25 give an offset x of 0.5. CalcTextureMeshInfo only
                                    // produces 0, 90 or 270.
                                    if (rotateAngle == 0)
                                    {
                                        meshRenderer.material.SetTextureScale("_MainTex", new UnityEngine.Vector2(uv.width, uv.height));
                                        meshRenderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(uv.x, uv.y));
                                    }
                                    else if (rotateAngle == 90)
                                    {
                                        meshRenderer.material.SetTextureScale("_MainTex", new UnityEngine.Vector2(uv.height, uv.width));
                                        meshRenderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(uv.y, 1 - uv.x - uv.width));
                                    }
                                    else if (rotateAngle == 270)
                                    {
                                        meshRenderer.material.SetTextureScale("_MainTex", new UnityEngine.Vector2(uv.height, uv.width));
                                        meshRenderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(1 - uv.y - uv.height, uv.x));
                                    }
                                    go.transform.SetParent(nonCharObject.transform, false);
                                }
                            }
                            break;
                    }
                }
            }
            return nonCharObject;
        }

        /// <summary>
        /// Computes the four corners of a formula or emoji quad in anchored space: starting at the
        /// word position, with its mesh offset, addPos removed and a fixed -0.09 added to z.
        /// Horizontal quads are width by height with no rotation. Vertical directions swap the
        /// extents and report 90 or 270 so the texture can be turned to match.
        /// </summary>
        static void CalcTextureMeshInfo(TextObjectInfo textInfo, NonCharInfo nonChar, float textureWidth, float textureHeight, out List<Vector3> points, out float rotateAngle)
        {
            float yDelta = -0.09f;
            points = new List<Vector3>(4);
            rotateAngle = 0;
            switch (textInfo.textDirection)
            {
                case TextDirection.Horizontal:
                    {
                        // Corner order is top-left, top-right, bottom-right, bottom-left; the quad
                        // stands on the font's minimum y.
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, textureHeight + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + nonChar.wordInfo.rectFont.yMin, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureWidth + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, textureHeight + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + nonChar.wordInfo.rectFont.yMin, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureWidth + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + nonChar.wordInfo.rectFont.yMin, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + nonChar.wordInfo.rectFont.yMin, -textInfo.addPos.z + yDelta));
                    }
                    break;
                case TextDirection.Vertical:
                case TextDirection.Rotate90:
                    {
                        // Vertical quads shift by the font's minimum y, while Rotate90 quads do
                        // not.
                        float deltaY = textInfo.textDirection == TextDirection.Vertical ? nonChar.wordInfo.rectFont.yMin : 0;
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, textureWidth + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureHeight + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, textureWidth + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureHeight + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        rotateAngle = 90;
                    }
                    break;
                case TextDirection.Accumulation:
                    {
                        float deltaX = 0;
                        if (textInfo.textDirection == TextDirection.Accumulation)
                        {
                            // Centres the quad across the line as the glyphs are centred: half the
                            // gap between the scaled rect height and the word height.
                            deltaX = (nonChar.wordInfo.rectFont.height * FlyingText.AccumulationScale - nonChar.wordInfo.height) * 0.5f;
                        }
                        float deltaY = nonChar.wordInfo.rectFont.yMin;
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x + deltaX, textureWidth + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureHeight + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x + deltaX, textureWidth + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureHeight + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x + deltaX, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x + deltaX, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y + deltaY, -textInfo.addPos.z + yDelta));
                        rotateAngle = 90;
                    }
                    break;
                case TextDirection.Rotate270:
                    {
                        // Rotate270 quads have no minimum-y shift and report 270.
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, textureWidth + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureHeight + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, textureWidth + nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(textureHeight + nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y, -textInfo.addPos.z + yDelta));
                        points.Add(new Vector3(nonChar.wordInfo.positionX + nonChar.wordInfo.meshOffset.x - textInfo.addPos.x, nonChar.wordInfo.positionY + nonChar.wordInfo.meshOffset.y - textInfo.addPos.y, -textInfo.addPos.z + yDelta));
                        rotateAngle = 270;
                    }
                    break;
            }
        }

        /// <summary>
        /// The UV of a glyph vertex from its position before addPos, z being the glyph's own depth.
        /// Face vertices get planar UVs across the text box. Edge vertices get U from depth
        /// (z / depth + 0.5, so a side centred on z = 0 maps to 0..1) and V from height.
        /// </summary>
        static Vector2 GetCharUV(TextObjectInfo textInfo, float depth, Vector3 position, bool isFace)
        {
            //求一个 倒数
            float reciprocalTextwidth = textInfo.realWidth == 0 ? 1 : 1 / textInfo.realWidth;
            // A zero size gives a factor of 1 instead of dividing by zero. For example, realWidth
            // 200 gives 0.005, so a face vertex at x 50 gets u 0.25; with depth 4, edge vertices
            // at z -2 and 2 get u 0 and 1.
            float reciprocalTextHeight = textInfo.realHeight == 0 ? 1 : 1 / textInfo.realHeight;
            float reciprocalTextDepth = depth == 0 ? 1 : 1 / depth;
            if (isFace)
            {
                return new Vector2(position.x * reciprocalTextwidth, position.y * reciprocalTextHeight);
            }
            //边缘
            return new Vector2((position.z * reciprocalTextDepth) + 0.5f, position.y * reciprocalTextHeight);
        }

        /// <summary>
        /// Shifts vertCount vertices of one word in a shared mesh array and gives them the UVs of
        /// a build, the first faceVertCount as face, at their position plus uvOrigin. When the
        /// cursor reaches the end of the current mesh it writes that mesh back and loads the next.
        /// It stops silently when no meshes remain.
        /// </summary>
        static void OffsetMeshVerticesPosition(TextObjectInfo textInfo, List<TextObjectInfo.MeshObjectInfo> meshList, WordInfo newWordInfo, WordInfo oldWordInfo, int vertCount, int faceVertCount, Vector3 uvOrigin, Vector3 addPosDelta, ref int vertIndex, ref int meshIndex, ref Mesh mesh, ref Vector3[] vertices, ref Vector2[] uv)
        {
            // The next mesh is loaded when none is loaded yet or the cursor is at or past the last
            // vertex of the current one. The current mesh is written back first, and vertex arrays
            // restart at index 0.
            if (meshIndex == -1 || vertices.Length <= (vertIndex + 1))
            {
                if (meshIndex != -1)
                {
                    mesh.vertices = vertices;
                    mesh.uv = uv;
                    mesh.RecalculateBounds();
                }
                // When no meshes remain, nothing moves and the cursor stays where it is.
                if (meshList == null || (meshIndex + 1) >= meshList.Count)
                {
                    return;
                }
                mesh = meshList[++meshIndex].mesh;
                vertices = mesh.vertices;
                uv = mesh.uv;
                vertIndex = 0;
            }

            // The word's layout change plus the anchor change; every vertex of the word moves by
            // the same amount.
            Vector3 deltaPos = new Vector3(newWordInfo.positionX - oldWordInfo.positionX, newWordInfo.positionY - oldWordInfo.positionY, 0) + addPosDelta;
            int endVert = vertIndex + vertCount;
            int endFace = vertIndex + faceVertCount;
            while (vertIndex < endVert)
            {
                vertices[vertIndex] += deltaPos;
                // The first faceVertCount vertices of the word get face UVs and the rest edge UVs.
                // Adding uvOrigin rebuilds the coordinates that the full build used for UVs.
                uv[vertIndex] = GetCharUV(textInfo, newWordInfo.depth, vertices[vertIndex] + uvOrigin, vertIndex < endFace);
                ++vertIndex;
            }
        }

        /// <summary>
        /// Adds one effect's geometry to the last effect block. It opens a new block when needed,
        /// shifts triangle indices, computes UVs and sorts triangles into submeshes: edge, main,
        /// and word art when present. The vertex and triangle arrays passed in are changed in
        /// place. addPosition true marks geometry relative to its word; false marks geometry
        /// already in anchored space, as for the shadow.
        /// </summary>
        static void DealRichTextEffect(TextObjectInfo textInfo, Vector3 addPos, ref CombineTextInfo combineTextInfo, RichTextInfo richTextInfo, Vector3[] vertices, int[] triangles, int[] edgeTriangles, int[] wordArtTriangles, Color32[] colors, bool addPosition)
        {
            // The first call gives the info one empty block and an empty holder list for ReuseMesh
            // to fill.
            if (combineTextInfo.meshInfos == null)
            {
                combineTextInfo.meshInfos = new List<MeshInfo>();
                MeshInfo thisMeshInfo = new MeshInfo()
                {
                    vertices = new List<Vector3>(),
                    uvs = new List<Vector2>(),
                    colors = new List<Color32>(),
                    mats = new List<MaterialInfo>()
                };
                combineTextInfo.meshInfos.Add(thisMeshInfo);
                combineTextInfo.meshs = new List<TextObjectInfo.MeshObjectInfo>();
            }
            int currentMeshInfosIndex = combineTextInfo.meshInfos.Count - 1;
            int currentMeshVertCount = combineTextInfo.meshInfos[currentMeshInfosIndex].vertices.Count;
            // A new block opens when this effect would exceed 65000 vertices, or with splitWord
            // once the block holds anything, so each effect then gets its own block. For example,
            // 64990 + 20 = 65010 opens a new block.
            if ((currentMeshVertCount + vertices.Length) > 65000 || (currentMeshVertCount != 0 && textInfo.splitWord))
            {
                MeshInfo thisMeshInfo = new MeshInfo()
                {
                    vertices = new List<Vector3>(),
                    uvs = new List<Vector2>(),
                    colors = new List<Color32>(),
                    mats = new List<MaterialInfo>()
                };
                combineTextInfo.meshInfos.Add(thisMeshInfo);
                ++currentMeshInfosIndex;
                currentMeshVertCount = 0;
            }

            OffsetTriangles(triangles, currentMeshVertCount);
            float textWidth = textInfo.realWidth;
            float textHeight = textInfo.realHeight;
            textWidth = textWidth == 0 ? 1 : 1 / textWidth;
            textHeight = textHeight == 0 ? 1 : 1 / textHeight;

            Vector2[] uv = null;
            if (vertices != null)
            {
                uv = new Vector2[vertices.Length];
                for (int i = 0; i < vertices.Length; ++i)
                {
                    // Word-relative vertices are moved to the word's position. The UV is taken
                    // over the whole text before addPos is removed, matching the glyph UVs.
                    if (addPosition)
                    {
                        vertices[i].x += richTextInfo.wordInfo.positionX;
                        vertices[i].y += richTextInfo.wordInfo.positionY;
                        uv[i].x = vertices[i].x / textInfo.realWidth;
                        uv[i].y = vertices[i].y / textInfo.realHeight;
                        vertices[i] -= addPos;
                    }
                    else
                    {
                        // Shadow vertices are already anchored, so their UVs come straight from
                        // them; OffsetMeshVerticesPosition uses a zero UV origin for the same
                        // reason.
                        uv[i].x = vertices[i].x * textWidth;
                        uv[i].y = vertices[i].y * textHeight;
                    }
                }
            }

            // Only underline and strike can return word-art triangles; the shadow passes null.
            var haveWordArt = wordArtTriangles != null;
            combineTextInfo.meshInfos[currentMeshInfosIndex].vertices.AddRange(vertices);
            if (uv != null) combineTextInfo.meshInfos[currentMeshInfosIndex].uvs.AddRange(uv);
            if (colors != null) combineTextInfo.meshInfos[currentMeshInfosIndex].colors.AddRange(colors);

            // Edge triangles use the outline filling and the same material-name and word-art rules
            // as glyph edges.
            if (edgeTriangles != null)
            {
                OffsetTriangles(edgeTriangles, currentMeshVertCount);
                string wordArtEdgeMatName = GetWordArtEdgeMatName(haveWordArt, richTextInfo.wordInfo.wordArtType);
                var tempEdge = GetMatFromList(tempEdgeMat, wordArtEdgeMatName);
                GetTrisByMat(combineTextInfo.meshInfos[currentMeshInfosIndex].mats, richTextInfo.wordInfo.charInfo.richInfo.outlineFilling, textInfo, richTextInfo.lineIndex, (wordArtEdgeMatName != StringDefine.EDGE_MAT && richTextInfo.wordInfo.wordArtType != WordArtType.Filling) ? false : haveWordArt, wordArtEdgeMatName, ref tempEdge, tempEdgeGradientMat, tempEdgeTextureMat).AddRange(edgeTriangles);
                AddMatToList(tempEdgeMat, tempEdge, wordArtEdgeMatName);
            }
            // With word art, the main triangles use the word-art edge-named material and the
            // word-art triangles use the material made for that word art type.
            if (haveWordArt)
            {
                string wordArtEdgeMatName = GetWordArtEdgeMatName(haveWordArt, richTextInfo.wordInfo.wordArtType);
                var tempMain = GetMatFromList(tempMainMat, wordArtEdgeMatName);
                GetTrisByMat(combineTextInfo.meshInfos[currentMeshInfosIndex].mats, richTextInfo.wordInfo.charInfo.richInfo.textFilling, textInfo, richTextInfo.lineIndex, (wordArtEdgeMatName != StringDefine.EDGE_MAT && richTextInfo.wordInfo.wordArtType != WordArtType.Filling) ? false : haveWordArt, wordArtEdgeMatName, ref tempMain, tempMainGradientMat, tempMainTextureMat).AddRange(triangles);
                AddMatToList(tempMainMat, tempMain, wordArtEdgeMatName);
                OffsetTriangles(wordArtTriangles, currentMeshVertCount);
                GetTrisByWordArt(combineTextInfo.meshInfos[currentMeshInfosIndex].mats, textInfo.realWidth, textInfo.realHeight, richTextInfo.wordInfo.wordArtType, tempWordArtMat).AddRange(wordArtTriangles);
            }
            else
            {
                var tempMain = GetMatFromList(tempMainMat, StringDefine.TEXT_3D_MAINT);
                GetTrisByMat(combineTextInfo.meshInfos[currentMeshInfosIndex].mats, richTextInfo.wordInfo.charInfo.richInfo.textFilling, textInfo, richTextInfo.lineIndex, false, StringDefine.TEXT_3D_MAINT, ref tempMain, tempMainGradientMat, tempMainTextureMat).AddRange(triangles);
                AddMatToList(tempMainMat, tempMain, StringDefine.TEXT_3D_MAINT);
            }
        }

        /// <summary>
        /// Shifts indices in place from effect-local to block-local; a null array is ignored. For
        /// example, [0, 1, 2] after 120 vertices becomes [120, 121, 122].
        /// </summary>
        static void OffsetTriangles(int[] triangles, int currentMeshVertCount)
        {
            if (triangles != null)
            {
                for (int j = 0; j < triangles.Length; ++j)
                {
                    triangles[j] += currentMeshVertCount;
                }
            }
        }


        /// <summary>
        /// Gathers the word's size and depth, the text's largest word size, the font's minimum y
        /// and the tallest character of the word's line for RichTextEffect.UnderStrikeLine.
        /// Hyperlinks draw the line in the clicked or normal link colour; other words use the text
        /// filling colour.
        /// </summary>
        static void DealUnderStrikeline(TextObjectInfo textInfo, RichTextInfo richTextInfo, bool isUnderline, bool underlineIsSup, out Vector3[] vertices, out int[] triangles, out int[] edgeTriangles, out int[] wordArtTriangles, out Color32[] colors)
        {
            FlyingText.UnderStrikelineWordInfo usw = default(FlyingText.UnderStrikelineWordInfo);
            usw.width = richTextInfo.wordInfo.width;
            usw.height = richTextInfo.wordInfo.height;
            usw.maxWidth = textInfo.maxWordWidth;
            usw.maxHeight = textInfo.maxWordHeight;
            usw.depth = richTextInfo.wordInfo.depth;
            usw.minY = richTextInfo.wordInfo.rectFont.yMin;
            usw.wordInfo = richTextInfo.wordInfo;
            usw.maxLineWordInfo = textInfo.lineInfos[richTextInfo.lineIndex].maxLineHeightChar;

            Color32 lineColor = richTextInfo.wordInfo.hasHyperlink ? (richTextInfo.wordInfo.hyperlinkInfo.isClicked ? CharHyperlinkInfo.ClickedColor : CharHyperlinkInfo.NormalColor) : richTextInfo.wordInfo.charInfo.richInfo.textFilling.color;
            RichTextEffect.UnderStrikeLine(usw, isUnderline, underlineIsSup, lineColor, textInfo.textDirection, textInfo.zAnchor, out vertices, out triangles, out edgeTriangles, out wordArtTriangles, out colors);
        }

        /// <summary>
        /// Finds the anchor point in layout space, which the builders subtract from every vertex so
        /// that the anchor sits at the object's origin. For example, MiddleCenter with width 200
        /// and height 100 gives (100, -50) before padding. It also returns linePositionOffset,
        /// which the builders add to every line position for vertical alignment.
        /// </summary>
        public static void Location(TextObjectInfo textInfo, out Vector3 offsetPos, out Vector2 linePositionOffset)
        {
            offsetPos = Vector3.zero;
            linePositionOffset = Vector2.zero;
            var width = textInfo.width;
            var height = textInfo.height;
            switch (textInfo.anchor)
            {
                case TextAnchor.UpperLeft:
                    break;
                case TextAnchor.UpperCenter:
                    {
                        offsetPos.x = width * .5f;
                    }
                    break;
                case TextAnchor.UpperRight:
                    {
                        offsetPos.x = width;
                    }
                    break;
                case TextAnchor.MiddleLeft:
                    {
                        offsetPos.y = -height * .5f;
                    }
                    break;
                case TextAnchor.MiddleCenter:
                    {
                        offsetPos.x = width * .5f;
                        offsetPos.y = -height * .5f;
                    }
                    break;
                case TextAnchor.MiddleRight:
                    {
                        offsetPos.x = width;
                        offsetPos.y = -height * .5f;
                    }
                    break;
                case TextAnchor.LowerLeft:
                    {
                        offsetPos.y = -height;
                    }
                    break;
                case TextAnchor.LowerCenter:
                    {
                        offsetPos.x = width * .5f;
                        offsetPos.y = -height;
                    }
                    break;
                case TextAnchor.LowerRight:
                    {
                        offsetPos.x = width;
                        offsetPos.y = -height;
                    }
                    break;
            }


            // Padding moves the anchor point left by the left padding and up by the top padding.
            offsetPos.x -= textInfo.padding.left;
            offsetPos.y += textInfo.padding.top;


            // Depth follows the deepest word. Front gives -depth / 2, Back gives +depth / 2, and
            // any other z anchor leaves 0. For example, a deepest depth of 4 with Front gives z
            // -2.
            float depth = 0;
            for (int i = 0; i < textInfo.lineInfos.Count; ++i)
            {
                LineInfo lineInfo = textInfo.lineInfos[i];
                for (int j = 0; j < lineInfo.wordInfos.Count; ++j)
                {
                    if (lineInfo.wordInfos[j].depth > depth)
                    {
                        depth = lineInfo.wordInfos[j].depth;
                    }
                }
            }
            if (depth > 0)
            {
                switch (textInfo.zAnchor)
                {
                    case ZAnchor.Front:
                        offsetPos.z = -depth * 0.5f;
                        break;
                    case ZAnchor.Back:
                        offsetPos.z = depth * 0.5f;
                        break;
                }
            }

            // Spare room in the line-stacking direction is spread by the vertical alignment. For
            // example, horizontal text with height 100, vertical padding 10 and realHeight 60 has
            // delta 30; Middle adds 15 to offsetPos.y and moves lines by -15. Rotate270 uses the
            // opposite signs on x.
            switch (textInfo.textDirection)
            {
                case TextDirection.Horizontal:
                    if (textInfo.realHeight < textInfo.height - textInfo.padding.Vertical)
                    {
                        var delta = textInfo.height - textInfo.padding.Vertical - textInfo.realHeight;
                        switch (textInfo.verticalAlign)
                        {
                            case VerticalAlign.Middle:
                            case VerticalAlign.MiddleCenter:
                                offsetPos.y += delta * 0.5f;
                                linePositionOffset = new Vector2(0, -delta * 0.5f);
                                break;
                            case VerticalAlign.Lower:
                            case VerticalAlign.LowerCenter:
                                offsetPos.y += delta;
                                linePositionOffset = new Vector2(0, -delta);
                                break;
                            case VerticalAlign.Upper:
                                break;
                        }
                    }
                    break;
                case TextDirection.Vertical:
                case TextDirection.Rotate90:
                case TextDirection.Accumulation:
                    if (textInfo.realWidth < textInfo.width - textInfo.padding.Horizontal)
                    {
                        var delta = textInfo.width - textInfo.padding.Horizontal - textInfo.realWidth;
                        switch (textInfo.verticalAlign)
                        {
                            case VerticalAlign.Middle:
                            case VerticalAlign.MiddleCenter:
                                offsetPos.x += delta * 0.5f;
                                linePositionOffset = new Vector2(-delta * 0.5f, 0);
                                break;
                            case VerticalAlign.Lower:
                            case VerticalAlign.LowerCenter:
                                offsetPos.x += delta;
                                linePositionOffset = new Vector2(-delta, 0);
                                break;
                            case VerticalAlign.Upper:
                                break;
                        }
                    }
                    break;
                case TextDirection.Rotate270:
                    if (textInfo.realWidth < textInfo.width - textInfo.padding.Horizontal)
                    {
                        var delta = textInfo.width - textInfo.padding.Horizontal - textInfo.realWidth;
                        switch (textInfo.verticalAlign)
                        {
                            case VerticalAlign.Middle:
                            case VerticalAlign.MiddleCenter:
                                offsetPos.x -= delta * 0.5f;
                                linePositionOffset = new Vector2(delta * 0.5f, 0);
                                break;
                            case VerticalAlign.Lower:
                            case VerticalAlign.LowerCenter:
                                offsetPos.x -= delta;
                                linePositionOffset = new Vector2(delta, 0);
                                break;
                            case VerticalAlign.Upper:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Line breaks, tabs, spaces, ideographic spaces, null and carriage return have no mesh;
        /// every other character is meshed.
        /// </summary>
        public static bool IsCanCreateMesh(char character)
        {
            if (character == '\n' ||
                character == '\t' ||
                character == ' ' ||
                character == '　' ||
                character == '\0' ||
                character == '\r')
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns a glyph for its text direction. Vertical turns only ASCII characters by 90 degrees
        /// about the advance point at the font's minimum y; Rotate90 turns every glyph the same
        /// way. Rotate270 turns by 270 about (0, minimum y), then shifts by the line height times
        /// the line spacing. Horizontal and Accumulation glyphs are left unchanged.
        /// </summary>
        static void RotateWord(TextDirection textDirection, float lineSpacing, WordInfo wordInfo, Vector3[] thisVerts)
        {
            switch (textDirection)
            {
                case TextDirection.Horizontal:
                    break;
                case TextDirection.Vertical:
                    {
                        if (FlyingText.IsInAscii(wordInfo.character))
                        {
                            RotateAngle(wordInfo, thisVerts, 90, new Vector3(wordInfo.glyphData.advanceX * wordInfo.scaleFactor, wordInfo.rectFont.yMin, 0), Vector3.zero);
                        }
                    }
                    break;
                case TextDirection.Rotate90:
                    {
                        RotateAngle(wordInfo, thisVerts, 90, new Vector3(wordInfo.glyphData.advanceX * wordInfo.scaleFactor, wordInfo.rectFont.yMin, 0), Vector3.zero);
                    }
                    break;
                case TextDirection.Rotate270:
                    {
                        RotateAngle(wordInfo, thisVerts, 270, new Vector3(0, wordInfo.rectFont.yMin, 0), new Vector3(wordInfo.wordLineHeight * lineSpacing, 0, 0));
                    }
                    break;
                case TextDirection.Accumulation:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves each vertex so the anchor is at the origin, rotates it about the -z axis and adds
        /// offset. The anchor is not added back, so it ends at offset. For example, with anchor (5,
        /// 0) the vertex (5, 3) is rotated as (0, 3).
        /// </summary>
        static void RotateAngle(WordInfo wordInfo, Vector3[] thisVerts, float angle, Vector3 anchorPos, Vector3 offset)
        {
            Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.back);
            for (int i = 0; i < thisVerts.Length; ++i)
            {
                thisVerts[i] = rotation * (thisVerts[i] - anchorPos) + offset;
            }
        }

        static Material GetWordArtMaterial()
        {
            return  ObjectPool<Material> .Get(StringDefine.WORD_ART_MAT);
        }

        /// <summary>
        /// Makes a new material instance for one word art type, with its textures tiled to the text
        /// size through ScaleTexture. None gives null. The caller keeps one instance per type per
        /// build in tempWordArtMat.
        /// </summary>
        static Material GetWordArtEffectMaterial(WordArtType wordArtType, float width,float height)
        {
            Material mat = null;
            switch (wordArtType)
            {
                case WordArtType.Magma:
                {
                    mat = UnityEngine.Object.Instantiate(ObjectPool<Material>.Get(StringDefine.ART_MAGMA_MAT));
                    ScaleTexture("_MainTex", width, height, mat, new Vector2(9f / Text3DSetting.WordArtTextureScale, 9f / Text3DSetting.WordArtTextureScale));
                    ScaleTexture("_BlendTex", width, height, mat, new Vector2(9f / Text3DSetting.WordArtTextureScale, 9f / Text3DSetting.WordArtTextureScale));
                    ScaleTexture("_BlendTex2", width, height, mat, new Vector2(9f / Text3DSetting.WordArtTextureScale, 9f / Text3DSetting.WordArtTextureScale));
                }
                break;
                case WordArtType.Neon:
                {
                    mat = UnityEngine.Object.Instantiate(ObjectPool<Material>.Get(StringDefine.ART2_NEON_MAIN_MAT));
                    ScaleTexture("_mainTex", width, height, mat,  new Vector2(10.5f / Text3DSetting.WordArtTextureScale, 10.5f / Text3DSetting.WordArtTextureScale));
                    ScaleTexture("_Tex2", width, height, mat, new Vector2(10.5f / Text3DSetting.WordArtTextureScale, 10.5f / Text3DSetting.WordArtTextureScale));
                    }
                break;
                case WordArtType.Filling:
                    mat = UnityEngine.Object.Instantiate(ObjectPool<Material>.Get(StringDefine.TEXT_3D_MAINT));
                    break;
                case WordArtType.None:
                    break;
            }
            return mat;
        }

        /// <summary>
        /// Tiling is the text size over the texture size times the given scale. For example, width
        /// 400, texture width 200 and scale 1 give tiling 2. A missing property or texture leaves
        /// the material unchanged.
        /// </summary>
        static void ScaleTexture(string propertyName, float width, float height, Material material, Vector2 scale)
        {
            if (material.HasProperty(propertyName))
            {
                Texture texture = material.GetTexture(propertyName);
                if (texture != null)
                {
                    material.SetTextureScale(propertyName, new Vector2(width / texture.width * scale.x, height / texture.height * scale.y));
                }
            }
        }

        /// <summary>
        /// Decides whether a sup word's underline is drawn at sup height. Only sup words can return
        /// true. Neighbours count when they are next to each other in both the record list and word
        /// index. Scanning back, then forward, an underlined or linked neighbour that is neither
        /// sup nor sub makes the result false. A sub neighbour, a neighbour without underline, or a
        /// gap ends the scan. For example, an underlined plain word just before the sup word gives
        /// false.
        /// </summary>
        static bool IsUnderLineHaveSup(CombineTextInfo combineTextInfo, int richtextInfosIndex,WordInfo wordInfo)
        {
            bool underlineIsSup = wordInfo.isSup;
            int  wordInfosIndex = wordInfo.index;
            if (underlineIsSup)
            {
                for (int i = richtextInfosIndex - 1; i >= 0; --i)
                {
                    RichTextInfo theRichTextInfo = combineTextInfo.richTextInfos[i];
                    // A record i places before this one counts only when its word index is exactly
                    // that many lower, so neither words nor records are skipped.
                    if ((theRichTextInfo.wordInfo.index + richtextInfosIndex - i) == wordInfosIndex)
                    {
                        if (theRichTextInfo.wordInfo.isUnderline || theRichTextInfo.wordInfo.hasHyperlink)
                        {
                            if (theRichTextInfo.wordInfo.isSup)
                            {
                                underlineIsSup = true;
                            }
                            else if (theRichTextInfo.wordInfo.isSub)
                            {
                                break;
                            }
                            else
                            {
                                underlineIsSup = false;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (underlineIsSup)
            {
                for (int i = richtextInfosIndex + 1; i < combineTextInfo.richTextInfos.Count; ++i)
                {
                    RichTextInfo theRichTextInfo = combineTextInfo.richTextInfos[i];
                    if ((theRichTextInfo.wordInfo.index - i + richtextInfosIndex) == wordInfosIndex)
                    {
                        if (theRichTextInfo.wordInfo.isUnderline || theRichTextInfo.wordInfo.hasHyperlink)
                        {
                            if (theRichTextInfo.wordInfo.isSup)
                            {
                                underlineIsSup = true;
                            }
                            else if (theRichTextInfo.wordInfo.isSub)
                            {
                                break;
                            }
                            else
                            {
                                underlineIsSup = false;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return underlineIsSup;
        }

        /// <summary>
        /// Chooses the vertex colour for a face or edge. Word art uses the filling colour when the
        /// filling is None and white otherwise. Hyperlinks use the clicked or normal link colour. A
        /// None filling gives transparent black, so an edge without an outline fill gets alpha 0.
        /// Gradient and texture fillings give white. True colour gives outlineColor for edges and
        /// the filling colour for faces.
        /// </summary>
        internal static Color32 CalcFillingColor(ICharHyperlinkInfo hyperlinkInfo, Filling filling, bool haveWordArt, bool hasOutline, Color32 outlineColor)
        {
            Color32 color;
            if (haveWordArt)
            {
                color = filling.fillingType == FillingType.None ? filling.color : new Color32(255, 255, 255, 255);
            }
            else if (hyperlinkInfo != null && hyperlinkInfo.hasHyperlink)
            {
                color = hyperlinkInfo.isClicked ? CharHyperlinkInfo.ClickedColor : CharHyperlinkInfo.NormalColor;
            }
            else
            {
                switch (filling.fillingType)
                {
                    case FillingType.None:
                        color = new Color32(0, 0, 0, 0);
                        break;
                    case FillingType.TrueColor:
                    default:
                        if (hasOutline)
                        {
                            color = outlineColor;
                        }
                        else
                        {
                            color = filling.color;
                        }
                        break;
                    case FillingType.GradientColor:
                    case FillingType.Texture:
                        color = new Color32(255, 255, 255, 255);
                        break;
                }
            }
            return color;
        }

        /// <summary>
        /// Only Neon word art has its own edge material; every other case, including no word art,
        /// uses EDGE_MAT.
        /// </summary>
        static string GetWordArtEdgeMatName(bool haveWordArt, WordArtType wordType)
        {
            if (haveWordArt)
            {
                switch (wordType)
                {
                    case WordArtType.Magma:
                        break;
                    case WordArtType.Neon:
                        return StringDefine.ART2_NEON_EDGE_MAT;
                    case WordArtType.Filling:
                        break;
                }
            }
            return StringDefine.EDGE_MAT;
        }

        /// <summary>
        /// A gradient or texture filling without word art gets a fill material made for that
        /// filling and line. Everything else uses mainMat, or the material at matPath when mainMat
        /// is null.
        /// </summary>
        static List<int> GetTrisByMat(List<MaterialInfo> mats, Filling filling, TextObjectInfo textInfo, int lineIndex, bool haveWordArt, string matPath, ref Material mainMat, Dictionary<GradientColor, LineMaterialInfo> gradientMat, Dictionary<FillingTexture, LineMaterialInfo> textureMat)
        {
            if (filling != null && !haveWordArt)
            {
                if (filling.fillingType == FillingType.GradientColor)
                {
                    return GetTrisByGradient(mats, filling.gradientColor, matPath, textInfo, lineIndex, gradientMat);
                }
                else if (filling.fillingType == FillingType.Texture)
                {
                    return GetTrisByTexture(mats, filling.texture, matPath, textInfo, lineIndex, textureMat);
                }
            }
            return GetTrisByMat(mats, matPath, ref mainMat);
        }

        /// <summary>
        /// Returns the triangle list of the submesh in mats that already uses this material
        /// instance. Otherwise it instantiates the pooled material at matPath when mainMat is null
        /// and adds a new submesh. The instance goes back through ref, so the caller can cache it
        /// and later blocks share it. A missing pooled material gives a submesh with a null
        /// material.
        /// </summary>
        static List<int> GetTrisByMat(List<MaterialInfo> mats, string matPath, ref Material mainMat)
        {
            if (mainMat != null)
            {
                for (int i = 0; i < mats.Count; ++i)
                {
                    if (mats[i].mat == mainMat)
                    {
                        return mats[i].tris;
                    }
                }
            }
            if (mainMat == null)
            {
                mainMat = ObjectPool<Material>.Get (matPath);
                if (mainMat != null)
                {
                    mainMat = UnityEngine.Object.Instantiate(mainMat);
                }
            }
            MaterialInfo materialInfo = new MaterialInfo()
            {
                mat = mainMat,
                tris = new List<int>()
            };
            mats.Add(materialInfo);
            return materialInfo.tris;
        }

        /// <summary>
        /// Same lookup as the plain version, but the material comes from the word art cache by type
        /// and is created by GetWordArtEffectMaterial on the first use in a build.
        /// </summary>
        static List<int> GetTrisByWordArt(List<MaterialInfo> mats, float textWidth, float textHeight, WordArtType wordArtType, Dictionary<WordArtType, Material> wordArtMat)
        {
            Material mat;
            wordArtMat.TryGetValue(wordArtType, out mat);
            if (mat != null)
            {
                for (int i = 0; i < mats.Count; ++i)
                {
                    if (mats[i].mat == mat)
                    {
                        return mats[i].tris;
                    }
                }
            }
            if (mat == null)
            {
                mat = GetWordArtEffectMaterial(wordArtType, textWidth, textHeight);
                wordArtMat[wordArtType] = mat;
            }
            MaterialInfo materialInfo = new MaterialInfo()
            {
                mat = mat,
                tris = new List<int>()
            };
            mats.Add(materialInfo);
            return materialInfo.tris;
        }

        /// <summary>
        /// Finds or makes the material for a gradient filling. Every entry is stored with repeat
        /// false, so a cached material matches only when its line index and gradient are the same.
        /// A new one instantiates the main material and gets a 32 by 32 gradient texture, turned to
        /// the text direction and scaled to span its line. The dictionary keeps the newest entry
        /// per gradient key.
        /// </summary>
        static List<int> GetTrisByGradient(List<MaterialInfo> mats, GradientColor gradient, string matPath, TextObjectInfo textInfo, int lineIndex, Dictionary<GradientColor, LineMaterialInfo> gradientMat)
        {
            LineMaterialInfo info = default(LineMaterialInfo);
            foreach (var entry in gradientMat)
            {
                if ((entry.Value.repeat || (!entry.Value.repeat && lineIndex == entry.Value.lineIndex)) && Tools.EqualGradientColor(entry.Key, gradient))
                {
                    info = entry.Value;
                    break;
                }
            }
            if (info.mat != null)
            {
                for (int i = 0; i < mats.Count; ++i)
                {
                    if (mats[i].mat == info.mat)
                    {
                        return mats[i].tris;
                    }
                }
            }
            if (info.mat == null)
            {
                info = default(LineMaterialInfo);
                Material mat = ObjectPool<Material>.Get(StringDefine.TEXT_3D_MAINT);
                if (mat != null)
                {
                    info.mat = UnityEngine.Object.Instantiate(mat);
                }
                info.lineIndex = lineIndex;
                info.repeat = false;
                float angle = 0;
                switch (textInfo.textDirection)
                {
                    case TextDirection.Horizontal:
                        angle = 0f;
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        angle = 90f;
                        break;
                    case TextDirection.Rotate270:
                        angle = 270;
                        break;
                }
                MaterialTextureAndAdjustUV(textInfo, info.mat, lineIndex, GradientColorUtility.GetGradientColorTexture(gradient, angle, 32, 32), false, Vector2.one);
                gradientMat[gradient] = info;
            }
            MaterialInfo materialInfo = new MaterialInfo()
            {
                mat = info.mat,
                tris = new List<int>()
            };
            mats.Add(materialInfo);
            return materialInfo.tris;
        }

        /// <summary>
        /// Finds or makes the material for a texture filling, matching a cached one by equal
        /// texture and by repeat or same line. New materials look for the texture in the texture
        /// object pool, then TexturePool, then textInfo. If none has it, the file is loaded from
        /// disk: at once on Windows player or editor, in a coroutine task elsewhere. The alpha goes
        /// into _Color, and the material is cached under the texture.
        /// </summary>
        static List<int> GetTrisByTexture(List<MaterialInfo> mats, FillingTexture texture, string matPath, TextObjectInfo textInfo, int lineIndex, Dictionary<FillingTexture, LineMaterialInfo> textureMat)
        {
            LineMaterialInfo info = default(LineMaterialInfo);
            foreach (var entry in textureMat)
            {
                if ((entry.Value.repeat || (!entry.Value.repeat && lineIndex == entry.Value.lineIndex)) && Tools.EqualTexture(entry.Key, texture))
                {
                    if (_poolLoadingTexture.ContainsKey(matPath))
                    {
                        _poolLoadingTexture[matPath].Add(new FillingTextureMaterial()
                        {
                            mat = info.mat,
                            lineIndex = info.lineIndex,
                            repeat = texture.repeat,
                            path = texture.path
                        });
                    }
                    info = entry.Value;
                    break;
                }
            }
            if (info.mat != null)
            {
                for (int i = 0; i < mats.Count; ++i)
                {
                    if (mats[i].mat == info.mat)
                    {
                        return mats[i].tris;
                    }
                }
            }
            if (info.mat == null)
            {
                info = default(LineMaterialInfo);
                Material originalMat = ObjectPool<Material>.Get(matPath);
                if (originalMat != null)
                {
                    info.mat = UnityEngine.Object.Instantiate(originalMat);
                }
                info.lineIndex = lineIndex;
                info.repeat = texture.repeat;
                Texture2D tex = ObjectPool<Texture2D>.Get(texture.path);
                if (tex == null)
                {
                    if (TexturePool.GetTexture(texture.path, out tex))
                    {
                        textInfo.AddTexture(texture.path, tex);
                        MaterialTextureAndAdjustUV(textInfo, info.mat, lineIndex, tex, texture.repeat, texture.scale);
                    }
                    else if (textInfo.GetTexture(texture.path, out tex))
                    {
                        MaterialTextureAndAdjustUV(textInfo, info.mat, lineIndex, tex, texture.repeat, texture.scale);
                    }
                    else
                    {
                        // The material waits in _poolLoadingTexture until the file is loaded;
                        // SetMaterialTexture then gives it the texture with this line, repeat and
                        // scale.
                        var fillingMat = new FillingTextureMaterial()
                        {
                            mat = info.mat,
                            lineIndex = info.lineIndex,
                            repeat = texture.repeat,
                            path = texture.path,
                            scale = texture.scale
                        };
                        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                        {
                            SetMaterialTextureOnWindows(textInfo, fillingMat);
                        }
                        else
                        {
                            Task.CreateTask(SetMaterialTexture(textInfo, fillingMat), true);
                        }
                    }
                }
                else
                {
                    MaterialTextureAndAdjustUV(textInfo, info.mat, lineIndex, tex, texture.repeat, texture.scale);
                }
                info.mat.SetColor("_Color", new Color(1f, 1f, 1f, texture.alpha));
                textureMat[texture] = info;
            }
            MaterialInfo materialInfo = new MaterialInfo()
            {
                mat = info.mat,
                tris = new List<int>()
            };
            mats.Add(materialInfo);
            return materialInfo.tris;
        }

        /// <summary>
        /// Sets the texture and tiles it over the planar UVs, which span 0 to 1 across the text.
        /// With repeat, tiling is the text size over texture size times WordArtTextureScale, times
        /// the fill scale. Without repeat, one copy spans one line, offset by the heights of
        /// earlier lines. Each direction turns the texture to match.
        /// </summary>
        static void MaterialTextureAndAdjustUV(TextObjectInfo textInfo, Material mat, int lineIndex, Texture2D texture, bool repeat, Vector2 textureScale)
        {
            mat.SetTexture("_MainTex", texture);
            float lastLineHeight = 0;
            // Sum of the heights of all lines before this one, used as the texture offset of this
            // line.
            for (int i = 0; i < lineIndex; ++i)
            {
                lastLineHeight += textInfo.lineInfos[i].height;
            }
            switch (textInfo.textDirection)
            {
                case TextDirection.Horizontal:
                    {
                        if (repeat)
                        {
                            mat.SetTextureScale("_MainTex", new Vector2(textInfo.realWidth / (texture.width * Text3DSetting.WordArtTextureScale) * textureScale.x, textInfo.realHeight / (texture.height * Text3DSetting.WordArtTextureScale) * textureScale.y));
                        }
                        else
                        {
                            var scaleY = textInfo.realHeight / textInfo.lineInfos[lineIndex].height;
                            mat.SetTextureScale("_MainTex", new Vector2(1, scaleY));
                            mat.SetTextureOffset("_MainTex", new Vector2(0, lastLineHeight / textInfo.lineInfos[lineIndex].height));
                        }
                        SetTextureRotate(mat, 0);
                    }
                    break;
                case TextDirection.Vertical:
                case TextDirection.Rotate90:
                case TextDirection.Accumulation:
                    {
                        if (repeat == true)
                        {
                            var scale = new Vector2(textInfo.realWidth / (texture.width * Text3DSetting.WordArtTextureScale) * textureScale.x, textInfo.realHeight / (texture.height * Text3DSetting.WordArtTextureScale) * textureScale.y);
                            mat.SetTextureScale("_MainTex", scale);
                            // Keeps only the fraction of the tiling and flips it, so the pattern
                            // lines up with the right edge of the text. For example, a tiling of
                            // 2.3 gives an offset of 0.7.
                            var offsetX = 1 - (scale.x - Mathf.FloorToInt(scale.x));
                            mat.SetTextureOffset("_MainTex", new Vector2(offsetX, 0));
                        }
                        else
                        {
                            var scaleX = textInfo.realWidth / textInfo.lineInfos[lineIndex].height;
                            mat.SetTextureScale("_MainTex", new Vector2(scaleX, 1));
                            // Vertical lines are counted from the right edge. For example,
                            // realWidth 300, line height 100 and 100 units of earlier lines give
                            // 2, with fraction 0, so the offset is 1.
                            float offsetX = (textInfo.realWidth - lastLineHeight) / textInfo.lineInfos[lineIndex].height;
                            offsetX = 1 - (offsetX - Mathf.FloorToInt(offsetX));
                            mat.SetTextureOffset("_MainTex", new Vector2(offsetX, 0));
                        }
                        SetTextureRotate(mat, 90);
                    }
                    break;
                case TextDirection.Rotate270:
                    {
                        if (repeat)
                        {
                            mat.SetTextureScale("_MainTex", new Vector2(textInfo.realWidth / (texture.width * Text3DSetting.WordArtTextureScale) * textureScale.x, textInfo.realHeight / (texture.height * Text3DSetting.WordArtTextureScale) * textureScale.y));
                        }
                        else
                        {
                            var scaleX = textInfo.realWidth / textInfo.lineInfos[lineIndex].height;
                            mat.SetTextureScale("_MainTex", new Vector2(scaleX, 1));
                            // Rotate270 counts lines from the left, so only the earlier lines'
                            // height gives the offset.
                            float offsetX = lastLineHeight / textInfo.lineInfos[lineIndex].height;
                            offsetX = 1 - (offsetX - Mathf.FloorToInt(offsetX));
                            mat.SetTextureOffset("_MainTex", new Vector2(offsetX, 0));
                        }
                        SetTextureRotate(mat, 270);
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts degrees to radians for shaders that have a _Radians property; other materials
        /// are left as they are.
        /// </summary>
        static void SetTextureRotate(Material mat, float angle)
        {
            if (mat != null && mat.HasProperty("_Radians"))
            {
                mat.SetFloat("_Radians", angle * Mathf.Deg2Rad);
            }
        }

        /// <summary>
        /// Returns the first cached material stored under this path, or null when none is, so the
        /// caller makes a new one.
        /// </summary>
        static Material GetMatFromList(List<MaterialInfo> mats, string matPath)
        {
            if (mats != null)
            {
                for (int i = 0; i < mats.Count; ++i)
                {
                    if (mats[i].matPath == matPath)
                    {
                        return mats[i].mat;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The first material stored for a path is kept and later ones are ignored. A null material
        /// is not stored, so a failed lookup is tried again on the next use.
        /// </summary>
        static void AddMatToList(List<MaterialInfo> mats, Material mat, string matPath)
        {
            if (mats != null && mat != null)
            {
                bool have = false;
                for (int i = 0; i < mats.Count; ++i)
                {
                    if (mats[i].matPath == matPath)
                    {
                        have = true;
                        break;
                    }
                }
                if (!have)
                {
                    MaterialInfo info = default(MaterialInfo);
                    info.mat = mat;
                    info.matPath = matPath;
                    mats.Add(info);
                }
            }
        }

        /// <summary>
        /// A material waiting for a texture file, with the line, repeat and scale to apply once the
        /// file has loaded.
        /// </summary>
        struct FillingTextureMaterial
        {
            public Material mat;
            public int lineIndex;
            public bool repeat;
            public string path;
            public Vector2 scale;
        }

        /// <summary>
        /// Pending file loads by texture path. While a path is present, further requests for it add
        /// their material to its list instead of starting their own load.
        /// </summary>
        static Dictionary<string, List<FillingTextureMaterial>> _poolLoadingTexture = new Dictionary<string, List<FillingTextureMaterial>>();
        /// <summary>
        /// Loads the file at once with File.ReadAllBytes and Texture2D.LoadImage, gives the texture
        /// to every material waiting on the path, then removes the path. Text3DSetting.ConvertPath,
        /// when set, maps the stored path to the file path; the unconverted path stays the key.
        /// </summary>
        static void SetMaterialTextureOnWindows(TextObjectInfo textInfo, FillingTextureMaterial fillingMat)
        {
            var absolutePath = fillingMat.path;
            if (Text3DSetting.ConvertPath != null)
            {
                absolutePath = Text3DSetting.ConvertPath(absolutePath);
            }
            if (_poolLoadingTexture.ContainsKey(fillingMat.path))
            {
                _poolLoadingTexture[fillingMat.path].Add(fillingMat);
            }
            else
            {
                _poolLoadingTexture[fillingMat.path] = new List<FillingTextureMaterial>();
                _poolLoadingTexture[fillingMat.path].Add(fillingMat);
            }
            // The 2 by 2 size is only a starting point: LoadImage resizes the texture to the
            // image.
            var texture = new Texture2D(2, 2);
            try
            {
                if (texture.LoadImage(System.IO.File.ReadAllBytes(absolutePath)))
                {
                    SetMaterialTexture(textInfo, fillingMat, texture);
                }
                else
                {
                    Log.LogError("Can't load texture. Texture path is " + absolutePath);
                }
            }
            catch (System.Exception e)
            {
                Log.LogError(e);
            }
            if (_poolLoadingTexture.ContainsKey(fillingMat.path))
            {
                _poolLoadingTexture.Remove(fillingMat.path);
            }
        }

        static System.Collections.IEnumerator SetMaterialTexture(TextObjectInfo textInfo, FillingTextureMaterial fillingMat)
        {
            var absolutePath = fillingMat.path;
            if (Text3DSetting.ConvertPath != null)
            {
                absolutePath = Text3DSetting.ConvertPath(absolutePath);
            }
            if (_poolLoadingTexture.ContainsKey(fillingMat.path))
            {       
                _poolLoadingTexture[fillingMat.path].Add(fillingMat);
                yield break;
            }
            else
            {
                _poolLoadingTexture[fillingMat.path] = new List<FillingTextureMaterial>();
                _poolLoadingTexture[fillingMat.path].Add(fillingMat);
            }
            if (!absolutePath.StartsWith("file:///"))
            {
                absolutePath = "file:///" + absolutePath;
            }
            WWW www = new WWW(absolutePath);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                SetMaterialTexture(textInfo, fillingMat, www.texture);
            }
            else
            {
                Log.LogError(www.error);
            }
            www.Dispose();
            if (_poolLoadingTexture.ContainsKey(fillingMat.path))
            {
                _poolLoadingTexture.Remove(fillingMat.path);
            }
        }
        /// <summary>
        /// Applies a loaded texture to every waiting material, each with its own line, repeat and
        /// scale, then registers it with textInfo and TexturePool so later builds find it without
        /// loading. Nothing happens unless a pending list exists for the path.
        /// </summary>
        static void SetMaterialTexture(TextObjectInfo textInfo, FillingTextureMaterial fillingMat, Texture2D texture)
        {
            if(texture != null && textInfo!=null)
            {
                List<FillingTextureMaterial> mat;
                _poolLoadingTexture.TryGetValue(fillingMat.path, out mat);
                if (mat != null)
                {
                    for (int i = 0; i < mat.Count; ++i)
                    {
                        if (mat[i].mat != null)
                        {
                            MaterialTextureAndAdjustUV(textInfo, mat[i].mat, mat[i].lineIndex, texture, mat[i].repeat, mat[i].scale);
                        }
                    }
                    textInfo.AddTexture(fillingMat.path, texture);
                    TexturePool.AddTexture(fillingMat.path, texture);
                }
            }
        }

        /// <summary>
        /// A glyph gets a separate edge when its outline is expanded, when the text asks for
        /// separate edges, or when it has word art.
        /// </summary>
        static bool IsSeparateEdge(TextObjectInfo textInfo, WordInfo wordInfo)
        {
            if (wordInfo.outlineFilling.expand > 0 || textInfo.separateEdge || wordInfo.wordArtType != WordArtType.None)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For IndentWhenOverflowed, shrinks the text one size step at a time while its laid-out
        /// extent plus padding exceeds the box: height for horizontal text, width for vertical.
        /// Each step lowers the default size and every character's size by 1 and lays the text out
        /// again. It stops once the text fits or the default size is 1. For example, size 12 with
        /// realHeight 130 and padding 10 against 120 tries size 11 next.
        /// </summary>
        static void TryIndent(ref Attribute attribute)
        {
            bool isOverflow = false;
            if (FlyingText.IsVertical(attribute.textDirection))
            {
                isOverflow = attribute.realWidth + attribute.padding.Horizontal > attribute.textWidth;
            }
            else
            {
                isOverflow = attribute.realHeight + attribute.padding.Vertical > attribute.textHeight;
            }
            if (attribute.textAdaption == TextAdaption.IndentWhenOverflowed && isOverflow)
            {
                if (attribute.richInfo.size > 1)
                {
                    attribute.richInfo.size -= 1;
                    for (int i = 0; i < attribute.paragraphInfo.Count; ++i)
                    {
                        for (int j = 0; j < attribute.paragraphInfo[i].charInfos.Count; ++j)
                        {
                            attribute.paragraphInfo[i].charInfos[j].richInfo.size -= 1;
                        }
                    }
                    TextDataConversionUtility.Conversion(ref attribute);
                    TryIndent(ref attribute);
                }
            }
        }
    }
}
