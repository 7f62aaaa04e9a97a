/*
 * Loads FreeType font faces once and serves them to the 3D text builder. GetFont turns a family
 * name into a SharpFontInfo, caching hits and misses in two static collections, and falls back to
 * a default font or to a separately loaded specific-character font. The main GetObject turns an
 * ITextInfo into an Attribute with ParseToAttribute and passes it to GenerateText to build or
 * update the text object. It then reparents that object, moves its colliders and refreshes the
 * background plate. All state is static: CheckSetup runs Initialize lazily, and GetFont reads
 * FontInfo directly, so it relies on Initialize having run. The class also has metric helpers that
 * scale font-unit values by size / unitsPerEM, character-class tests, and CalcBoxCollider, which
 * sizes one or two box colliders from the laid-out text.
 */
using PriviZo.Hyperlink;
using SharpFont;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace PriviZo.FlyingText3D
{
    public class FlyingText
    {
        /// <summary>
        /// Name GetFont falls back to when a requested family is missing. GetFont overwrites it
        /// with the matching font's displayName when the default is found only through HasFontName.
        /// </summary>
        public static string DefaultFontName = "Microsoft YaHei";

        /// <summary>
        /// Character codes that IsPhraseAdsorbent compares against one at a time; each char is
        /// widened to int before it is compared.
        /// </summary>
        public static int[] PhraseAdsorbentCharCode = new int[] { 33, 34, 39, 41, 44, 46, 58, 59, 63, 93, 125, 0xF9, 0xFC };

        //此处最左或左上角定点绘制
        public static char[] OverflowOnceCharCode = new char[]{'》', '，', '。', '？', '、', '：', '；', '”', '’', '】', '}' };

        public struct UnderStrikelineWordInfo
        {
            public Mesh mesh;
            public float width;
            public float height;
            public float maxWidth;
            public float maxHeight;
            public float depth;
            public float minY;
            public WordInfo wordInfo;
            public WordInfo maxLineWordInfo;
        }

        public const float AccumulationScale = 1.25f;

        /// <summary>
        /// Extra face loaded from a path or from the project folder by Initialize, or the first
        /// loaded font when neither of those loads. GetFont and GetCanGenerateFont consult it when
        /// a name or a character has no other match, and they use it without a null check.
        /// </summary>
        private static SharpFontInfo _specificCharacterFontInfo;
        public static SharpFontInfo SpecificCharacterFontInfo
        {
            get
            {
                return _specificCharacterFontInfo;
            }
        }

        /// <summary>
        /// Filled by LoadFont.Load in Initialize and replaced as a whole by
        /// RefreshFontDisplayFamily, whose keys are the display names it chooses.
        /// </summary>
        private static Dictionary<string, SharpFontInfo> _fontInfo;
        //key:字体名称 value:字体SharpFontInfo
        public static Dictionary<string, SharpFontInfo> FontInfo
        {
            get
            {
                return _fontInfo;
            }
        }

        /// <summary>
        /// Lowercase colour names mapped to Unity's built-in colours. It is created by Initialize,
        /// so it is null before the first setup that finds fonts.
        /// </summary>
        public static Dictionary<string, Color> _colorDictionary;

        /// <summary>
        /// Runs when any FlyingText instance is finalized, but it acts on the static font state: it
        /// disposes every loaded face and clears the dictionary. The specific font is disposed only
        /// inside that branch, so it is left alone when _fontInfo is already null.
        /// </summary>
        ~FlyingText()
        {
            if (_fontInfo != null)
            {
                foreach (var item in _fontInfo)
                {
                    item.Value.DisposeFace();
                }
                _fontInfo = null;

                if (_specificCharacterFontInfo != null)
                {
                    _specificCharacterFontInfo.DisposeFace();
                    _specificCharacterFontInfo = null;
                }
            }
        }

        /// <summary>
        /// Set only at the end of an Initialize run that found fonts; while it is false, CheckSetup
        /// keeps calling Initialize.
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// True after an Initialize run that loaded no fonts; CheckSetup reports failure from this
        /// flag.
        /// </summary>
        private static bool _noFontsAvailable = false;

        // 对项目和自己的解析做简单定制
        public static readonly char[] _removeChars = new char[] { '\n', '\r', '\"', '\'', '\t' };

        //当前OS下不存在的字体 list
        private static List<string> OSWithoutFontList = new List<string>();

        //当前OS下 存在版的字体<字体名称,字体对应的SharpFontInfo>
        private static Dictionary<string, SharpFontInfo> OSGetFontList = new Dictionary<string, SharpFontInfo>();

        /// <summary>
        /// Does nothing after one successful run. Fonts come from LoadFont.Load with the optional
        /// byte arrays. A throw there is logged and treated like an empty result, which leaves
        /// _initialized false so the next CheckSetup tries again. After that the specific font is
        /// chosen, the colours are set up, and the shared materials and textures go into ObjectPool
        /// before _initialized is set.
        /// </summary>
        public static void Initialize(List<byte[]> fontsByte = null)
        {
            if (_initialized)
            {
                return;
            }

            //init主程序内绘制版本字体
            try
            {
                // A throw here leaves _fontInfo as it was before the call.
                _fontInfo = LoadFont.Load(fontsByte);
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }

            // Returning here keeps _initialized false, so the specific font, colours and pools
            // below are not set up.
            if (_fontInfo == null || _fontInfo.Count == 0)
            {
                _noFontsAvailable = true;
                _initialized = false;
                Log.LogError("Font count is zero.");
                return;
            }
            else
            {
                _noFontsAvailable = false;
            }

            //优先级 1.自动下载官方字体 2.项目资源指定的字体文件 3.沿用当前程序字体
            string specificFontPath = InstallFreetype.GetSpecificFontPath();
            // An empty path goes straight to the project folder, and a path that fails to load
            // also falls back to it.
            if (string.IsNullOrEmpty(specificFontPath))
            {
                LoadProjectSpecificFont();
            }
            else
            {
                if (!LoadSpecificFont(specificFontPath))
                {
                    LoadProjectSpecificFont();
                }
            }

            // When neither source produced a face, the first entry of _fontInfo stands in, so
            // later code can read _specificCharacterFontInfo without a null check.
            if (_specificCharacterFontInfo == null && _fontInfo.Count > 0)
            {
                _specificCharacterFontInfo = _fontInfo.ElementAt(0).Value;
            }

            // Keys are lowercase, and the dictionary uses the default case-sensitive comparer, so
            // lookups with other casing miss.
            _colorDictionary = new Dictionary<string, Color>();
            _colorDictionary.Add("red", Color.red);
            _colorDictionary.Add("green", Color.green);
            _colorDictionary.Add("blue", Color.blue);
            _colorDictionary.Add("white", Color.white);
            _colorDictionary.Add("black", Color.black);
            _colorDictionary.Add("yellow", Color.yellow);
            _colorDictionary.Add("cyan", Color.cyan);
            _colorDictionary.Add("magenta", Color.magenta);
            _colorDictionary.Add("gray", Color.gray);
            _colorDictionary.Add("grey", Color.grey);

            // The shared materials and textures, pooled under the names GenerateText and the
            // input read them by.
            foreach (string path in new[] { StringDefine.TEXT_3D_MAINT, StringDefine.EDGE_MAT, StringDefine.ART2_NEON_EDGE_MAT,
                StringDefine.ART2_NEON_MAIN_MAT, StringDefine.ART_MAGMA_MAT, StringDefine.WORD_ART_MAT, StringDefine.TEXTURE_MAT,
                StringDefine.BG_MAT, StringDefine.HIGHTLIGHT_MAT, StringDefine.CARET_MAT })
            {
                // Resources.Load gives null for an asset it can't find, and that null is what is
                // passed to ObjectPool.Add under the path.
                ObjectPool<Material>.Add(path, Resources.Load<Material>(path));
            }
            foreach (string path in new[] { StringDefine.TEXTURE_EMOJI, StringDefine.CURSOR_DEFAULT, StringDefine.CURSOR_INPUT_DRAG,
                StringDefine.CURSOR_FORBID, StringDefine.CURSOR_INPUT_HORIZONTAL, StringDefine.CURSOR_INPUT_VERTICAL })
            {
                ObjectPool<Texture2D>.Add(path, Resources.Load<Texture2D>(path));
            }

            // Set last, so an exception thrown above leaves setup to be run again.
            _initialized = true;
        }

        /// <summary>
        /// Opens the face at the given path on the shared LoadFont.library, creating the library on
        /// first use, and wraps it as the specific font. Any exception makes it return false so
        /// Initialize can try the project folder instead.
        /// </summary>
        private static bool LoadSpecificFont(string specificFontPath)
        {
            try
            {
                if (LoadFont.library == null)
                {
                    LoadFont.library = new Library();
                }
                Face face = new Face(LoadFont.library, specificFontPath);

                _specificCharacterFontInfo = new SharpFontInfo();
                Dictionary<int, string> allFullName = new Dictionary<int, string>();
                // The only name entry this font gets: the face's family name under key 1033.
                allFullName.Add(1033, face.FamilyName);
                _specificCharacterFontInfo.SetFont(face, specificFontPath, allFullName);
                _specificCharacterFontInfo.displayName = face.FamilyName;
                _specificCharacterFontInfo.indexInList = 0;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as the path overload, but it builds the face from memory at face index 0 and stores
        /// no path.
        /// </summary>
        private static bool LoadSpecificFont(byte[] fontFileBytes)
        {
            try
            {
                if (LoadFont.library == null)
                {
                    LoadFont.library = new Library();
                }

                //face的Library必须同其他项目需要的Library同一个（避免Library被释放）
                Face face = new Face(LoadFont.library, fontFileBytes, 0);

                _specificCharacterFontInfo = new SharpFontInfo();
                Dictionary<int, string> allFullName = new Dictionary<int, string>();
                allFullName.Add(1033, face.FamilyName);
                // The path is null because the face came from memory.
                _specificCharacterFontInfo.SetFont(face, null, allFullName);
                _specificCharacterFontInfo.displayName = face.FamilyName;
                _specificCharacterFontInfo.indexInList = 0;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the first *.ttf found directly in ProjectSpecificFontFolder, if the folder and
        /// such a file exist; subfolders and other extensions are not searched. A read error is
        /// logged. A file that reads but fails to parse only leaves the false result of
        /// LoadSpecificFont, which this method does not check.
        /// </summary>
        private static void LoadProjectSpecificFont()
        {
            string specificFolder = InstallFreetype.ProjectSpecificFontFolder;
            if (Directory.Exists(specificFolder))
            {
                string[] fileNames = Directory.GetFiles(specificFolder, "*.ttf", SearchOption.TopDirectoryOnly);
                if (fileNames.Length > 0)
                {
                    try
                    {
                        LoadSpecificFont(File.ReadAllBytes(fileNames[0]));
                    }
                    catch
                    {
                        Log.LogError("Failed Read Project Specific Font.");
                    }
                }
            }
        }

        /// <summary>
        /// Lazy setup guard used by the builders. It calls Initialize when needed and returns false
        /// only when that run found no fonts.
        /// </summary>
        private static bool CheckSetup()
        {
            if (!_initialized)
            {
                Initialize();
                if (_noFontsAvailable)
                {
                    Log.LogError("No fonts have been defined. Please add at least one font to the Text3D inspector.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new object: textObject is null, so the final overload takes the create path.
        /// </summary>
        [Obsolete("Please use FlyingText.GetObject(GameObject textObject, GameObject parent, ITextInfo textInfo, bool update) replace.")]
        public static GameObject GetObject(string text, TextInfo textInfo, bool separateObjects, bool combineCollider = true)
        {
            return GetObject(null, text, textInfo, separateObjects, combineCollider);
        }
        [Obsolete("Please use FlyingText.GetObject(GameObject textObject, GameObject parent, ITextInfo textInfo, bool update) replace.")]
        public static GameObject GetObject(string text, ITextInfo textInfo, bool separateObjects, bool combineCollider = true)
        {
            return GetObject(null, text, textInfo, separateObjects, combineCollider);
        }
        /// <summary>
        /// Passes update true, so an existing textObject is rebuilt in place through
        /// UpdateObjectCombine.
        /// </summary>
        [Obsolete("Please use FlyingText.GetObject(GameObject textObject, GameObject parent, ITextInfo textInfo, bool update) replace.")]
        public static GameObject UpdateObject(GameObject textObject, string text, TextInfo textInfo, bool separateObjects, bool combineCollider = true)
        {
            return GetObject(textObject, text, textInfo, separateObjects, combineCollider, true);
        }
        [Obsolete("Please use FlyingText.GetObject(GameObject textObject, GameObject parent, ITextInfo textInfo, bool update) replace.")]
        public static GameObject UpdateObject(GameObject textObject, string text, ITextInfo textInfo, bool separateObjects, bool combineCollider = true)
        {
            return GetObject(textObject, text, textInfo, separateObjects, combineCollider, true);
        }
        /// <summary>
        /// Checks setup and null text itself, then casts textInfo and hands it to the ITextInfo
        /// overload.
        /// </summary>
        [Obsolete("Please use FlyingText.GetObject(GameObject textObject, GameObject parent, ITextInfo textInfo, bool update) replace.")]
        public static GameObject GetObject(GameObject textObject, string s, TextInfo textInfo, bool separateObjects, bool combineCollider, bool update = false)
        {
            if (!CheckSetup())
                return textObject;

            if (s == null)
            {
                Log.LogError("Text can't null.");
                return textObject;
            }

            return GetObject(textObject, s, (ITextInfo)textInfo, separateObjects, combineCollider, update);
        }


        /// <summary>
        /// Builds or rebuilds the 3D text for textInfo and returns the resulting object. It returns
        /// textObject unchanged when setup fails or the text is null. The attribute is always built
        /// with separateObjects false and combineCollider true.
        /// </summary>
        public static GameObject GetObject(GameObject textObject, GameObject parent, ITextInfo textInfo, bool update)
        {
            if (!CheckSetup())
                return textObject;

            if (textInfo.text == null)
            {
                Log.LogError("Text can't null.");
                return textObject;
            }

            Attribute attribute = ParseToAttribute(textInfo, false, true);
            GameObject go = textObject;
            // update is ignored when textObject is null, so a fresh object is created instead.
            if (update && textObject != null)
            {
                go = GenerateText.UpdateObjectCombine(textObject, textInfo.text, attribute);
            }
            else
            {
                go = GenerateText.GetObjectCombine(textObject, textInfo.text, attribute, true);
                // Only newly created objects are reparented; the update path leaves the hierarchy
                // as it is.
                if (parent != null)
                {
                    if (go != null)
                    {
                        // worldPositionStays false keeps the generated object's local transform,
                        // so the parent transform set from textInfo on the next lines is what
                        // places it.
                        go.transform.SetParent(parent.transform, false);
                        parent.transform.localPosition = textInfo.parentLocalPosition;
                        parent.transform.localRotation = Quaternion.Euler(textInfo.parentLocalRotation);
                        parent.transform.localScale = textInfo.parentLocalScale;

                        // Moves the box colliders onto the parent: they are copied by index and
                        // the originals are destroyed.
                        CopyCollider(go, parent.gameObject);
                    }
                }
            }

            // 设置底色
            UpdateBackgroundColor(go);

            // go may be null here if generation returned null; UpdateBackgroundColor returns early
            // in that case.
            return go;
        }

        /// <summary>
        /// Null becomes empty and NUL characters are removed before parsing. Each split paragraph
        /// copies justify, lineSpacing, lineSpacingFormat and numberType from the object's
        /// settings, and the paragraphs are numbered. Nothing happens
        /// if no TextObjectInfo is found in the children.
        /// </summary>
        public static void ReplaceText(GameObject textObject, string text)
        {
            if (textObject != null)
            {
                if (text == null || text == string.Empty)
                {
                    text = "";
                }
                text = text.Replace("\0", "");

                // Children are searched as well as the object itself. The object that carries the
                // component, not textObject, is the one that gets rebuilt.
                TextObjectInfo textInfo = textObject.GetComponentInChildren<TextObjectInfo>();
                if (textInfo != null)
                {
                    List<ICharInfo> characters = AnalysisUtility.ParseText(text, textInfo.richInfo);
                    List<List<ICharInfo>> paragraphContentCharInfos = ParagraphHelper.SplitParagraph(characters);

                    List<IParagraph> textParagraphInfos = new List<IParagraph>();
                    // One Paragraph for each block from SplitParagraph, indexed by position; the
                    // characters go in at offset 0 of each empty paragraph.
                    for (int i = 0; i < paragraphContentCharInfos.Count; i++)
                    {
                        IParagraph textParagraphInfo = new Paragraph();
                        textParagraphInfo.index = i;
                        textParagraphInfo.paragraphExtend.justify = textInfo.paragraphExtend.justify;
                        textParagraphInfo.paragraphExtend.lineSpacing = textInfo.paragraphExtend.lineSpacing;
                        textParagraphInfo.paragraphExtend.lineSpacingFormat = textInfo.paragraphExtend.lineSpacingFormat;
                        textParagraphInfo.textNumberInfo.NumberType = textInfo.paragraphExtend.numberType;
                        textParagraphInfo.InsertCharInfo(paragraphContentCharInfos[i], 0);
                        textParagraphInfos.Add(textParagraphInfo);
                    }
                    ParagraphHelper.UpdateTextNumber(textParagraphInfos);

                    textInfo.text = text;
                    textInfo.paragraphInfo = textParagraphInfos;
                    // With update false and an existing object, this goes through
                    // GenerateText.GetObjectCombine with that object and no parent. textInfo is
                    // converted by TextInfo.ParseTextInfo after its text and paragraphs were
                    // replaced, so the new content is what gets built.
                    GetObject(textInfo.gameObject, null, TextInfo.ParseTextInfo(textInfo), false);
                }
            }
        }

        /// <summary>
        /// Rebuilds through the four-argument GetObject and leaves the caller's textInfo.text set
        /// to s afterwards.
        /// </summary>
        [Obsolete("Please use FlyingText.GetObject(GameObject textObject, GameObject parent, ITextInfo textInfo, bool update) replace.")]
        public static GameObject GetObject(GameObject textObject, string s, ITextInfo textInfo, bool separateObjects, bool combineCollider, bool update = false)
        {
            // The text drawn is s; separateObjects and combineCollider are not passed on.
            textInfo.text = s;
            return GetObject(textObject, null, textInfo, update);
        }

        /// <summary>
        /// Copies layout and style from textInfo and the global Text3DSetting into one Attribute,
        /// then adds the widest and tallest possible glyph box for the chosen font. separateObjects
        /// and combineCollider are stored as given; the main GetObject passes false and true.
        /// </summary>
        public static Attribute ParseToAttribute(ITextInfo textInfo, bool separateObjects, bool combineCollider)
        {
            // 转换Text3DAttribute，减少参数传递
            Attribute attribute = new Attribute();
            attribute.text = textInfo.text;
            attribute.richInfo = textInfo.richInfo;
            // Negative depth is written back to textInfo as 0. separateEdge below reads this
            // clamped value, so only a positive depth gives separate edges.
            textInfo.richInfo.depth = (textInfo.richInfo.depth < 0f) ? 0 : textInfo.richInfo.depth;
            attribute.backColor = textInfo.backColor;
            attribute.hasBackColor = textInfo.hasBackColor;
            attribute.textDirection = textInfo.textDirection;
            attribute.maxWidth = textInfo.maxWidth;
            attribute.resolution = Text3DSetting.Resolution;
            attribute.verticalAlign = textInfo.verticalAlign;
            attribute.anchor = Text3DSetting.TextAnchor;
            attribute.zAnchor = Text3DSetting.ZAnchor;
            attribute.separateObjects = separateObjects;
            attribute.combineCollider = combineCollider;
            attribute.separateEdge = (Text3DSetting.SeparateEdge && textInfo.richInfo.depth > 0);
            attribute.material = Text3DSetting.FontMaterial;
            attribute.richEffectMaterial = Text3DSetting.RichEffectMaterial;
            attribute.edgeMaterial = Text3DSetting.EdgeMaterial;
            attribute.padding = textInfo.padding;
            attribute.localPosition = textInfo.localPosition;
            attribute.parentLocalPosition = textInfo.parentLocalPosition;
            attribute.parentLocalRotation = textInfo.parentLocalRotation;
            attribute.parentLocalScale = textInfo.parentLocalScale;
            attribute.splitWord = textInfo.splitWord;
            attribute.textAdaption = textInfo.textAdaption;
            attribute.paragraphInfo = textInfo.paragraphInfo;
            attribute.paragraphExtend = textInfo.paragraphExtend;
            attribute.minSize = textInfo.minSize;
            attribute.columnCount = textInfo.columnCount;
            attribute.columnInterval = textInfo.columnInterval;
            attribute.backImageData = textInfo.backImageData;
            attribute.backgroundImageType = textInfo.backgroundImageType;
            attribute.isInfinityLineWidth = textInfo.isInfinityLineWidth;
            attribute.isInputing = textInfo.isInputing;
            // A width of zero or less on horizontal text without infinite line width becomes
            // float.MaxValue. Example: textWidth 0, Horizontal and isInfinityLineWidth false give
            // float.MaxValue; the same with Vertical keeps 0. The height on the next line follows
            // the mirrored rule for vertical directions.
            attribute.textWidth = (textInfo.textWidth <= 0 && !IsVertical(textInfo.textDirection) && !textInfo.isInfinityLineWidth) ? float.MaxValue : textInfo.textWidth;
            attribute.textHeight = (textInfo.textHeight <= 0 && IsVertical(textInfo.textDirection) && !textInfo.isInfinityLineWidth) ? float.MaxValue : textInfo.textHeight;

            // Unknown family names go through GetFont's fallback, so the bounds below may come
            // from another font.
            SharpFontInfo fontInfo = GetFont(attribute.richInfo.fontFamilyName);
            {
                float scale = 1f / fontInfo.unitsPerEM;
                float fontRealSize = scale * (attribute.richInfo.size);
                float extraSpace;
                float characterMultiplier;
                TextDataConversionUtility.ParseCharacterSpacing(attribute.richInfo.characterSpacing, out extraSpace, out characterMultiplier);
                // Font units are multiplied by size / unitsPerEM; extraSpace is divided by scale
                // so it is first brought into font units. Example: unitsPerEM 1000, fontXMax 1000,
                // fontXMin -200, size 10, extraSpace 0.1 and multiplier 1 give (1200 + 100) * 0.01
                // = 13.
                attribute.maxWordWidth = (fontInfo.fontXMax - fontInfo.fontXMin + extraSpace / scale) * (fontRealSize * characterMultiplier);
                // Same scaling with lineHeight in place of the horizontal extent; the extra space
                // is added here too.
                attribute.maxWordHeight = (fontInfo.lineHeight + extraSpace / scale) * (fontRealSize * characterMultiplier);
            }
            return attribute;
        }

        /// <summary>
        /// Pairs colliders by index: existing colliders on the target are reused in order, missing
        /// ones are added, and extra ones on the target are left untouched. Only center and size
        /// are copied. Each source collider is removed with Object.Destroy, which takes effect at
        /// the end of the frame, so it can still be found on from until then.
        /// </summary>
        private static void CopyCollider(GameObject from, GameObject to)
        {
            BoxCollider[] fromColliders = from.GetComponents<BoxCollider>();
            BoxCollider[] toColliders = to.GetComponents<BoxCollider>();
            for (int i = 0; i < fromColliders.Length; i++)
            {
                BoxCollider collider;
                if (i < toColliders.Length)
                {
                    collider = toColliders[i];
                }
                else
                {
                    collider = to.AddComponent<BoxCollider>();
                }
                collider.center = fromColliders[i].center;
                collider.size = fromColliders[i].size;

                UnityEngine.Object.Destroy(fromColliders[i]);
            }
        }

        #region Font相关
        /// <summary>
        /// Vertical, Rotate90, Rotate270 and Accumulation count as vertical; Horizontal and any
        /// other value do not. ParseToAttribute and CalcBoxCollider use this to pick which axis is
        /// treated as unbounded or takes the overflow.
        /// </summary>
        public static bool IsVertical(TextDirection textDirection)
        {
            switch (textDirection)
            {
                default:
                    return false;
                case TextDirection.Vertical:
                case TextDirection.Rotate90:
                case TextDirection.Rotate270:
                case TextDirection.Accumulation:
                    return true;
            }
        }

        /// <summary>
        /// Returns the glyph's advanceX as stored, without the size / unitsPerEM scaling the other
        /// metric helpers apply. It returns 0 when the font can't be found or the glyph can't be
        /// set up. SetGlyphBaseData must succeed before font.glyphs is read for this character.
        /// </summary>
        public static float GetCharWidth(char character, string fontFamilyName)
        {
            SharpFontGlyph glyph = null;
            SharpFontInfo font = FlyingText.GetFont(fontFamilyName);
            if (font != null)
            {
                if (!font.SetGlyphBaseData(character))
                {
                    return 0;
                }
                glyph = font.glyphs[character];
                return glyph.advanceX;
            }
            return 0;
        }

        /// <summary>
        /// Same glyph-box formula that ParseToAttribute uses for maxWordWidth and maxWordHeight;
        /// both outputs stay 0 when GetFont returns null.
        /// </summary>
        public static void GetFontMaxCharWidthAndHeight(string fontFamilyName, float fontSize, float characterSpacing, out float maxCharWidth, out float maxCharHeight)
        {
            maxCharWidth = 0;
            maxCharHeight = 0;

            SharpFontInfo fontInfo = FlyingText.GetFont(fontFamilyName);
            if (fontInfo != null)
            {
                float scale = 1f / fontInfo.unitsPerEM;
                float fontRealSize = scale * fontSize;
                float extraSpace;
                float characterMultiplier;
                TextDataConversionUtility.ParseCharacterSpacing(characterSpacing, out extraSpace, out characterMultiplier);
                maxCharWidth = (fontInfo.fontXMax - fontInfo.fontXMin + extraSpace / scale) * (fontRealSize * characterMultiplier);
                maxCharHeight = (fontInfo.lineHeight + extraSpace / scale) * (fontRealSize * characterMultiplier);
            }
        }


        /// <summary>
        /// With fixedLineSpacing, lineSpacing is an absolute height and is returned as is.
        /// Otherwise it multiplies the font's lineHeight: lineHeight 1300, unitsPerEM 1000, size 10
        /// and lineSpacing 1.5 give 1300 * 1.5 * 0.01 = 19.5. A font that can't be found is logged
        /// and gives 0.
        /// </summary>
        public static float GetLineHeight(string fontFamilyName, float fontSize, float lineSpacing, bool fixedLineSpacing = false)
        {
            if (fixedLineSpacing)
            {
                return lineSpacing;
            }
            SharpFontInfo fontInfo = FlyingText.GetFont(fontFamilyName);
            if (fontInfo == null)
            {
                Log.LogError(string.Format("Can't get font by font name is {0}", fontFamilyName));
                return 0;
            }
            float scale = 1f / fontInfo.unitsPerEM;
            float fontRealSize = scale * fontSize;
            return fontInfo.lineHeight * lineSpacing * fontRealSize;
        }

        /// <summary>
        /// The font-unit fontYMin is scaled by size / unitsPerEM: unitsPerEM 1000, fontYMin -250
        /// and size 20 give -5. A font that can't be found is logged and gives 0.
        /// </summary>
        public static float GetFontYMin(string fontFamilyName, float fontSize)
        {
            SharpFontInfo fontInfo = FlyingText.GetFont(fontFamilyName);
            if (fontInfo == null)
            {
                Log.LogError(string.Format("Can't get font by font name is {0}", fontFamilyName));
                return 0;
            }
            float scale = 1f / fontInfo.unitsPerEM;
            float fontRealSize = scale * fontSize;
            return fontInfo.fontYMin * fontRealSize;
        }

        /// <summary>
        /// Same scaling as GetFontYMin, applied to fontYMax.
        /// </summary>
        public static float GetFontYMax(string fontFamilyName, float fontSize)
        {
            SharpFontInfo fontInfo = FlyingText.GetFont(fontFamilyName);
            if (fontInfo == null)
            {
                Log.LogError(string.Format("Can't get font by font name is {0}", fontFamilyName));
                return 0;
            }
            float scale = 1f / fontInfo.unitsPerEM;
            float fontRealSize = scale * fontSize;
            return fontInfo.fontYMax * fontRealSize;
        }

        /// <summary>
        /// Same scaling as GetFontYMin, applied to fontXMin.
        /// </summary>
        public static float GetFontXMin(string fontFamilyName, float fontSize)
        {
            SharpFontInfo fontInfo = FlyingText.GetFont(fontFamilyName);
            if (fontInfo == null)
            {
                Log.LogError(string.Format("Can't get font by font name is {0}", fontFamilyName));
                return 0;
            }
            float scale = 1f / fontInfo.unitsPerEM;
            float fontRealSize = scale * fontSize;
            return fontInfo.fontXMin * fontRealSize;
        }

        /// <summary>
        /// Same scaling as GetFontYMin, applied to fontXMax.
        /// </summary>
        public static float GetFontXMax(string fontFamilyName, float fontSize)
        {
            SharpFontInfo fontInfo = FlyingText.GetFont(fontFamilyName);
            if (fontInfo == null)
            {
                Log.LogError(string.Format("Can't get font by font name is {0}", fontFamilyName));
                return 0;
            }
            float scale = 1f / fontInfo.unitsPerEM;
            float fontRealSize = scale * fontSize;
            return fontInfo.fontXMax * fontRealSize;
        }

        //是否存在指定字体
        public static bool HasCharacter(char character, string fontFamilyName)
        {
            // Fallback is off, so an unknown family gives false instead of testing a substitute
            // font.
            SharpFontInfo font = FlyingText.GetFont(fontFamilyName, false);
            if (font != null)
            {
                return font.HasCharacter(character);
            }

            return false;
        }
        #endregion

        #region Collider

        /// <summary>
        /// Sizes the first BoxCollider on the text object from the laid-out width and height and
        /// the renderers' depth. For NoAdaption text it also sizes a second collider covering the
        /// larger of the box and the real text extent. Sizes are divided by local scale, with a
        /// zero scale axis counted as 1, so the collider's world size matches the measured size.
        /// </summary>
        public static void CalcBoxCollider(TextObjectInfo textInfo)
        {
            if (textInfo == null)
                return;

            Transform textTransform = textInfo.transform;
            Vector3 position = textTransform.position;
            Quaternion rotation = textTransform.rotation;
            // Renderer bounds are world-space and axis-aligned; moving the object to the origin
            // with no rotation lines them up with its own axes while they are measured.
            textTransform.position = Vector3.zero;
            textTransform.rotation = Quaternion.Euler(Vector3.zero);

            Vector3 center = Vector3.zero;
            Renderer[] renderers = textTransform.GetComponentsInChildren<Renderer>();
            foreach (Renderer child in renderers)
            {
                center = center + child.bounds.center;
            }
            // The bounds start as a point at this averaged centre and grow to hold every renderer;
            // only their z size is used below.
            center = center / textTransform.GetComponentsInChildren<Transform>().Length;
            Bounds bounds = new Bounds(center, Vector3.zero);
            foreach (Renderer renderer in renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }

            // Read before any collider is added, so the index checks below see only the colliders
            // that existed on entry: slot 0 is the text box and slot 1 the real-extent box.
            BoxCollider[] boxColliders = textTransform.GetComponents<BoxCollider>();
            BoxCollider boxCollider;
            if (boxColliders == null || boxColliders.Length == 0)
            {
                boxCollider = textTransform.gameObject.AddComponent<BoxCollider>();
            }
            else
            {
                boxCollider = boxColliders[0];
            }
            var scaleX = Mathf.Approximately(textTransform.localScale.x, 0) ? 1 : textTransform.localScale.x;
            var scaleY = Mathf.Approximately(textTransform.localScale.y, 0) ? 1 : textTransform.localScale.y;
            var scaleZ = Mathf.Approximately(textTransform.localScale.z, 0) ? 1 : textTransform.localScale.z;
            var width = textInfo.width;
            var height = textInfo.height;
            // Width and height come from textInfo's layout, not from the renderer bounds; depth is
            // the renderers' z extent.
            boxCollider.size = new Vector3(width / scaleX, height / scaleY, bounds.size.z / scaleZ);
            // AdjustCollider moves the center from the text's origin, so a rebuild starts there
            // again.
            boxCollider.center = Vector3.zero;
            // Restored before AdjustCollider, which only reads the collider's own size and center.
            textTransform.position = position;
            textTransform.rotation = rotation;
            AdjustCollider(textInfo, boxCollider);

            // Only NoAdaption text gets the second collider; for other modes an existing second
            // collider is left as it was.
            if (textInfo.textAdaption == TextAdaption.NoAdaption)
            {
                BoxCollider extraBoxCollider;
                //文本整体碰撞器（除去换行和分段空格部分）
                if (boxColliders == null || boxColliders.Length <= 1)
                {
                    extraBoxCollider = textTransform.gameObject.AddComponent<BoxCollider>();
                }
                else
                {
                    extraBoxCollider = boxColliders[1];
                }

                //注意：真实碰撞盒不包含padding
                var realWidth = textInfo.realWidth + textInfo.padding.Horizontal;
                var realHeight = textInfo.realHeight + textInfo.padding.Vertical;

                //如果文本正在输入
                if (textInfo.isInputing)
                {
                    // While the text is being typed, the widest line of the last column also gets
                    // its overflowSpaceWidth added. Lines are scanned from the end while their
                    // columnIndex is columnCount - 1, and the first line of another column stops
                    // the scan. Example: last-column lines reaching 30 and 50, with overflows 2
                    // and 4, give spaceWidth 4, taken from the 50 line.
                    float lineWidth = 0;
                    float spaceWidth = 0;
                    var columnIndex = textInfo.columnCount - 1;
                    for (int lineIndex = textInfo.lineInfos.Count - 1; lineIndex >= 0; lineIndex--)
                    {
                        if (columnIndex == textInfo.lineInfos[lineIndex].columnIndex)
                        {
                            if (textInfo.lineInfos[lineIndex].lineLeftEmpty + textInfo.lineInfos[lineIndex].paddingLeft + textInfo.lineInfos[lineIndex].width > lineWidth)
                            {
                                lineWidth = textInfo.lineInfos[lineIndex].lineLeftEmpty + textInfo.lineInfos[lineIndex].paddingLeft + textInfo.lineInfos[lineIndex].width;
                                spaceWidth = textInfo.lineInfos[lineIndex].overflowSpaceWidth;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    // The overflow goes along the writing direction: height for vertical text,
                    // width otherwise.
                    if (IsVertical(textInfo.textDirection))
                    {
                        realHeight += spaceWidth;
                    }
                    else
                    {
                        realWidth += spaceWidth;
                    }
                }

                //创建真实碰撞盒特供给DragText的文字框分段用,也方便有需要的人的文本分段用，由方框宽高和文字包围宽高 取大值
                if (width > realWidth)
                {
                    realWidth = width;
                }
                if (height > realHeight)
                {
                    realHeight = height;
                }
                // Depth is copied from the first collider, whose z is already divided by scaleZ.
                extraBoxCollider.size = new Vector3(realWidth / scaleX, realHeight / scaleY, boxCollider.size.z);

                // Each offset keeps one edge per axis shared with the first box, so the extra area
                // grows away from the text origin. Horizontal example: width 10, realWidth 14,
                // height 5 and realHeight 8 give a centre of (2, -1.5) before scaling. The box
                // shares the left and top edges and reaches 4 further right and 3 further down.
                switch (textInfo.textDirection)
                {
                    case TextDirection.Accumulation:
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                        // Here x is negated, so the box shares the right edge and grows left,
                        // while still growing down.
                        extraBoxCollider.center = new Vector3((width - realWidth) * 0.5f / scaleX, (height - realHeight) * 0.5f / scaleY, 0);
                        break;
                    case TextDirection.Rotate270:
                        // Rotate270 grows right and up, sharing the left and bottom edges.
                        extraBoxCollider.center = new Vector3((realWidth - width) * 0.5f / scaleX, (realHeight - height) * 0.5f / scaleY, 0);
                        break;
                    case TextDirection.Horizontal:
                    default:
                        extraBoxCollider.center = new Vector3((realWidth - width) * 0.5f / scaleX, (height - realHeight) * 0.5f / scaleY, 0);
                        break;
                }

                //原本是把碰撞盒的0点对应到左下角，能拖动文本颜色分段，这样编辑文字不用计算碰撞盒，但是其他需要碰撞盒的地方都要重新计算，麻烦。
                //所以只通用化0点来处理、修改碰撞盒拖动文本颜色分段，且碰撞盒0点直接对应字符串0点+padding （这两个碰撞盒0点一样）
                // Shifted as the text box was, so both keep the one origin.
                extraBoxCollider.center += boxCollider.center;
            }
        }

        //不知道为什么碰撞盒的0点是左下角，而不是一开始字符串解析的0点（对应left top）
        //致使碰撞盒和字符串解析用不同的算法计算偏移，所以没办法只用一个0点（这个细节注释挺模糊的，创建碰撞盒的时候没看清是左下角）
        private static void AdjustCollider(TextObjectInfo textInfo, BoxCollider collider)
        {
            // Shifts the centre by half the collider's size so the anchor point named by
            // textInfo.anchor lies at the object's origin. UpperLeft with size (4, 2) moves the
            // centre by (2, -1), which puts the box to the right of and below the origin.
            // MiddleCenter and any anchor not listed leave it unchanged.
            switch (textInfo.anchor)
            {
                case TextAnchor.UpperLeft:
                    collider.center = collider.center + new Vector3(collider.size.x * 0.5f, -collider.size.y * 0.5f, 0);
                    break;
                case TextAnchor.UpperCenter:
                    collider.center = collider.center + new Vector3(0, -collider.size.y * 0.5f, 0);
                    break;
                case TextAnchor.UpperRight:
                    collider.center = collider.center + new Vector3(-collider.size.x * 0.5f, -collider.size.y * 0.5f, 0);
                    break;
                case TextAnchor.MiddleLeft:
                    collider.center = collider.center + new Vector3(collider.size.x * 0.5f, 0, 0);
                    break;
                case TextAnchor.MiddleCenter:
                    //do nothing
                    break;
                case TextAnchor.MiddleRight:
                    collider.center = collider.center + new Vector3(-collider.size.x * 0.5f, 0, 0);
                    break;
                case TextAnchor.LowerLeft:
                    collider.center = collider.center + new Vector3(collider.size.x * 0.5f, collider.size.y * 0.5f, 0);
                    break;
                case TextAnchor.LowerCenter:
                    collider.center = collider.center + new Vector3(0, collider.size.y * 0.5f, 0);
                    break;
                case TextAnchor.LowerRight:
                    collider.center = collider.center + new Vector3(-collider.size.x * 0.5f, collider.size.y * 0.5f, 0);
                    break;
            }
        }

        #endregion

        //文字解析
        #region 分析处理

        public static SharpFontInfo GetFont(string fontFamilyName, bool ifNotFontUseDefaultFont = true)
        {
            // Resolution order: a name already on the miss list goes straight to the fallback;
            // otherwise the OSGetFontList cache, an exact key in FontInfo, then any font whose
            // HasFontName accepts it. A miss is recorded. With fallback on, the default font is
            // tried by exact key, then by HasFontName, and finally the first loaded font is used.
            // The specific font is the last resort, and the result, even null, is cached under the
            // requested name.
            if (fontFamilyName == null)
            {
                Log.LogError("Font Family Name can't equal null.");
                return null;
            }
            SharpFontInfo font = null;

            //如果当前OS不存在该字体
            if (OSWithoutFontList.Contains(fontFamilyName))
            {
                // For names on the miss list, the cache entry for that name is not read. The
                // default font's cache entry or the first loaded font is returned instead, and
                // with fallback off only the specific font can match.
                if (ifNotFontUseDefaultFont)
                {
                    if (OSGetFontList.TryGetValue(DefaultFontName, out font))
                    {
                        return font;
                    }
                    else
                    {
                        if (FontInfo.Count > 0)
                        {
                            return FontInfo.ElementAt(0).Value;
                        }
                        else
                        {
                            Log.LogError("Without freetype font.");
                            return null;
                        }
                    }
                }

                // Uses the specific font directly and relies on Initialize having set it.
                return _specificCharacterFontInfo.HasFontName(fontFamilyName) ? _specificCharacterFontInfo : null;
            }

            //如果存在该字体
            if (OSGetFontList.TryGetValue(fontFamilyName, out font) && font != null)
            {
                return font;
            }

            // An exact key match skips this whole block, and the font is cached at the end.
            if (!FontInfo.TryGetValue(fontFamilyName, out font))
            {
                for (int i = 0; i < FontInfo.Count; i++)
                {
                    KeyValuePair<string, SharpFontInfo> tmpInfo = FontInfo.ElementAt(i);
                    //所有都匹配
                    if (tmpInfo.Value.HasFontName(fontFamilyName))
                    {
                        // Cached so the next request for this name returns at the cache check
                        // above.
                        OSGetFontList[fontFamilyName] = tmpInfo.Value;
                        return tmpInfo.Value;
                    }
                }

                //匹配失败
                if (!OSWithoutFontList.Contains(fontFamilyName))
                {
                    OSWithoutFontList.Add(fontFamilyName);
                }

                //使用默认字体
                if (ifNotFontUseDefaultFont)
                {
                    if (FontInfo.Count > 0)
                    {
                        if (!FontInfo.TryGetValue(DefaultFontName, out font))
                        {
                            for (int i = 0; i < FontInfo.Count; i++)
                            {
                                KeyValuePair<string, SharpFontInfo> tmpInfo = FontInfo.ElementAt(i);
                                //所有都匹配
                                if (tmpInfo.Value.HasFontName(DefaultFontName))
                                {
                                    // DefaultFontName is rewritten to the found font's
                                    // displayName, which the next line caches, so later default
                                    // lookups find it in OSGetFontList.
                                    DefaultFontName = tmpInfo.Value.displayName;
                                    OSGetFontList[DefaultFontName] = tmpInfo.Value;
                                    return tmpInfo.Value;
                                }
                            }

                            // No font matched the default name either, so the first loaded font is
                            // used.
                            font = FontInfo.ElementAt(0).Value;
                        }
                    }
                    else
                    {
                        Log.LogError("Without freetype font.");
                    }

                }
            }

            //增加指定字体，指定字体优先级低于默认的UnityEngine.Font
            if (font == null)
            {
                // Reached when fallback is off or no fonts are loaded; the specific font is then
                // tested against the requested name.
                if (_specificCharacterFontInfo.HasFontName(fontFamilyName))
                {
                    font = _specificCharacterFontInfo;
                }
            }

            // Stores the result, null included, under the requested name.
            OSGetFontList[fontFamilyName] = font;
            return font;
        }

        /// <summary>
        /// 获取能显示指定字符的字体
        /// </summary>
        public static SharpFontInfo GetCanGenerateFont(char character, string fontFamilyName)
        {
            // Starts from the requested family, with default fallback. If that font lacks the
            // glyph, a character inside the IsChinese range switches to the font named in
            // Text3DSetting.FontName. Any other character tries the specific font first and then
            // that same setting font. The returned font may still lack the glyph; null comes back
            // only when the first lookup gave null.
            SharpFontInfo font = GetFont(fontFamilyName);
            if (font != null)
            {
                if (!font.HasCharacter(character))
                {
                    //中文使用设置里的字体，其他的使用备用字体
                    if (IsChinese(character))
                    {
                        font = GetFont(Text3DSetting.FontName);
                    }
                    else
                    {
                        font = _specificCharacterFontInfo;
                        if (!font.HasCharacter(character))
                        {
                            font = GetFont(Text3DSetting.FontName);
                        }
                    }
                }
            }
            return font;
        }

        /// <summary>
        /// 根据当前语言获取字体名称
        /// </summary>
        public static void RefreshFontDisplayFamily(List<int> languageIds)
        {
            // Runs only with loaded fonts and a non-empty list of language ids, which are tried in
            // list order.
            if (_fontInfo != null && languageIds != null && languageIds.Count > 0)
            {
                // Each flag makes sure only the first font containing the current name rewrites
                // that setting.
                bool replaceDefaultFontName = false;
                bool replaceFontFamilyName = false;
                //排序
                List<SortByChinese> sortList = new List<SortByChinese>(_fontInfo.Count);
                Dictionary<string, SharpFontInfo> dicResult = new Dictionary<string, SharpFontInfo>();
                foreach (var pair in _fontInfo)
                {
                    if (pair.Value.allFullName != null)
                    {
                        //是否设置过字体
                        if (!replaceDefaultFontName && pair.Value.allFullName.ContainsValue(Text3DSetting.FontName))
                        {
                            for (int i = 0; i < languageIds.Count; i++)
                            {
                                if (pair.Value.allFullName.ContainsKey(languageIds[i]))
                                {
                                    Text3DSetting.FontName = pair.Value.allFullName[languageIds[i]];
                                    replaceDefaultFontName = true;
                                    break;
                                }
                            }
                            if (!replaceDefaultFontName && pair.Value.allFullName.ContainsKey(1033))
                            {
                                Text3DSetting.FontName = pair.Value.allFullName[1033];
                            }

                            replaceDefaultFontName = true;
                        }

                        //是否设置过指定字体
                        if (!replaceFontFamilyName && pair.Value.allFullName.ContainsValue(CurrentTextSetting.FontFamilyName))
                        {
                            for (int i = 0; i < languageIds.Count; i++)
                            {
                                if (pair.Value.allFullName.ContainsKey(languageIds[i]))
                                {
                                    CurrentTextSetting.FontFamilyName = pair.Value.allFullName[languageIds[i]];
                                    replaceFontFamilyName = true;
                                    break;
                                }
                            }

                            if (!replaceFontFamilyName && pair.Value.allFullName.ContainsKey(1033))
                            {
                                CurrentTextSetting.FontFamilyName = pair.Value.allFullName[1033];
                            }

                            replaceFontFamilyName = true;
                        }

                        // Sets displayName to the font's name in the first listed language it has,
                        // otherwise to its key 1033 name, otherwise to familyName.
                        bool containLanguage = false;
                        for (int i = 0; i < languageIds.Count; i++)
                        {

                            if (pair.Value.allFullName.ContainsKey(languageIds[i]))
                            {
                                pair.Value.displayName = pair.Value.allFullName[languageIds[i]];
                                // Keyed by display name: when two fonts share a display name, only
                                // the later one stays here, while sortList still gets both names.
                                dicResult[pair.Value.displayName] = pair.Value;
                                containLanguage = true;
                                //中文转拼音 排序
                                SortByChinese s = new SortByChinese();
                                s.Name = pair.Value.displayName;
                                sortList.Add(s);
                                break;
                            }
                        }

                        if (!containLanguage)
                        {

                            string fontFamilyName;
                            if (pair.Value.allFullName.ContainsKey(1033))
                            {
                                fontFamilyName = pair.Value.allFullName[1033];
                            }
                            else
                            {
                                fontFamilyName = pair.Value.familyName;
                            }

                            pair.Value.displayName = fontFamilyName;
                            dicResult[fontFamilyName] = pair.Value;
                            //中文转拼音 排序
                            SortByChinese s = new SortByChinese();
                            s.Name = fontFamilyName;
                            sortList.Add(s);
                        }
                    }

                }
                // Fonts whose allFullName is null are not in dicResult, so they are absent from
                // the dictionary assigned here.
                _fontInfo = LoadFont.SortFontByName(dicResult, sortList);
            }
        }

        /// <summary>
        /// Maps any of a font's names to the display name used as its key in _fontInfo after
        /// RefreshFontDisplayFamily. An existing key is returned unchanged; next comes a non-null
        /// cache entry's displayName, then the first font listing the name among its allFullName
        /// values. An unknown name is returned as given.
        /// </summary>
        public static string ConvertToCurrentLanaguageFontName(string fontName)
        {
            //1.如果拥有当前语言,则返回该语言
            if (_fontInfo.ContainsKey(fontName))
            {
                return fontName;
            }

            //是否在OS存在该字体
            if (OSGetFontList.ContainsKey(fontName) && OSGetFontList[fontName] != null)
            {
                return OSGetFontList[fontName].displayName;
            }

            foreach (var item in _fontInfo)
            {
                if (item.Value.allFullName.ContainsValue(fontName))
                {
                    return item.Value.displayName;
                }
            }

            return fontName;
        }

        //是否是ASCII码中的字符
        public static bool IsInAscii(char c)
        {
            // Inclusive range 0 through 128 with newline left out, so code 128 counts and '\n'
            // does not.
            return c >= '\0' && c <= 128 && c != '\n';
        }

        /// <summary>
        /// True for codes below 256 except space, hyphen and newline, and also for '√' above that
        /// range. For example 'a' and 'é' give true, while ' ' and any code from 256 up other than
        /// '√' give false.
        /// </summary>
        public static bool IsEnglishWord(char c)
        {
            if ((c >= 256 && c != '√') || c == ' ' || c == '-' || c == '\n')
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for the characters listed in OverflowOnceCharCode.
        /// </summary>
        public static bool IsOverflowOnce(char c)
        {
            bool contain = false;
            if (OverflowOnceCharCode.Contains(c))
            {
                contain = true;
            }
            return contain;
        }

        /// <summary>
        /// 是否根字符吸附
        /// </summary>
        public static bool IsPhraseAdsorbent(char c)
        {
            // The char is widened to int and compared with each entry of PhraseAdsorbentCharCode
            // in turn; the first equal entry returns true.
            int code = c;
            for (int i = 0; i < PhraseAdsorbentCharCode.Length; i++)
            {
                if (code == PhraseAdsorbentCharCode[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inclusive code range 0x4e00 to 0x9FBB; GetCanGenerateFont uses this test to choose the
        /// setting font.
        /// </summary>
        public static bool IsChinese(char c)
        {
            return c >= 0x4e00 && c <= 0x9FBB;
        }

        #endregion

        #region 超链

        /// <summary>
        /// Returns the hyperlink data of the word that TextObjectInfo.GetMouseWord finds for the
        /// object. It returns null when the object, its TextObjectInfo, the word or its hyperlink
        /// is missing.
        /// </summary>
        private static IHyperlinkData GetHyperlink(GameObject g)
        {
            if (g != null)
            {
                TextObjectInfo textInfo = g.GetComponentInChildren<TextObjectInfo>();
                if (textInfo != null)
                {
                    TextObjectInfo.FindWordInfo wordInfo = textInfo.GetMouseWord(g.transform, true);
                    if (wordInfo.wordInfo != null && wordInfo.wordInfo.hyperlinkInfo != null)
                    {
                        return wordInfo.wordInfo.hyperlinkInfo.hyperlinkData;
                    }
                }
            }
            return null;
        }

        #endregion

        // 更新设置了底色的文字
        private static void UpdateBackgroundColor(GameObject goParent)
        {
            // TextObjectInfo is looked up on goParent itself, not on its children. With a back
            // colour, the plate mesh is built on first use and updated afterwards, then placed and
            // shown; without one, an existing plate is hidden.
            if (goParent == null)
                return;

            TextObjectInfo textInfo = goParent.GetComponent<TextObjectInfo>();
            if (textInfo.hasBackColor)
            {
                // 判断不存在的话就创建一个
                if (textInfo.backGroundObj == null)
                {
                    // Built from GetTextBGVertex with the pooled background material and parented,
                    // local transform kept, under the child named GenerateText.TextRoot.
                    textInfo.backGroundObj = ConvexPolygonPlaneMesh.CreateMesh(textInfo.GetTextBGVertex(), ObjectPool<Material>.Get(StringDefine.BG_MAT), textInfo.backColor, true, 2900);
                    textInfo.backGroundObj.transform.SetParent(goParent.transform.Find(GenerateText.TextRoot), false);
                    Tools.SetTagLayer(textInfo.backGroundObj);
                }
                else
                {
                    ConvexPolygonPlaneMesh.UpdateMesh(textInfo.backGroundObj, textInfo.GetTextBGVertex(), textInfo.backColor, true, null, 3000);
                }

                // Placement runs after the mesh update and before the plate is shown.
                UpdateBackgroundColorPosition(textInfo);
                // 更新以后给显示
                Tools.SetActive(textInfo.backGroundObj, true);
            }
            else
            {
                // 没有设置就吧底板隐藏
                Tools.SetActive(textInfo.backGroundObj, false);
            }
        }

        // 设置文字底板的位置，确保它受到偏移的影响
        private static void UpdateBackgroundColorPosition(TextObjectInfo textInfo)
        {
            // Places the plate in world space first, then corrects its local position for the
            // anchor.
            if (textInfo.backGroundObj == null)
                return;

            Transform transform = textInfo.transform;

            // Offset along the text's forward axis by BackgroundColorZOffset, multiplied by the
            // text's world z scale so the gap scales with the object.
            textInfo.backGroundObj.transform.position = transform.position + transform.forward * Text3DSetting.BackgroundColorZOffset * transform.lossyScale.z;
            // Subtracting the anchor offset moves the plate toward the anchored side, the same way
            // AdjustCollider moves the collider. UpperLeft with width 4 and height 2 gives an
            // offset of (-2, 1), so the plate moves by (2, -1) in its parent's space.
            textInfo.backGroundObj.transform.localPosition = (textInfo.backGroundObj.transform.localPosition - GetOffsetByTextAnchor(textInfo));
            textInfo.backGroundObj.transform.rotation = transform.rotation;
        }

        /// <summary>
        /// Returns the anchor point's position relative to the text box centre, from textInfo.width
        /// and height; MiddleCenter and unlisted anchors give zero.
        /// </summary>
        private static Vector3 GetOffsetByTextAnchor(TextObjectInfo textInfo)
        {
            Vector3 offset = Vector3.zero;
            switch (textInfo.anchor)
            {
                case TextAnchor.UpperLeft:
                    offset = new Vector3(-textInfo.width * 0.5f, textInfo.height * 0.5f, 0f);
                    break;
                case TextAnchor.UpperCenter:
                    offset = new Vector3(0f, textInfo.height * 0.5f, 0f);
                    break;
                case TextAnchor.UpperRight:
                    offset = new Vector3(textInfo.width * 0.5f, textInfo.height * 0.5f, 0f);
                    break;
                case TextAnchor.MiddleLeft:
                    offset = new Vector3(-textInfo.width * 0.5f, 0f, 0f);
                    break;
                case TextAnchor.MiddleCenter:
                    break;
                case TextAnchor.MiddleRight:
                    offset = new Vector3(textInfo.width * 0.5f, 0f, 0f);
                    break;
                case TextAnchor.LowerLeft:
                    offset = new Vector3(-textInfo.width * 0.5f, -textInfo.height * 0.5f, 0f);
                    break;
                case TextAnchor.LowerCenter:
                    offset = new Vector3(0f, -textInfo.height * 0.5f, 0);
                    break;
                case TextAnchor.LowerRight:
                    offset = new Vector3(textInfo.width * 0.5f, -textInfo.height * 0.5f, 0f);
                    break;
            }
            return offset;
        }

    }
}
