/*
 * Exposes a 3D text object's layout and style settings as properties over one Attribute value, and
 * maps a screen point (normally the mouse) to the character under it. Nearly every property reads
 * or writes m_attribute or m_attribute.richInfo directly, so the attribute must be assigned,
 * through the attribute setter or UpdateTextInfo, before those properties are used. Hit testing
 * runs GetWordInfoByScreenPos → GetWordByRatio → GetLineWord → DealNotGetLineWord. The parent's
 * last BoxCollider and its padding turn the screen ray's hit point into 0..1 ratios, the ratios
 * become local coordinates, and those are matched against each LineInfo's word widths. A
 * per-object path-to-texture dictionary is also kept, emptied and unregistered from TexturePool on
 * destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D {
    #region TextObjectInfo

    /// <summary>
    /// Contains information about individual text objects.
    /// </summary>
    public class TextObjectInfo : MonoBehaviour {
        /// <summary>
        /// Mesh information for the text object.
        /// </summary>
        internal struct MeshObjectInfo {
            /// <summary>
            /// The mesh this entry owns. It is null on a default-constructed value and after
            /// Destroy; the other members check for that or reset it.
            /// </summary>
            public Mesh mesh;

            /// <summary>
            /// Init this instance.
            /// </summary>
            public MeshObjectInfo Init() {
                // MeshObjectInfo is a struct, so calling Init on a copy read from a list changes
                // only that copy. Returning this gives the caller a value that holds the new Mesh,
                // for example list.Add(new MeshObjectInfo().Init()).
                mesh = new Mesh();
                return this;
            }

            /// <summary>
            /// Clean mesh.
            /// </summary>
            public void DoMeshClear() {
                // The null check lets DoMeshClear run on an entry that was never initialised, or
                // one whose mesh was dropped by Destroy.
                if (mesh != null) {
                    mesh.Clear();
                }
            }

            public void Destroy() {
                // Only this copy's reference is dropped; the Mesh object itself is not destroyed
                // here, and other copies of the struct still point to it.
                mesh = null;
            }
        }

        /// <summary>
        /// The backing store for the properties below. It is replaced as a whole by the attribute
        /// setter and by UpdateTextInfo, and GetWordByRatio passes it by ref to
        /// TextDataConversionUtility.
        /// </summary>
        private Attribute m_attribute;

        /// <summary>
        /// Per-word mesh entries and rich-text effect mesh entries. UpdateTextInfo makes another
        /// TextObjectInfo share these same list instances rather than copies of them.
        /// </summary>
        [NonSerialized]
        internal List<MeshObjectInfo> wordMeshObjectInfo;//单词特效
        [NonSerialized]
        internal List<MeshObjectInfo> richEffectMeshObjectInfo; //富文本特效
        internal GameObject textNumberObj;//文字数量
        internal GameObject backGroundObj;//背景图片

        #region 获得属性接口

        public string text {
            get {
                return m_attribute.text;
            }
            set {
                m_attribute.text = value;
            }
        }

        public List<LineInfo> lineInfos {
            get {
                return m_attribute.lineInfos;
            }
        }

        public float realWidth {
            get {
                return m_attribute.realWidth;
            }
        }

        public float realHeight {
            get {
                return m_attribute.realHeight;
            }
        }

        public Vector3 addPos {
            get {
                return m_attribute.addPos;
            }
            set {
                m_attribute.addPos = value;
            }
        }

        public Attribute attribute {
            get {
                return m_attribute;
            }
            set {
                m_attribute = value;
            }
        }

        /// <summary>
        /// The style properties below, such as fontFamilyName, fontSize, color, isBold and depth,
        /// all go through richInfo. Assigning a different richInfo object therefore swaps all of
        /// them at once.
        /// </summary>
        public IRichInfo richInfo {
            get {
                return m_attribute.richInfo;
            }
            set {
                m_attribute.richInfo = value;
            }
        }

        public string fontFamilyName {
            get {
                return m_attribute.richInfo.fontFamilyName;
            }
            set {
                m_attribute.richInfo.fontFamilyName = value;
            }
        }

        public float fontSize {
            get {
                return m_attribute.richInfo.size;
            }
            set {
                m_attribute.richInfo.size = value;
            }
        }

        public Color32 color {
            get {
                return m_attribute.richInfo.color;
            }
            set {
                m_attribute.richInfo.color = value;
            }
        }

        public Color32 backColor {
            get {
                return m_attribute.backColor;
            }
            set {
                m_attribute.backColor = value;
            }
        }

        public bool hasBackColor {
            get {
                return m_attribute.hasBackColor;
            }
            set {
                m_attribute.hasBackColor = value;
            }
        }

        public bool isBold {
            get {
                return m_attribute.richInfo.isBold;
            }
            set {
                m_attribute.richInfo.isBold = value;
            }
        }

        public bool isItalic {
            get {
                return m_attribute.richInfo.isItalic;
            }
            set {
                m_attribute.richInfo.isItalic = value;
            }
        }

        public bool isShadow {
            get {
                return m_attribute.richInfo.isShadow;
            }
            set {
                m_attribute.richInfo.isShadow = value;
            }
        }

        public bool isStrike {
            get {
                return m_attribute.richInfo.isStrike;
            }
            set {
                m_attribute.richInfo.isStrike = value;
            }
        }

        public bool isUnderline {
            get {
                return m_attribute.richInfo.isUnderline;
            }
            set {
                m_attribute.richInfo.isUnderline = value;
            }
        }

        public TextDirection textDirection {
            get {
                return m_attribute.textDirection;
            }
            set {
                m_attribute.textDirection = value;
            }
        }

        /// <summary>
        /// The width setter never stores less than minSize.x. For example, with minSize (20, 10),
        /// assigning 5 stores 20. minSize is read only at assignment time, so a later change to
        /// minSize does not re-clamp a width already stored.
        /// </summary>
        public float width {
            get {
                return m_attribute.textWidth;
            }
            set {
                if (value < minSize.x) {
                    //case.38538:【改进】富文本组件当文字大小调整过细时在文本编辑模块可能会导致闪退
                    m_attribute.textWidth = minSize.x;
                } else {
                    m_attribute.textWidth = value;
                }
            }
        }

        /// <summary>
        /// Same floor as width, on the y axis: with minSize (20, 10), assigning 4 stores 10.
        /// </summary>
        public float height {
            get {
                return m_attribute.textHeight;
            }
            set {
                if (value < minSize.y) {
                    //case.38538:【改进】富文本组件当文字大小调整过细时在文本编辑模块可能会导致闪退
                    m_attribute.textHeight = minSize.y;
                } else {
                    m_attribute.textHeight = value;
                }
            }
        }

        public float maxWidth {
            get {
                return m_attribute.maxWidth;
            }
            set {
                m_attribute.maxWidth = value;
            }
        }

        public float depth {
            get {
                return m_attribute.richInfo.depth;
            }
            set {
                m_attribute.richInfo.depth = value;
            }
        }

        public float characterSpacing {
            get {
                return m_attribute.richInfo.characterSpacing;
            }
            set {
                m_attribute.richInfo.characterSpacing = value;
            }
        }

        public IParagraphExtend paragraphExtend {
            get {
                return m_attribute.paragraphExtend;
            }
            set {
                m_attribute.paragraphExtend = value;
            }
        }

        public float maxWordWidth {
            get {
                return m_attribute.maxWordWidth;
            }
        }

        public float maxWordHeight {
            get {
                return m_attribute.maxWordHeight;
            }
        }

        public int resolution {
            get {
                return m_attribute.resolution;
            }
        }

        /// <summary>
        /// justify is held on paragraphExtend, not on the attribute itself, so replacing
        /// paragraphExtend also replaces the justification.
        /// </summary>
        public Justify justify {
            get {
                return m_attribute.paragraphExtend.justify;
            }
            set {
                m_attribute.paragraphExtend.justify = value;
            }
        }

        public VerticalAlign verticalAlign {
            get {
                return m_attribute.verticalAlign;
            }
            set {
                m_attribute.verticalAlign = value;
            }
        }

        /// <summary>
        /// anchor, zAnchor, separateObjects, combineCollider, separateEdge, the three materials and
        /// isAutoAdjustBorder are read-only through this class. They can only be changed on the
        /// Attribute.
        /// </summary>
        public TextAnchor anchor {
            get {
                return m_attribute.anchor;
            }
        }

        public ZAnchor zAnchor {
            get {
                return m_attribute.zAnchor;
            }
        }

        public bool separateObjects {
            get {
                return m_attribute.separateObjects;
            }
        }

        public bool combineCollider {
            get {
                return m_attribute.combineCollider;
            }
        }

        public bool separateEdge {
            get {
                return m_attribute.separateEdge;
            }
        }

        public Material material {
            get {
                return m_attribute.material;
            }
        }

        public Material richEffectMaterial {
            get {
                return m_attribute.richEffectMaterial;
            }
        }

        public Material edgeMaterial {
            get {
                return m_attribute.edgeMaterial;
            }
        }

        public bool isAutoAdjustBorder {
            get {
                return m_attribute.isAutoAdjustBorder;
            }
        }

        public IPadding padding {
            get {
                return m_attribute.padding;
            }
            set {
                m_attribute.padding = value;
            }
        }

        #region IParagraph

        public List<IParagraph> paragraphInfo {
            get {
                return m_attribute.paragraphInfo;
            }
            set {
                m_attribute.paragraphInfo = value;
            }
        }

        #endregion

        public TextAdaption textAdaption {
            get {
                return m_attribute.textAdaption;
            }
            set {
                m_attribute.textAdaption = value;
            }
        }

        /// <summary>
        /// Setting minSize does not touch width or height; the floor applies only to later
        /// assignments through their setters.
        /// </summary>
        public Vector2 minSize {
            get {
                return m_attribute.minSize;
            }
            set {
                m_attribute.minSize = value;
            }
        }

        public int columnCount {
            get {
                return m_attribute.columnCount;
            }
            set {
                m_attribute.columnCount = value;
            }
        }

        public float columnInterval {
            get {
                return m_attribute.columnInterval;
            }
            set {
                m_attribute.columnInterval = value;
            }
        }

        public ITextBackImageModel backImageData {
            get {
                return m_attribute.backImageData;
            }
            set {
                m_attribute.backImageData = value;
            }
        }

        public ItemTextBackImageType backgroundImageType {
            get {
                return m_attribute.backgroundImageType;
            }
            set {
                m_attribute.backgroundImageType = value;
            }
        }

        public WordArtType wordArtType {
            get {
                return m_attribute.richInfo.wordArtType;
            }
            set {
                m_attribute.richInfo.wordArtType = value;
            }
        }

        public WordArtGlyphType wordArtGlyphType {
            get {
                return m_attribute.richInfo.wordArtGlyphType;
            }
            set {
                m_attribute.richInfo.wordArtGlyphType = value;
            }
        }

        public bool isInfinityLineWidth {
            get {
                return m_attribute.isInfinityLineWidth;
            }
            set {
                m_attribute.isInfinityLineWidth = value;
            }
        }

        public bool splitWord {
            get {
                return m_attribute.splitWord;
            }
            set {
                m_attribute.splitWord = value;
            }
        }

        public bool isInputing {
            get {
                return m_attribute.isInputing;
            }
            set{
                m_attribute.isInputing = value;
            }
        }
        #endregion

        /// <summary>
        /// Destroy this instance.
        /// </summary>
        private void OnDestroy() {
            //清理图片蒙板
            ClearTexture();
            //case.38539:【改进】optimize3版本记录进入内存导致内存飙升 & case.38584:【Bug】优化开启后，新建文字框连续修改，内存显示较大
            TexturePool.RemoveTextInfo(this);
            // This refresh runs only after the local texture dictionary has been cleared and this
            // object removed from TexturePool, so the pool is refreshed without this object's
            // entry. Unity calls OnDestroy when the component or its GameObject is destroyed.
            TexturePool.RefreshTexturePool();
        }

        /// <summary>
        /// Update the specified textInfo.
        /// </summary>
        /// <param name="textInfo">Text object information.</param>
        public void UpdateTextInfo(TextObjectInfo textInfo) {
            // Only the attribute and the two mesh-list references are taken over, so both
            // components then share the same lists. texturePool, textNumberObj and backGroundObj
            // are left as they were.
            m_attribute = textInfo.attribute;
            this.wordMeshObjectInfo = textInfo.wordMeshObjectInfo;
            this.richEffectMeshObjectInfo = textInfo.richEffectMeshObjectInfo;
        }

        /// <summary>
        /// 获得文本区域四个角的坐标
        /// </summary>
        /// <returns>四个角的坐标</returns>
        public List<Vector3> GetTextBGVertex() {
            // Returns the corners of the text box centred on the local origin, in the order
            // top-left, top-right, bottom-right, bottom-left. For example, width 200 and height
            // 100 give (-100,50), (100,50), (100,-50), (-100,-50). It uses width and height
            // (textWidth and textHeight), not realWidth or realHeight, and ignores padding.
            float halfWidth = width * 0.5f;
            float halfHeight = height * 0.5f;

            Vector3 topLeft = new Vector3(-halfWidth, halfHeight, 0);
            Vector3 topRight = new Vector3(halfWidth, halfHeight, 0);
            Vector3 buttonRight = new Vector3(halfWidth, -halfHeight, 0);
            Vector3 buttonLeft = new Vector3(-halfWidth, -halfHeight, 0);

            return new List<Vector3>() { topLeft, topRight, buttonRight, buttonLeft };
        }

        /// <summary>
        /// 判断鼠标对应的位置是否在文本内部
        /// </summary>
        /// <returns>ture：在文本内部，false：在文本外部</returns>
        /// <param name="isRealTextArea">
        /// 考虑垂直对齐和水平对齐情况情况下，对于文本框内的任何空白区域（实际文字占位部分的空白
        /// 区域不包括段首、行首、列首等空白区域）是否判定为有效点击或者鼠标悬停在文本上
        /// </param>
        public bool MouseIsInText(bool isRealTextArea = false) {
            // The parent transform is used because the hit test reads BoxColliders from it; with
            // no parent or no collider the result is false. With the default false, out-of-box
            // ratios are later clamped onto the box edge. Only isRealTextArea true limits the test
            // to the area the text actually occupies.
            return GetMouseWord(gameObject.transform.parent, isRealTextArea).wordInfo != null;
        }

        /// <summary>
        /// 获取鼠标位置对应的文本内信息
        /// </summary>
        /// <returns>鼠标位置对应的文本内信息</returns>
        public FindWordInfo GetMouseWord(Transform textTransfrom, bool isRealTextArea) {
            // Input.mousePosition is a Vector3 and narrows to Vector2 here, so its z component is
            // dropped.
            return GetWordInfoByScreenPos(textTransfrom, Input.mousePosition, isRealTextArea);
        }

        /// <summary>
        /// 根据屏幕坐标获取鼠标位置对应的文本内信息
        /// </summary>
        /// <returns>鼠标位置对应的文本内信息</returns>
        public FindWordInfo GetWordInfoByScreenPos(Transform textTransfrom, Vector2 screenPosition, bool isRealTextArea) {
            // Every early exit returns a default FindWordInfo whose wordInfo is null, which
            // callers read as no character.
            if (textTransfrom != null) {
                BoxCollider[] boxColliders = textTransfrom.GetComponents<BoxCollider>();
                if (boxColliders != null && boxColliders.Length > 0) {
                    // The last BoxCollider in component order is taken as the text box when
                    // several are attached.
                    BoxCollider mainBoxCollider = boxColliders[boxColliders.Length - 1];
                    // bounds.center is in world space while size is local, so the size is
                    // multiplied by lossyScale to get world units that match the center.
                    Vector3 boxCenter = mainBoxCollider.bounds.center;
                    Vector3 size = mainBoxCollider.size;
                    Vector3 lossyScale = textTransfrom.lossyScale;
                    Vector3 scaledSize = size;
                    scaledSize.x *= lossyScale.x;
                    scaledSize.y *= lossyScale.y;
                    scaledSize.z *= lossyScale.z;
                    Vector3 halfSize = scaledSize * 0.5f;
                    Vector3 right = textTransfrom.TransformDirection(Vector3.right);
                    Vector3 up = textTransfrom.TransformDirection(Vector3.up);
                    // By the signs used, topLeftPos is the inner corner at -right/-up (inset by
                    // left and bottom padding), buttonLeft the one at -right/+up, and buttonRight
                    // the one at +right/+up. Thus buttonLeft→buttonRight is the inner top edge and
                    // buttonLeft→topLeftPos the inner left edge, and both ratios below are
                    // measured from the inner top-left corner.
                    Vector3 topLeftPos = -right * (halfSize.x - padding.left * lossyScale.x) - up * (halfSize.y - padding.bottom * lossyScale.y) + boxCenter;   //计算包围框四个角的坐标
                    Vector3 buttonLeft = -right * (halfSize.x - padding.left * lossyScale.x) + up * (halfSize.y - padding.top * lossyScale.y) + boxCenter;
                    Vector3 buttonRight = right * (halfSize.x - padding.right * lossyScale.x) + up * (halfSize.y - padding.top * lossyScale.y) + boxCenter;

                    // The ray comes from Text3DSetting.TextCamera, not Camera.main, so
                    // screenPosition must be in that camera's screen space.
                    Ray ray = Text3DSetting.TextCamera.ScreenPointToRay(screenPosition); //获得鼠标摄像机->鼠标位置的射线
                    Vector3 mousePoint;

                    // The ray is intersected with the plane through the inner corner whose normal
                    // is the text's forward axis. When the helper reports no intersection, a
                    // warning is logged and an empty result returned.
                    if (!MathfHelper.CalPlaneLineIntersectPoint(textTransfrom.forward, topLeftPos, ray.direction, ray.origin, out mousePoint)) {
                        Log.LogWarning("Can't check mouse's click.");
                        return new FindWordInfo();
                    }

                    // Inner width and height in world units. For example, size.x 10, lossyScale.x
                    // 2 and padding.Horizontal 1 give 10*2 - 1*2 = 18.
                    float centerWidth = scaledSize.x - padding.Horizontal * lossyScale.x;   //中心线宽度
                    float centerHeight = scaledSize.y - padding.Vertical * lossyScale.y;    //中心线高度

                    float xRatio = 0;
                    Vector3 pointToX;
                    // Moving the hit point along up onto the inner top edge gives pointToX, so
                    // xRatio depends only on the horizontal position inside the plane.
                    MathfHelper.CalLineLineIntersectPoint(buttonLeft, buttonRight, mousePoint, mousePoint + up, out pointToX);      //获得直线方向的垂直线与包围框x轴的交点在xRatio轴的比例
                    float topToRatio = 0;  //鼠标点击位置到包围框顶部的距离
                    float bottomToRatio = Vector3.Distance(pointToX, buttonLeft);   //鼠标点击位置到包围框左下的距离
                    float buttomToRatio = Vector3.Distance(pointToX, buttonRight);  //鼠标点击位置到包围框右下的距离
                    // The two distances add up to the edge length only when pointToX lies between
                    // the corners; 0.002 absorbs float error. With centerWidth 18 and a point 3
                    // left of buttonLeft, the distances are 3 and 21, so xRatio = -3/18 ≈ -0.17. A
                    // point 2 right of buttonRight gives 1 + 2/18 ≈ 1.11.
                    if (bottomToRatio + buttomToRatio > centerWidth + 0.002f) {   //顶边交点在包围框外部
                        if (bottomToRatio > buttomToRatio) {
                            xRatio = 1 + (buttomToRatio / centerWidth);
                        } else {
                            xRatio = -bottomToRatio / centerWidth;
                        }
                    } else {
                        xRatio = ClampRatio((Vector3.Distance(buttonLeft, pointToX) / centerWidth));     //获得直线方向的垂直线与顶边交点在左到右方向的比例
                    }

                    float yRatio = 0;
                    Vector3 pointToY;
                    // The same projection along right onto the inner left edge. yRatio is 0 at the
                    // top edge, 1 at the bottom, negative above the box and above 1 below it.
                    MathfHelper.CalLineLineIntersectPoint(buttonLeft, topLeftPos, mousePoint, mousePoint + right, out pointToY);      //获得直线方向的垂直线与包围框y轴的交点在yRatio轴的比例
                    float leftToRatio = Vector3.Distance(buttonLeft, pointToY);    //鼠标点击位置到包围框左下的距离
                    float rightToRatio = Vector3.Distance(topLeftPos, pointToY);   //鼠标点击位置到包围框左上的距离
                    if (leftToRatio + rightToRatio > centerHeight + 0.002f) {   //垂线交点在包围框外部
                        if (leftToRatio > rightToRatio) {
                            yRatio = 1 + rightToRatio / centerHeight;
                        } else {
                            yRatio = -leftToRatio / centerHeight;
                        }
                    } else {
                        yRatio = ClampRatio(Vector3.Distance(buttonLeft, pointToY) / centerHeight);     //获得直线方向的垂直线与顶边交点在左到右方向的比例
                    }

                    // The size handed on is the local, unscaled collider size minus padding.
                    // Ratios carry no scale, so GetWordByRatio can work entirely in local units.
                    size.x -= padding.Horizontal;
                    size.y -= padding.Vertical;
                    return GetWordByRatio(size, xRatio, yRatio, isRealTextArea);
                }
            }
            return new FindWordInfo();
        }

        /// <summary>
        /// 判断特定比例位置是否有字符
        /// </summary>
        /// <param name="size">文本尺寸</param>
        /// <param name="xRatio">x比例值（从左往右）</param>
        /// <param name="yRatio">y比例值（从上往下）</param>
        /// <returns>比例对应的字符</returns>
        /// <param name="isRealTextArea">
        /// 考虑垂直对齐和水平对齐情况情况下，对于文本框内的任何空白区域（实际文字占位部分的空白
        /// 区域不包括段首、行首、列首等空白区域）是否判定为有效点击或者鼠标悬停在文本上
        /// </param>
        public FindWordInfo GetWordByRatio(Vector2 size, float xRatio, float yRatio, bool isRealTextArea) {
            //增加遍历后找到的对象，添加是否在左右边缘的判断
            FindWordInfo findWord = new FindWordInfo();
            // These locals hide the width and height properties for the rest of this method: here
            // they mean the padded collider size, not textWidth or textHeight.
            float width = size.x;
            float height = size.y;

            if (isRealTextArea) {
                float lineMaxWidth = TextDataConversionUtility.GetLineMaxWidth(ref m_attribute);
                float lineLeftEmpty;
                float lineRightEmpty;
                // The empty space at the start and end of the lines is read from the attribute.
                // Lines start at the top for Horizontal, at the left or right for vertical
                // directions, and Rotate270 uses the end value.
                TextDataConversionUtility.CalcBothEndColumnLineEmpty(ref m_attribute, out lineLeftEmpty, out lineRightEmpty);

                float xWidthDeltaRatio = 0.0f; //因垂直方向上的对齐方式产生的在X轴方向上有效区域的微调值
                float yHeightDeltaRatio = 0.0f; //因水平方向上的对齐方式产生的在Y轴方向上有效区域的微调值

                // The accepted area starts at the delta ratios and spans realWidth/width by
                // realHeight/height. For Horizontal text the vertical alignment shifts the block
                // down by the full slack (Lower) or half of it (Middle). With height 100,
                // realHeight 60 and Middle, y accepts 0.2..0.8, so yRatio 0.1 is rejected.
                switch (textDirection) {
                    case TextDirection.Horizontal:
                        {
                            xWidthDeltaRatio = lineLeftEmpty / width;
                            switch (verticalAlign) {
                                case VerticalAlign.Lower:
                                case VerticalAlign.LowerCenter:
                                    yHeightDeltaRatio += (height - realHeight) / height;
                                    break;
                                case VerticalAlign.Middle:
                                case VerticalAlign.MiddleCenter:
                                    yHeightDeltaRatio += (height - realHeight) * 0.5f / height;
                                    break;
                            }
                        }
                        break;
                    // Vertical lines run along y and stack along x, so alignment shifts x instead.
                    // Upper pushes the block right by the full slack, Middle by half, and Lower
                    // leaves it at the left. With width 100, realWidth 60 and Upper, x accepts
                    // 0.4..1.0.
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        {
                            yHeightDeltaRatio = lineLeftEmpty / height;
                            switch (verticalAlign) {
                                case VerticalAlign.Upper:
                                case VerticalAlign.UpperCenter:
                                    xWidthDeltaRatio += (width - realWidth) / width;
                                    break;
                                case VerticalAlign.Middle:
                                case VerticalAlign.MiddleCenter:
                                    xWidthDeltaRatio += (width - realWidth) * 0.5f / width;
                                    break;
                            }
                        }
                        break;
                    // Rotate270 mirrors the vertical case: the line-start offset comes from the
                    // right-end empty space, and Lower, not Upper, pushes the block by the full
                    // slack.
                    case TextDirection.Rotate270:
                        {
                            yHeightDeltaRatio = lineRightEmpty / height;
                            switch (verticalAlign) {
                                case VerticalAlign.Middle:
                                case VerticalAlign.MiddleCenter:
                                    xWidthDeltaRatio += (width - realWidth) * 0.5f / width;
                                    break;
                                case VerticalAlign.Lower:
                                case VerticalAlign.LowerCenter:
                                    xWidthDeltaRatio += (width - realWidth) / width;
                                    break;
                            }
                        }
                        break;
                }

                // Both bounds are inclusive, so a ratio lying exactly on the edge of the occupied
                // block is still accepted.
                float xWidthUpperRatio = (realWidth / width) + xWidthDeltaRatio;
                float yHeightUpperRatio = (realHeight / height) + yHeightDeltaRatio;

                //判断鼠标位置是否在有效的实际文字占位部分
                bool isValidAreaPick = (xRatio >= xWidthDeltaRatio) && (xRatio <= xWidthUpperRatio) &&
                                        (yRatio >= yHeightDeltaRatio) && (yRatio <= yHeightUpperRatio);

                // Rejected points return the default result with wordInfo null, so MouseIsInText
                // reports false.
                if (!isValidAreaPick)
                    return findWord;
            } else {
                // In this mode, points in the empty slack before the text block are pulled onto
                // the block's leading edge. With Horizontal, Middle, height 100 and realHeight 60,
                // yRatio 0.05 becomes 0.2. Only the leading side is clamped; points past the far
                // side are handled by the after-last-line logic below.
                xRatio = ClampRatio(xRatio);
                yRatio = ClampRatio(yRatio);

                switch (textDirection) {
                    case TextDirection.Horizontal:
                        {
                            switch (verticalAlign) {
                                case VerticalAlign.Middle:
                                case VerticalAlign.MiddleCenter:
                                    float lowerRatio = (height - realHeight) * 0.5f / height;
                                    if (yRatio < lowerRatio) {
                                        yRatio = lowerRatio;
                                    }
                                    break;
                                case VerticalAlign.Lower:
                                case VerticalAlign.LowerCenter:
                                    float LowerRatio = (height - realHeight) / height;
                                    if (yRatio < LowerRatio) {
                                        yRatio = LowerRatio;
                                    }
                                    break;
                            }
                        }
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        {
                            switch (verticalAlign) {
                                case VerticalAlign.Lower:
                                case VerticalAlign.LowerCenter:
                                    // Vertical lines start at the right. With Lower alignment the
                                    // block hugs the left side, and ratios right of it are pulled
                                    // back onto its right edge. For example, width 100 and
                                    // realWidth 60 cap xRatio at 0.6.
                                    float rightRatio = 1.0f - (width - realWidth) / width;
                                    if (xRatio > rightRatio) {
                                        xRatio = rightRatio;
                                    }
                                    break;
                                case VerticalAlign.Middle:
                                case VerticalAlign.MiddleCenter:
                                    // Half the slack is used here: width 100 and realWidth 60 cap
                                    // xRatio at 0.8.
                                    float rightMiddleRatio = 1.0f - (width - realWidth) * 0.5f / width;
                                    if (xRatio > rightMiddleRatio) {
                                        xRatio = rightMiddleRatio;
                                    }
                                    break;
                            }
                        }
                        break;
                    case TextDirection.Rotate270:
                        {
                            switch (verticalAlign) {
                                case VerticalAlign.Middle:
                                case VerticalAlign.MiddleCenter:
                                    // Rotate270 lines start at the left, so the floor is raised
                                    // instead: width 100 and realWidth 60 give 0.2 for Middle and
                                    // 0.4 for Lower.
                                    float leftRatio = (width - realWidth) * 0.5f / width;
                                    if (xRatio < leftRatio) {
                                        xRatio = leftRatio;
                                    }
                                    break;
                                case VerticalAlign.Lower:
                                case VerticalAlign.LowerCenter:
                                    float leftLowerRatio = (width - realWidth) / width;
                                    if (xRatio < leftLowerRatio) {
                                        xRatio = leftLowerRatio;
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }

            // x runs from 0 at the left edge to width at the right, and y from 0 at the top to
            // -height at the bottom. For example, width 200 and xRatio 0.25 give x 50; height 100
            // and yRatio 0.3 give y -30.
            float x = width * xRatio;   //文本居中的鼠标x
            float y = -height * yRatio;   //文本居中的鼠标y

            switch (textDirection) {
                case TextDirection.Horizontal:
                    break;
                case TextDirection.Vertical:
                case TextDirection.Accumulation:
                case TextDirection.Rotate90:
                    // For vertical directions, x is shifted by the difference between the padded
                    // collider width and the text box width. For example, size.x 120 and a box
                    // width of 100 move x 20 to the left.
                    x -= size.x - GetTextBoxWidth();
                    break;
                case TextDirection.Rotate270:
                    // Rotate270 flips the y origin to the bottom edge, so y = height*(1 - yRatio)
                    // runs from height at the top to 0 at the bottom.
                    y += height;
                    break;
            }

            LineInfo lineInfo = null;
            bool hasFind = false;
            float columnHeight = float.MinValue;
            float preHeight = 0;
            int preHeightColumnIndex = 0;
            // The first line that contains the point wins, and hasFind stops further tests, but
            // the loop still visits every line to find columnHeight. That is the largest sum of
            // heights over consecutive lines sharing a columnIndex: heights 10 and 12 in column 0
            // and 8 in column 1 give 22.
            for (int i = 0; i < lineInfos.Count; i++) {
                lineInfo = lineInfos[i];

                if (!hasFind) {
                    // The line's start on the cross axis is its positionY offset by the tallest
                    // character's font-rect yMin, so the band covers that character's descent.
                    hasFind = GetLineWord(xRatio, yRatio, x, y, lineInfo.positionX, lineInfo.positionY + lineInfo.maxLineHeightChar.rectFont.yMin, lineInfo.height, lineInfo, isRealTextArea, ref findWord);
                }

                if (preHeightColumnIndex == lineInfo.columnIndex) {
                    preHeight += lineInfo.height;
                } else {
                    preHeightColumnIndex = lineInfo.columnIndex;
                    if (preHeight > columnHeight) {
                        columnHeight = preHeight;
                    }
                    preHeight = lineInfo.height;
                }
            }

            // The last run of lines is not closed inside the loop, so its height is compared here.
            if (preHeight > columnHeight) {
                columnHeight = preHeight;
            }

            //判断如果位置在最后一行的后面
            if (!hasFind) {
                // When text ends with a newline, an empty line one line height past the last one
                // is tested: below it for Horizontal, to its left for vertical directions, to its
                // right for Rotate270. A hit there resolves to the newline itself, with the caret
                // after it.
                if (lineInfo != null && lineInfo.wordInfos.Count > 0 && lineInfo.wordInfos[lineInfo.wordInfos.Count - 1].character == '\n') {
                    float lastLinePositionX = lineInfo.positionX;
                    float lastLinePositionY = lineInfo.positionY;
                    switch (textDirection) {
                        case TextDirection.Horizontal:
                            lastLinePositionY -= lineInfo.height;
                            break;
                        case TextDirection.Vertical:
                        case TextDirection.Accumulation:
                        case TextDirection.Rotate90:
                            lastLinePositionX -= lineInfo.height;
                            break;
                        case TextDirection.Rotate270:
                            lastLinePositionX += lineInfo.height;
                            break;
                    }

                    hasFind = GetLineWord(xRatio, yRatio, x, y, lastLinePositionX, lastLinePositionY, lineInfo.height, lineInfo, isRealTextArea, ref findWord);
                    findWord.isWordRight = true;
                    if (hasFind) {
                        findWord.wordInfo = lineInfo.wordInfos[lineInfo.wordInfos.Count - 1];
                        findWord.lineWordIndex = lineInfo.wordInfos.Count - 1;
                        findWord.isMousePositionWord = false;
                    }
                }

                if (!hasFind) {
                    bool isOverColumn = false;
                    bool isOverLine = false;
                    switch (textDirection) {
                        case TextDirection.Horizontal:
                            // isOverColumn means the point lies past the tallest column in the
                            // stacking direction. isOverLine means it sits at or beyond the edge
                            // where lines begin: yRatio ≤ 0 for Horizontal, xRatio ≥ 1 for
                            // vertical, xRatio ≤ 0 for Rotate270.
                            isOverColumn = -columnHeight > y;
                            isOverLine = yRatio <= 0;
                            break;
                        case TextDirection.Vertical:
                        case TextDirection.Accumulation:
                        case TextDirection.Rotate90:
                            isOverColumn = columnHeight < width - x;
                            isOverLine = xRatio >= 1;
                            break;
                        case TextDirection.Rotate270:
                            isOverColumn = columnHeight < x;
                            isOverLine = xRatio <= 0;
                            break;
                    }

                    // && binds tighter than ||: with isRealTextArea the fallback runs only inside
                    // both limits, otherwise it runs when past a column or not at the line-start
                    // edge.
                    if (isRealTextArea && !isOverColumn && !isOverLine || (!isRealTextArea && (isOverColumn || !isOverLine))) {
                        // 根据鼠标位置计算所在列的索引
                        int columnIndex = 0;
                        // The column is found from the offset along the line direction. For
                        // Horizontal with lineMaxWidth 100 and columnInterval 20, x 150 gives
                        // ceil(50/120) = 1 and x 230 gives ceil(130/120) = 2. The vertical case
                        // mirrors this on negative y: y -150 gives |floor(-50/120)| = 1.
                        float lineMaxWidth = TextDataConversionUtility.GetLineMaxWidth(ref m_attribute);
                        switch (textDirection) {
                            case TextDirection.Horizontal:
                                if (lineMaxWidth >= x) {
                                    columnIndex = 0;
                                } else {
                                    columnIndex = Mathf.CeilToInt((x - lineMaxWidth) / (lineMaxWidth + columnInterval));
                                }
                                break;
                            case TextDirection.Vertical:
                            case TextDirection.Accumulation:
                            case TextDirection.Rotate90:
                                if (-lineMaxWidth <= y) {
                                    columnIndex = 0;
                                } else {
                                    columnIndex = Mathf.Abs(Mathf.FloorToInt((y + lineMaxWidth) / (lineMaxWidth + columnInterval)));
                                }
                                break;
                            case TextDirection.Rotate270:
                                if (lineMaxWidth >= y) {
                                    columnIndex = 0;
                                } else {
                                    columnIndex = Mathf.CeilToInt((y - lineMaxWidth) / (lineMaxWidth + columnInterval));
                                }
                                break;
                        }

                        // 获取该列的最后一行进行判断，因为需要获取宽度和画点位置
                        for (int i = lineInfos.Count - 1; i >= 0; i--) {
                            if (lineInfos[i].columnIndex == columnIndex) {
                                lineInfo = lineInfos[i];
                                break;
                            }
                        }

                        // lineInfo can be null here only when lineInfos is empty.
                        if (lineInfo != null) {

                            // A column whose last line ends in a newline resolves to that newline
                            // with the caret after it, without measuring words.
                            if (lineInfo.wordInfos.Count > 0 && lineInfo.wordInfos[lineInfo.wordInfos.Count - 1].character == '\n') {
                                hasFind = true;
                                findWord.isWordRight = true;
                                findWord.wordInfo = lineInfo.wordInfos[lineInfo.wordInfos.Count - 1];
                                findWord.lineIndex = lineInfo.index;
                                findWord.lineWordIndex = lineInfo.wordInfos.Count - 1;
                                findWord.isMousePositionWord = false;
                            } else {
                                // A fake line band from x-1 or y-1 with height 2 always contains
                                // the point on the cross axis. Only the along-line limit and the
                                // word widths then decide the result.
                                hasFind = GetLineWord(xRatio, yRatio, x, y, x - 1, y - 1, 2, lineInfo, isRealTextArea, ref findWord);
                            }
                            // Fallback results are never marked as a direct hit on the character,
                            // even when GetLineWord set that flag.
                            findWord.isMousePositionWord = false;
                        }
                    }
                }
            }

            return findWord;
        }

        /// <summary>
        /// 检测鼠标点击位置是否落在字符上
        /// </summary>
        /// <returns>落在字符上true,未落在字符上false</returns>
        /// <param name="linePositionX">行开始位置在x轴的局部坐标</param>
        /// <param name="linePositionY">行开始位置在y轴的局部坐标</param>
        /// <param name="lineHeight">行高</param>
        /// <param name="lineInfo">行信息</param>
        /// <param name="isRealTextArea">是否是实际文字部分</param>
        private bool GetLineWord(float xRatio, float yRatio, float x, float y, float linePositionX, float linePositionY, float lineHeight, LineInfo lineInfo, bool isRealTextArea, ref FindWordInfo findWord) {
            // lineWidthLimitPos, computed next, is where this line's column ends along the reading
            // direction, including any overflow. For column 1 with lineMaxWidth 100,
            // columnInterval 20 and no overflow: 2*100 + 1*20 = 220.
            bool hasFind = false;   //是否找到
                                    // 因为水平垂直对齐 导致的字符在区域内的偏移位置。
            float lineWidthLimitPos = (lineInfo.columnIndex + 1) * lineInfo.lineMaxWidth + lineInfo.columnIndex * columnInterval + lineInfo.overflowLength + lineInfo.overflowSpaceWidth;
            switch (textDirection) {
                case TextDirection.Horizontal:
                    {
                        //垂直方向鼠标在该行范围内
                        if (linePositionY <= y && linePositionY + lineHeight >= y) {
                            // Below the far edge of the box the limit is exclusive, so a point
                            // exactly at a column's end belongs to the next column. At xRatio 1 it
                            // becomes inclusive so the box edge still hits. The real-area mode
                            // also rejects x left of 0.
                            if (((xRatio < 1) ? lineWidthLimitPos > x && !Mathf.Approximately(lineWidthLimitPos, x) : lineWidthLimitPos >= x) && (isRealTextArea ? x >= 0 : true)) {
                                //该行包含需要检索的点击点
                                hasFind = true;
                                bool findWordByMousePos = false;
                                // Words are walked left to right, each taking width plus padding,
                                // and the first whose end reaches x is the hit. With a start of 10
                                // and words 8 wide with padding 2, x 25 passes word 0 (ends at 20)
                                // and hits word 1 (ends at 30). isWordRight compares 25-20 = 5
                                // against 28-25 = 3, so the caret goes after it.
                                float wordLeft = lineInfo.columnIndex * (lineInfo.lineMaxWidth + columnInterval) + lineInfo.lineLeftEmpty + lineInfo.paddingLeft;  //字符向x轴负方向偏移位置
                                for (int i = 0; i < lineInfo.wordInfos.Count; i++) {
                                    if (wordLeft + lineInfo.wordInfos[i].width + lineInfo.wordInfos[i].padding >= x) {
                                        //找到想要的字，wordLeft为字的最左侧所在横坐标（以文本中心为坐标原点），wordLeft+realWidth为其最右侧横坐标
                                        findWord.isWordRight = (x - wordLeft) > (wordLeft + lineInfo.wordInfos[i].width - x);
                                        findWord.wordInfo = lineInfo.wordInfos[i];
                                        findWord.lineIndex = lineInfo.index;
                                        findWord.lineWordIndex = i;
                                        findWord.isMousePositionWord = true;
                                        findWordByMousePos = true;
                                        break;
                                    } else {
                                        wordLeft += lineInfo.wordInfos[i].width + lineInfo.wordInfos[i].padding;
                                    }
                                }

                                // The point is inside the line's limit but past its last word, so
                                // the line's end character is chosen instead.
                                if (!findWordByMousePos) {
                                    findWord = DealNotGetLineWord(findWord, lineInfo.wordInfos, lineInfo.index);
                                }
                            }
                        }
                    }
                    break;
                case TextDirection.Vertical:
                case TextDirection.Rotate90:
                case TextDirection.Accumulation:
                    {
                        //垂直方向鼠标在该行范围内
                        if (linePositionX <= x && linePositionX + lineHeight >= x) {
                            // 计算到实际区域右侧的距离。 lineWidthLimitPos- yRatio ＝ 0则表示位置偏左，顶格；否则水平方向右移了。
                            if (((yRatio < 1) ? lineWidthLimitPos > Mathf.Abs(y) && !Mathf.Approximately(lineWidthLimitPos, Mathf.Abs(y)) : lineWidthLimitPos >= Mathf.Abs(y)) && (isRealTextArea ? y <= 0 : true)) {
                                //该行包含需要检索的点击点
                                hasFind = true;
                                bool findWordByMousePos = false;
                                // wordLeft decreases down the line, and each word is hit when its
                                // lower end reaches y. With wordLeft -10, width 8 and y -16,
                                // isWordRight compares -6 < -2, which is true: the point is nearer
                                // the word's lower end, so the caret goes after it.
                                float wordLeft = -lineInfo.columnIndex * (lineInfo.lineMaxWidth + columnInterval) - lineInfo.paddingLeft - lineInfo.lineLeftEmpty;    //字符向y轴正方向偏移位置
                                for (int i = 0; i < lineInfo.wordInfos.Count; i++) {
                                    if (wordLeft - lineInfo.wordInfos[i].width - lineInfo.wordInfos[i].padding <= y) {
                                        //找到想要的字，wordLeft）为字的最左侧所在横坐标（以文本中心为坐标原点），wordLeft+realWidth为其最右侧横坐标
                                        findWord.isWordRight = (y - wordLeft) < (wordLeft - lineInfo.wordInfos[i].width - y);
                                        findWord.wordInfo = lineInfo.wordInfos[i];
                                        findWord.lineIndex = lineInfo.index;
                                        findWord.lineWordIndex = i;
                                        findWord.isMousePositionWord = true;
                                        findWordByMousePos = true;
                                        break;
                                    } else {
                                        wordLeft -= lineInfo.wordInfos[i].width + lineInfo.wordInfos[i].padding;
                                    }
                                }

                                if (!findWordByMousePos) {
                                    findWord = DealNotGetLineWord(findWord, lineInfo.wordInfos, lineInfo.index);
                                }
                            }
                        }
                    }
                    break;
                case TextDirection.Rotate270:
                    {
                        //垂直方向鼠标在该行范围内
                        if (linePositionX <= x && linePositionX + lineHeight >= x) {
                            // Rotate270 measures y upward from the bottom, so the inclusive case
                            // is the top edge (yRatio 0), and real-area mode rejects negative y.
                            if (((yRatio > 0) ? lineWidthLimitPos > y && !Mathf.Approximately(lineWidthLimitPos, y) : lineWidthLimitPos >= y) && (isRealTextArea ? y >= 0 : true)) {
                                //该行包含需要检索的点击点
                                hasFind = true;
                                bool findWordByMousePos = false;
                                float wordLeft = lineInfo.columnIndex * (lineInfo.lineMaxWidth + columnInterval) + lineInfo.paddingLeft + lineInfo.lineLeftEmpty;   //字符向y轴负方向偏移位置
                                for (int i = 0; i < lineInfo.wordInfos.Count; i++) {
                                    if (wordLeft + lineInfo.wordInfos[i].width + lineInfo.wordInfos[i].padding >= y) {
                                        //找到想要的字，wordLeft为字的最左侧所在横坐标（以文本中心为坐标原点），wordLeft+realWidth为其最右侧横坐标
                                        findWord.isWordRight = (y - wordLeft) > (wordLeft + lineInfo.wordInfos[i].width - y);
                                        findWord.wordInfo = lineInfo.wordInfos[i];
                                        findWord.lineIndex = lineInfo.index;
                                        findWord.lineWordIndex = i;
                                        findWord.isMousePositionWord = true;
                                        findWordByMousePos = true;
                                        break;
                                    } else {
                                        wordLeft += lineInfo.wordInfos[i].width + lineInfo.wordInfos[i].padding;
                                    }
                                }

                                if (!findWordByMousePos) {
                                    findWord = DealNotGetLineWord(findWord, lineInfo.wordInfos, lineInfo.index);
                                }
                            }
                        }
                    }
                    break;
            }
            // true means the point lay in this line's band and within its limit, whether the
            // character came from the word walk or from DealNotGetLineWord.
            return hasFind;
        }

        /// <summary>
        /// 处理未找到行的情况
        /// </summary>
        /// <param name="findWord">单词查找结果信息</param>
        /// <param name="wordInfos">行字符信息集合</param>
        /// <param name="lineIndex">行索引</param>
        private static FindWordInfo DealNotGetLineWord(FindWordInfo findWord, List<WordInfo> wordInfos, int lineIndex) {
            // The caret goes after the line's last character. If that is a newline, the character
            // before it is used instead. A line holding only a newline keeps the newline with the
            // caret before it. An empty list leaves wordInfo as passed in. FindWordInfo is a
            // struct passed by value, so callers must use the returned copy.
            findWord.isWordRight = true;
            if (wordInfos.Count > 0) {
                findWord.wordInfo = wordInfos[wordInfos.Count - 1];
                findWord.lineWordIndex = wordInfos.Count - 1;
                if (findWord.wordInfo.character == '\n') {
                    if (wordInfos.Count > 1) {
                        findWord.wordInfo = wordInfos[wordInfos.Count - 2];
                        findWord.lineWordIndex = wordInfos.Count - 2;  //如果最后一个是换行符则对话框的下标设置为前面的字符的
                    } else {
                        findWord.isWordRight = false;
                    }
                }
            }
            findWord.lineIndex = lineIndex;
            findWord.isMousePositionWord = false;
            return findWord;
        }
        /// <summary>
        /// Gets the text box width.
        /// </summary>
        /// <returns>The text box width.</returns>
        public float GetTextBoxWidth() {
            return attribute.GetTextBoxWidth();
        }

        /// <summary>
        /// Gets the text box height.
        /// </summary>
        /// <returns>The text box height.</returns>
        public float GetTextBoxHeight() {
            return attribute.GetTextBoxHeight();
        }

        /// <summary>
        /// 自适应边框大小
        /// </summary>
        /// <returns>The border.</returns>
        /// <param name="adjustPosition">调节后text中心xy的位置</param>
        /// <param name="adjustToTopBorder">true调节到上边或左边，false调节到下边或右边</param>
        public bool AutoAdjustBorder(out Vector3 adjustPosition, bool adjustToTopBorder = true) {
            // adjustPosition starts at the parent's world position and only this out value is
            // changed; moving the transform is up to the caller.
            Transform textTransfrom = gameObject.transform.parent;
            adjustPosition = textTransfrom.position;

            // This assignment writes through to the attribute, so AdaptionByWordWhenEdit is turned
            // into AdaptionByWord permanently and this call then makes no adjustment.
            if (textAdaption == TextAdaption.AdaptionByWordWhenEdit) {
                textAdaption = TextAdaption.AdaptionByWord;
            }

            bool isNeedAdjust = textAdaption != TextAdaption.AdaptionByWord;

            if (isNeedAdjust) {
                float size = 0;
                // Vertical directions compare the box width with realWidth along the right axis;
                // the others compare the box height with realHeight along the up axis.
                if (FlyingText.IsVertical(textDirection)) {
                    size = GetTextBoxWidth();
                } else {
                    size = GetTextBoxHeight();
                }

                // The shift is half the slack, scaled to world units. Box height 100, realHeight
                // 60 and lossyScale.y 2 give 40*0.5*2 = 40 along up for Upper toward the top
                // border, and the opposite sign for Lower. Other alignments leave the position
                // unchanged.
                switch (verticalAlign) {
                    case VerticalAlign.Upper:
                    case VerticalAlign.UpperCenter:
                        if (FlyingText.IsVertical(textDirection)) {
                            if (adjustToTopBorder) {
                                adjustPosition += textTransfrom.right * (size - realWidth) * 0.5f * textTransfrom.lossyScale.x;
                            } else {
                                adjustPosition -= textTransfrom.right * (size - realWidth) * 0.5f * textTransfrom.lossyScale.x;
                            }
                        } else {
                            if (adjustToTopBorder) {
                                adjustPosition += textTransfrom.up * (size - realHeight) * 0.5f * textTransfrom.lossyScale.y;
                            } else {
                                adjustPosition -= textTransfrom.up * (size - realHeight) * 0.5f * textTransfrom.lossyScale.y;
                            }
                        }
                        break;
                    case VerticalAlign.Lower:
                    case VerticalAlign.LowerCenter:
                        if (FlyingText.IsVertical(textDirection)) {
                            if (adjustToTopBorder) {
                                adjustPosition -= textTransfrom.right * (size - realWidth) * 0.5f * textTransfrom.lossyScale.x;
                            } else {
                                adjustPosition += textTransfrom.right * (size - realWidth) * 0.5f * textTransfrom.lossyScale.x;
                            }
                        } else {
                            if (adjustToTopBorder) {
                                adjustPosition -= textTransfrom.up * (size - realHeight) * 0.5f * textTransfrom.lossyScale.y;
                            } else {
                                adjustPosition += textTransfrom.up * (size - realHeight) * 0.5f * textTransfrom.lossyScale.y;
                            }
                        }
                        break;
                }
                // true only reports that the adaption mode calls for border adjustment; for
                // alignments not handled above the position is unchanged.
                return true;
            } else
                return false;

        }

        /// <summary>
        /// Returns the largest left padding plus first-word width over all lines, or 0 with no
        /// lines. Lines (padding 5, first word 10) and (padding 0, first word 12) give 15. An empty
        /// line counts as its padding alone.
        /// </summary>
        public float GetLineMinWidth() {
            float minWidth = 0;
            for (int i = 0; i < lineInfos.Count; i++) {
                LineInfo lineInfo = lineInfos[i];
                float width = lineInfo.paddingLeft;
                if (lineInfo.wordInfos.Count > 0) {
                    width += lineInfo.wordInfos[0].width;
                }
                if (width > minWidth) {
                    minWidth = width;
                }
            }
            return minWidth;
        }

        /// <summary>
        /// Limits a ratio to 0..1. NaN passes through unchanged because both comparisons are false
        /// for it.
        /// </summary>
        private float ClampRatio(float ratio) {
            if (ratio < 0) ratio = 0;
            else if (ratio > 1) ratio = 1;
            return ratio;
        }


        /// <summary>
        /// 内存优化添加
        /// </summary>
        internal Dictionary<string, Texture2D> texturePool = new Dictionary<string, Texture2D>();

        /// <summary>
        /// Null textures are ignored and an existing entry for the same path is overwritten. As a
        /// Dictionary key, path must not be null.
        /// </summary>
        internal void AddTexture(string path, Texture2D texture) {
            if (texture != null) {
                texturePool[path] = texture;
            }
        }
        /// <summary>
        /// Only the dictionary entries are dropped; the Texture2D objects themselves are not
        /// destroyed here.
        /// </summary>
        internal void ClearTexture() {
            texturePool.Clear();
        }
        /// <summary>
        /// Returns false, with texture set to null, when the path was never added or the dictionary
        /// has been cleared.
        /// </summary>
        internal bool GetTexture(string path, out Texture2D texture) {
            return texturePool.TryGetValue(path, out texture);
        }

        /// <summary>
        /// The default value has wordInfo null, both indexes 0 and both flags false. Since
        /// lineIndex 0 is also a real first line, callers test wordInfo for null to tell that
        /// nothing was found.
        /// </summary>
        public struct FindWordInfo {
            /// <summary>
            /// 判断鼠标位置在字符左侧还是右侧true右侧false左侧
            /// </summary>
            public bool isWordRight;
            /// <summary>
            /// 查到的单词对象
            /// </summary>
            public WordInfo wordInfo;
            /// <summary>
            /// 检索到单词对象的行索引
            /// </summary>
            public int lineIndex;
            /// <summary>
            /// 检索到单词对象在行内的索引
            /// </summary>
            public int lineWordIndex;
            /// <summary>
            /// 检索到的单词是否是用鼠标点中去得
            /// </summary>
            public bool isMousePositionWord;
        }
    }

    #endregion
}
