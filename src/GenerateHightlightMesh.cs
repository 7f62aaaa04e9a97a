/*
 * Builds a flat highlight mesh for a span of 3D text: one rectangle for each text line holding at
 * least one entry whose index lies in [startPosition, endPosition). HightlightText measures each
 * line from the layout data in TextObjectInfo and puts four corners per rectangle into one list.
 * UpdateMesh then creates or refills a GameObject with a MeshFilter and MeshRenderer. GetTriangles
 * turns each four corners into two triangles, and GetUV maps all corners into one 0 to 1 range.
 * Finally the highlight is aligned with the text object's transform, pushed along its forward axis
 * and shifted by the anchor offset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    ///   根据文字的实际宽高创建mesh
    /// </summary>
    public class GenerateHightlightMesh
    {
        /// <summary>
        /// m_hightlight may be null, in which case a new object is created and parented. Otherwise
        /// its mesh is rebuilt in place and the same object is returned. Corners are measured in
        /// layout coordinates and shifted by the padding-aware box offset before they are emitted.
        /// </summary>
        public static GameObject HightlightText(TextObjectInfo m_textInfo, int startPosition, int endPosition, GameObject m_hightlight, Color color = default)
        {
            List<Vector3> verticesList = new List<Vector3>();
            TextDirection textDirection = m_textInfo.textDirection;
            #region
            for (int i = 0; i < m_textInfo.lineInfos.Count; i++)
            {
                LineInfo line = m_textInfo.lineInfos[i];
                // Reset for each line. Only one pair is used for the rectangle, chosen by
                // FlyingText.IsVertical below: x bounds for horizontal layout, y bounds otherwise.
                float minX = float.MaxValue;
                float maxX = float.MinValue;

                float minY = float.MaxValue;
                float maxY = float.MinValue;

                //标记高亮开始  
                bool startFind = false;
                for (int j = 0; j < line.wordInfos.Count; j++)
                {
                    WordInfo wordInfo = line.wordInfos[j];

                    // True when the glyph is laid on its side: for both rotated directions, and
                    // for ASCII characters in vertical text. Such glyphs do not get rectFont.yMin
                    // added to their position below.
                    bool horizontal = textDirection == TextDirection.Rotate90 || textDirection == TextDirection.Rotate270 ||
                                      (textDirection == TextDirection.Vertical && FlyingText.IsInAscii(wordInfo.character));

                    // The selection includes startPosition and excludes endPosition. Equal values
                    // select nothing, so no rectangle is emitted and the mesh ends up empty.
                    if (wordInfo.index < startPosition || wordInfo.index >= endPosition) continue;

                    // A line break takes no space and is skipped unless it is the only entry on
                    // its line. A selected empty line then still gets a highlight one space wide.
                    if (wordInfo.character == '\n')
                    {
                        if (line.wordInfos.Count == 1)
                        {
                            // For example, a space width of 0.5 with spaceAdd 0, scaleFactor 2 and
                            // spacePercent 1 gives spaceWidth = 1.0.
                            float spaceWidth = (FlyingText.GetCharWidth(' ', wordInfo.fontFamilyName) + wordInfo.spaceAdd / wordInfo.baseScale) * (wordInfo.scaleFactor * wordInfo.spacePercent);
                            switch (m_textInfo.textDirection)
                            {
                                case TextDirection.Horizontal:
                                    // Right-justified lines extend the space back from the break
                                    // position; all other lines extend it forward.
                                    if (line.justify == Justify.Right)
                                    {
                                        if ((wordInfo.positionX - spaceWidth) < minX)
                                            minX = wordInfo.positionX - spaceWidth;

                                        if (wordInfo.positionX > maxX)
                                            maxX = wordInfo.positionX;
                                    }
                                    else
                                    {
                                        if (wordInfo.positionX < minX)
                                            minX = wordInfo.positionX;

                                        if ((wordInfo.positionX + spaceWidth) > maxX)
                                            maxX = wordInfo.positionX + spaceWidth;
                                    }
                                    break;
                                // Rotate90 shares this case with vertical text, so its empty-line
                                // span runs the opposite way to the Rotate270 case below, and it
                                // adds yMin unless the glyph is on its side.
                                case TextDirection.Vertical:
                                case TextDirection.Rotate90:
                                case TextDirection.Accumulation:
                                    {
                                        float pos = wordInfo.positionY;
                                        if (!horizontal)
                                        {
                                            pos += wordInfo.rectFont.yMin;
                                        }
                                        if (line.justify == Justify.Right)
                                        {
                                            if (pos < minY)
                                                minY = pos;

                                            if ((pos + spaceWidth) > maxY)
                                                maxY = pos + spaceWidth;
                                        }
                                        else
                                        {
                                            if ((pos - spaceWidth) < minY)
                                                minY = pos - spaceWidth;

                                            if (pos > maxY)
                                                maxY = pos;
                                        }
                                    }
                                    break;
                                case TextDirection.Rotate270:
                                    if (line.justify == Justify.Right)
                                    {
                                        if ((wordInfo.positionY - spaceWidth) < minY)
                                            minY = wordInfo.positionY - spaceWidth;

                                        if (wordInfo.positionY > maxY)
                                            maxY = wordInfo.positionY;
                                    }
                                    else
                                    {
                                        if (wordInfo.positionY < minY)
                                            minY = wordInfo.positionY;

                                        if ((wordInfo.positionY + spaceWidth) > maxY)
                                            maxY = wordInfo.positionY + spaceWidth;
                                    }
                                    break;
                            }
                            // Marks the line as contributing a rectangle even though it holds no
                            // visible character.
                            startFind = true;
                        }
                        continue;
                    }


                    // Each selected visible character counts, and its extent along the line widens
                    // that line's bounds.
                    startFind = true;
                    switch (m_textInfo.textDirection)
                    {
                        case TextDirection.Horizontal:
                            // Horizontal text spans from the character's left edge to its right
                            // edge plus padding.
                            if (wordInfo.positionX < minX)
                                minX = wordInfo.positionX;

                            if ((wordInfo.positionX + wordInfo.width + wordInfo.padding) > maxX)
                                maxX = wordInfo.positionX + wordInfo.width + wordInfo.padding;
                            break;
                        case TextDirection.Vertical:
                        case TextDirection.Rotate90:
                        case TextDirection.Accumulation:
                            {
                                float pos = wordInfo.positionY;
                                if (!horizontal)
                                {
                                    pos += wordInfo.rectFont.yMin;
                                }
                                // Along y the character covers pos - padding up to pos + width.
                                // The Rotate270 case below puts the padding on the other end
                                // instead.
                                if ((pos - wordInfo.padding) < minY)
                                    minY = pos - wordInfo.padding;

                                if ((pos + wordInfo.width) > maxY)
                                    maxY = pos + wordInfo.width;
                            }
                            break;
                        case TextDirection.Rotate270:
                            {
                                float pos = wordInfo.positionY;
                                if (!horizontal)
                                {
                                    pos += wordInfo.rectFont.yMin;
                                }
                                if (pos < minY)
                                {
                                    minY = pos;
                                }

                                if ((pos + wordInfo.width + wordInfo.padding) > maxY)
                                    maxY = pos + wordInfo.width + wordInfo.padding;

                            }
                            break;
                    }

                }
                // Lines with no selected entries add no corners, so the vertex count is always a
                // multiple of four.
                if (startFind)
                {
                    // Shifts layout coordinates by half the text box and allows for unequal
                    // padding. A 10-wide box with left padding 1 and right padding 0 gives offsetX
                    // = (-10 + 1 - 0) × 0.5 = -4.5. offsetY is built the same way, with the box
                    // height entering positively.
                    float offsetX = (-m_textInfo.GetTextBoxWidth() + m_textInfo.padding.left - m_textInfo.padding.right) * 0.5f;
                    float offsetY = (m_textInfo.GetTextBoxHeight() - m_textInfo.padding.top + m_textInfo.padding.bottom) * 0.5f;
                    // Both branches emit the corners as top-left, top-right, bottom-right,
                    // bottom-left. GetTriangles relies on this order to build the triangles 0-1-2
                    // and 0-2-3.
                    if (FlyingText.IsVertical(m_textInfo.textDirection))
                    {
                        // For vertical layout the rectangle is the line's column: x runs from
                        // positionX across line.height, and y runs between the measured bounds.
                        verticesList.Add(new Vector3(line.positionX + offsetX, maxY + offsetY, 0f));
                        verticesList.Add(new Vector3(line.positionX + line.height + offsetX, maxY + offsetY, 0f));
                        verticesList.Add(new Vector3(line.positionX + line.height + offsetX, minY + offsetY, 0f));
                        verticesList.Add(new Vector3(line.positionX + offsetX, minY + offsetY, 0f));
                    }
                    else
                    {
                        // The bottom edge sits at the line's y position plus the yMin of
                        // maxLineHeightChar, and the top edge is one line height above it.
                        float yMin = line.maxLineHeightChar.rectFont.yMin;
                        verticesList.Add(new Vector3(minX + offsetX, line.positionY + yMin + line.height + offsetY, 0f));
                        verticesList.Add(new Vector3(maxX + offsetX, line.positionY + yMin + line.height + offsetY, 0f));
                        verticesList.Add(new Vector3(maxX + offsetX, line.positionY + yMin + offsetY, 0f));
                        verticesList.Add(new Vector3(minX + offsetX, line.positionY + yMin + offsetY, 0f));
                    }
                }
            }
            #endregion

            // Material, parent and layer are set only for a new object. An existing object
            // receives null as the material, so UpdateMesh leaves its material, render queue and
            // colour unchanged.
            bool newObj = m_hightlight == null;
            // Color's default is transparent black (0,0,0,0), so passing that colour takes the
            // pooled-material path, the same as passing none.
            if (color != default)
            {
                // A coloured highlight gets its own new material on the 3DText/Panel shader at
                // render queue 2900. The uncoloured one takes a material from ObjectPool at render
                // queue 2920.
                m_hightlight = UpdateMesh(m_hightlight, verticesList, newObj ? new Material(Shader.Find("3DText/Panel")) : null, 2900, color);
            }
            else
            {
                m_hightlight = UpdateMesh(m_hightlight, verticesList, newObj ? ObjectPool<Material>.Get(StringDefine.HIGHTLIGHT_MAT) : null, 2920, color);
            }

            if (newObj)
            {
                // The highlight becomes a sibling of the text object on the same layer, so both
                // share one parent space and the same layer-based culling.
                m_hightlight.transform.SetParent(m_textInfo.transform.parent, false);
                m_hightlight.layer = m_textInfo.transform.parent.gameObject.layer;
                m_hightlight.transform.localPosition = m_textInfo.transform.localPosition;
            }

            // Placement is redone on every call, in this order: scale first, then a world position
            // moved zOffset along the text's forward axis, then the anchor shift in local space,
            // then rotation. The push is multiplied by the text's world z scale, so the gap keeps
            // its size relative to the text.
            m_hightlight.transform.localScale = m_textInfo.transform.localScale;
            float zOffset = Text3DSetting.HightlightZOffset; //获取配置的灰度层位置z轴偏移
            m_hightlight.transform.position = m_textInfo.transform.position + m_textInfo.transform.forward * zOffset * m_textInfo.transform.lossyScale.z;//传过来的偏移平面正面为正值
            // For an UpperLeft text 4 wide and 2 high, the anchor offset is (-2, 1, 0), so this
            // subtraction moves the highlight by (2, -1, 0) in local space.
            m_hightlight.transform.localPosition -= GetOffsetByTextAnchor(m_textInfo);
            m_hightlight.transform.rotation = m_textInfo.transform.rotation;
            return m_hightlight;
        }

        /// <summary>
        /// Returns the anchor's position relative to the centre of a width × height box.
        /// MiddleCenter and any anchor not listed give zero.
        /// </summary>
        public static Vector3 GetOffsetByTextAnchor(TextObjectInfo m_textInfo)
        {
            Vector3 offset = Vector3.zero;
            switch (m_textInfo.anchor)
            {
                case TextAnchor.UpperLeft:
                    offset = new Vector3(-m_textInfo.width * 0.5f, m_textInfo.height * 0.5f, 0);
                    break;
                case TextAnchor.UpperCenter:
                    offset = new Vector3(0, m_textInfo.height * 0.5f, 0);
                    break;
                case TextAnchor.UpperRight:
                    offset = new Vector3(m_textInfo.width * 0.5f, m_textInfo.height * 0.5f, 0);
                    break;
                case TextAnchor.MiddleLeft:
                    offset = new Vector3(-m_textInfo.width * 0.5f, 0, 0);
                    break;
                case TextAnchor.MiddleCenter:
                    break;
                case TextAnchor.MiddleRight:
                    offset = new Vector3(m_textInfo.width * 0.5f, 0, 0);
                    break;
                case TextAnchor.LowerLeft:
                    offset = new Vector3(-m_textInfo.width * 0.5f, -m_textInfo.height * 0.5f, 0);
                    break;
                case TextAnchor.LowerCenter:
                    offset = new Vector3(0f, -m_textInfo.height * 0.5f, 0f);
                    break;
                case TextAnchor.LowerRight:
                    offset = new Vector3(m_textInfo.width * 0.5f, -m_textInfo.height * 0.5f, 0);
                    break;
            }
            return offset;
        }

        /// <summary>
        /// Builds a new highlight object with the given material and render queue. The material's
        /// colour stays unchanged because default is passed.
        /// </summary>
        public static GameObject CreateMesh(List<Vector3> verticesList, Material material, int renderQueue = 3000)
        {
            return UpdateMesh(null, verticesList, material, renderQueue, default);

        }

        /// <summary>
        /// Settings on a non-null material are applied to that material object itself, so its queue
        /// and colour change for every renderer that uses the same material.
        /// </summary>
        public static GameObject UpdateMesh(GameObject hightlightObj, List<Vector3> verticesList, Material material, int renderQueue = 3000, Color color = default)
        {
            if (material != null)
            {
                material.renderQueue = renderQueue;
                if (color != default)
                {
                    material.SetColor("_Color", color);
                }
            }

            // A null object gets a fresh GameObject with both components. MeshFilter.mesh creates
            // a mesh on first access when none is assigned, so the arrays can be assigned straight
            // away.
            if (hightlightObj == null)
            {
                hightlightObj = new GameObject("HightlightMesh");
                MeshFilter filter = GetComponent<MeshFilter>(hightlightObj);
                MeshRenderer renderer = GetComponent<MeshRenderer>(hightlightObj);
                if (material != null)
                {
                    renderer.sharedMaterial = material;
                }
                // Vertices are assigned before triangles, since Unity reports an error for
                // triangle indices that point past the current vertex array.
                filter.mesh.vertices = verticesList.ToArray();
                filter.mesh.uv = GetUV(verticesList);
                filter.mesh.triangles = GetTriangles(verticesList);
                filter.mesh.RecalculateBounds();
            }
            else
            {
                MeshFilter filter = hightlightObj.GetComponent<MeshFilter>();
                // An existing object without a MeshFilter is completed by the private CreateMesh
                // overload, which also adds the renderer if it is missing.
                if (filter == null)
                {
                    CreateMesh(hightlightObj, verticesList, material);
                }
                else
                {
                    // Clear drops the old triangles first. Without it, assigning fewer vertices
                    // than before would leave the old indices out of range.
                    filter.mesh.Clear();
                    filter.mesh.vertices = verticesList.ToArray();
                    filter.mesh.uv = GetUV(verticesList);
                    filter.mesh.triangles = GetTriangles(verticesList);
                    filter.mesh.RecalculateBounds();
                }
            }

            return hightlightObj;
        }

        /// <summary>
        /// Adds any missing MeshFilter and MeshRenderer, then assigns a newly built Mesh. The
        /// material is set only when one is given.
        /// </summary>
        static void CreateMesh(GameObject meshPlane, List<Vector3> verticesList, Material meshMaterial)
        {
            MeshFilter filter = GetComponent<MeshFilter>(meshPlane);
            MeshRenderer renderer = GetComponent<MeshRenderer>(meshPlane);
            Mesh mesh = new Mesh();
            mesh.vertices = verticesList.ToArray();
            mesh.uv = GetUV(verticesList);
            mesh.triangles = GetTriangles(verticesList);
            mesh.RecalculateBounds();
            filter.mesh = mesh;
            if (meshMaterial != null)
            {
                renderer.sharedMaterial = meshMaterial;
            }
        }

        /// <summary>
        /// Makes two triangles for each group of four corners, sharing the 0-2 diagonal. Integer
        /// division ignores leftover corners. For example, 8 corners give 0,1,2,0,2,3,4,5,6,4,6,7.
        /// </summary>
        private static int[] GetTriangles(List<Vector3> verticesList)
        {

            int splitCount = verticesList.Count / 4;
            int[] triangles = new int[splitCount * 6];

            int vertexesOffset = 0;
            int triangleCount = 0;
            for (int i = 0; i < splitCount; i++)
            {
                triangles[triangleCount++] = 0 + vertexesOffset;
                triangles[triangleCount++] = 1 + vertexesOffset;
                triangles[triangleCount++] = 2 + vertexesOffset;
                triangles[triangleCount++] = 0 + vertexesOffset;
                triangles[triangleCount++] = 2 + vertexesOffset;
                triangles[triangleCount++] = 3 + vertexesOffset;

                vertexesOffset += 4;
            }

            return triangles;
        }
        /// <summary>
        /// UVs span the bounding box of all rectangles together, not each one alone, so a texture
        /// stretches over the whole highlight. A corner at the box's lower-left gets (0,0), and one
        /// at its upper-right gets (1,1).
        /// </summary>
        private static Vector2[] GetUV(List<Vector3> vertices)
        {
            Vector2[] uvs = new Vector2[vertices.Count];

            float maxX = float.MinValue;
            float minX = float.MaxValue;
            float maxY = float.MinValue;
            float minY = float.MaxValue;

            for (int i = 0; i < vertices.Count; i++)
            {
                if (vertices[i].x < minX)
                {
                    minX = vertices[i].x;
                }
                if (vertices[i].x > maxX)
                {
                    maxX = vertices[i].x;
                }
                if (vertices[i].y < minY)
                {
                    minY = vertices[i].y;
                }
                if (vertices[i].y > maxY)
                {
                    maxY = vertices[i].y;
                }
            }
            float width = maxX - minX;
            float height = maxY - minY;

            for (int i = 0; i < vertices.Count; i++)
            {
                uvs[i] = new Vector2((vertices[i].x - minX) / width, (vertices[i].y - minY) / height);
            }

            return uvs;
        }

        /// <summary>
        /// Returns the component already on obj, or adds one if absent, so repeated calls do not
        /// stack duplicates. A null object yields null.
        /// </summary>
        private static T GetComponent<T>(GameObject obj) where T : Component
        {
            if (obj == null)
            {
                return null;
            }

            T com = obj.GetComponent<T>();
            if (com == null)
            {
                com = obj.AddComponent<T>();
            }
            return com;
        }
    }
}
