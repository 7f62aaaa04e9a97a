/*
 * Represents one paragraph as an ordered list of character records plus its list-number settings
 * and a formatting extension. Justification, line spacing, left padding and the spacing before and
 * after the paragraph are not stored here but forwarded to paragraphExtend, so those properties
 * throw if it is null. The insert and delete methods clamp their positions into range, edit
 * charInfos, then renumber every character's index to its list position. Clone builds a new
 * character list and copies the number settings and extension, while CopyAttributeFrom takes only
 * formatting and numbering from another paragraph and advances the list number.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 段落
    /// </summary>
    [Serializable]
    public class Paragraph : IParagraph, ICloneable
    {
        /// <summary>
        /// 段落索引
        /// </summary>
        public int index { get; set; }

        /// <summary>
        /// 段落开始字符的索引
        /// </summary>
        public int startIndex { get; set; }

        /// <summary>
        /// 段落结束字符的索引
        /// </summary>
        public int endIndex { get; set; }

        /// <summary>
        /// 动画ID
        /// </summary>
        public string animationId { get; set; }

        /// <summary>
        /// 段落后的项目符号
        /// </summary>
        public ITextNumber textNumberInfo { get; set; }

        /// <summary>
        /// 该段落的字符列表
        /// </summary>
        public List<ICharInfo> charInfos { get; set; }

        /// <summary>
        /// Backing object for the forwarding properties below; the constructor creates one, but the
        /// setter accepts null and Clone keeps a null extension as null.
        /// </summary>
        public IParagraphExtend paragraphExtend { get; set; }

        public Justify justify
        {
            get
            {
                return paragraphExtend.justify;
            }
            set
            {
                paragraphExtend.justify = value;
            }
        }

        public float lineSpacing
        {
            get { return paragraphExtend.lineSpacing; }
            set { paragraphExtend.lineSpacing = value; }
        }

        public float paddingLeft
        {
            get { return paragraphExtend.paddingLeft; }
            set { paragraphExtend.paddingLeft = value; }
        }

        public float beforeParagraphLineSpacing
        {
            get { return paragraphExtend.beforeParagraphLineSpacing; }
            set { paragraphExtend.beforeParagraphLineSpacing = value; }
        }

        public float afterParagraphLineSpacing
        {
            get { return paragraphExtend.afterParagraphLineSpacing; }
            set { paragraphExtend.afterParagraphLineSpacing = value; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public Paragraph()
        {
            // All three members start non-null so the forwarding properties, Clone and
            // CopyAttributeFrom work on a freshly built paragraph.
            textNumberInfo = new TextNumber();
            charInfos = new List<ICharInfo>();
            paragraphExtend = new ParagraphExtend();
        }

        /// <summary>
        /// 字符串数量
        /// </summary>
        public int charCount
        {
            get
            {
                // charInfos can be set to null through its public setter, so both charCount and
                // text treat null as empty.
                if (charInfos == null)
                    return 0;
                return charInfos.Count;
            }
        }

        /// <summary>
        /// 获取一段文本
        /// </summary>
        public string text
        {
            get
            {
                if (charInfos == null)
                    return "";
                // Concatenates each character's charStr in list order, rebuilding the string on
                // every read.
                StringBuilder sb = new StringBuilder();
                for(int i = 0, imax = charInfos.Count; i < imax; i++)
                {
                    sb.Append(charInfos[i].charStr);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.index = index;
            paragraph.startIndex = startIndex;
            paragraph.endIndex = endIndex;
            paragraph.animationId = animationId;
            // Needs textNumberInfo and charInfos to be non-null; the new list holds each element's
            // Clone() result cast with as, so a Clone returning some other type becomes a null
            // entry.
            paragraph.textNumberInfo = textNumberInfo.Clone() as ITextNumber;
            List<ICharInfo> clonedCharInfos = new List<ICharInfo>(charInfos.Count);

            for (int i = 0, imax = charInfos.Count; i < imax; i++)
            {
                clonedCharInfos.Add(charInfos[i].Clone() as ICharInfo);
            }

            paragraph.charInfos = clonedCharInfos;
            // A null extension stays null here, unlike the constructor, which always creates one.
            paragraph.paragraphExtend = (paragraphExtend == null) ? paragraphExtend : paragraphExtend.Clone() as IParagraphExtend;
            return paragraph;
        }

        public void CopyAttributeFrom(IParagraph paragraph)
        {
            // Unlike Clone, the source's extension and textNumberInfo must be non-null; this
            // paragraph's characters, index and range are left untouched.
            paragraphExtend = (IParagraphExtend)paragraph.paragraphExtend.Clone();
            textNumberInfo = (ITextNumber)paragraph.textNumberInfo.Clone();

            // Continues numbering from the source: a source numbered 3 gives 4 here, while a
            // source with number type None restarts at 1.
            if (textNumberInfo.NumberType == TextNumberType.None)
            {
                textNumberInfo.Number = 1;
            }
            else
            {
                textNumberInfo.Number++;
            }
        }

        /// <summary>
        /// 插入字符
        /// </summary>
        /// <param name="addCharInfo">字符</param>
        /// <param name="insertIndex">插入的索引值</param>
        public void InsertCharInfo(ICharInfo addCharInfo, int insertIndex)
        {
            // Recreates the list if it was set to null, so inserting never fails on a missing
            // list.
            if (charInfos == null)
            {
                charInfos = new List<ICharInfo>();
            }

            // Out-of-range positions are clamped rather than rejected: -2 inserts at the front,
            // and 99 on a 5-item list appends at position 5.
            Clamp(ref insertIndex, 0, charInfos.Count);
            charInfos.Insert(insertIndex, addCharInfo);
            // Renumbering after every edit keeps each character's index equal to its position in
            // the list.
            UpdateAllCharIndex();
        }

        /// <summary>
        /// 批量插入字符
        /// </summary>
        /// <param name="addCharInfos">字符列表</param>
        /// <param name="insertIndex">插入的索引值</param>
        public void InsertCharInfo(List<ICharInfo> addCharInfos, int insertIndex)
        {
            // A null batch changes nothing, and renumbering is skipped as well.
            if (addCharInfos == null)
            {
                return;
            }

            if (charInfos == null)
            {
                charInfos = new List<ICharInfo>();
            }

            Clamp(ref insertIndex, 0, charInfos.Count);
            charInfos.InsertRange(insertIndex, addCharInfos);
            UpdateAllCharIndex();
        }

        /// <summary>
        /// 批量插入字符
        /// </summary>
        /// <param name="addCharInfos">字符列表</param>
        /// <param name="insertIndex">插入的索引值</param>
        public void InsertCharInfo(List<CharInfo> addCharInfos, int insertIndex)
        {
            if (addCharInfos == null)
            {
                return;
            }

            // A List<CharInfo> can't be passed where List<ICharInfo> is expected, so the items are
            // copied into a new list before delegating.
            List<ICharInfo> tmp = new List<ICharInfo>(addCharInfos.Count);

            for (int i = 0, imax = addCharInfos.Count; i < imax; i++)
            {
                tmp.Add(addCharInfos[i]);
            }

            InsertCharInfo(tmp, insertIndex);
        }

        /// <summary>
        /// 删除字符
        /// </summary>
        /// <param name="startIndex">开始字符的索引</param>
        /// <param name="endIndex">结束字符的索引</param>
        public void DeleteCharInfo(int startIndex, int endIndex)
        {
            if (charInfos == null)
            {
                // Warns through the Log callback and returns without renumbering.
                Log.LogWarning("Delete Paragraph Char: charInfos is null.");
                return;
            }

            // Bounds may come in either order; swapping makes startIndex the smaller one.
            if (startIndex > endIndex)
            {
                int temp = endIndex;
                endIndex = startIndex;
                startIndex = temp;
            }

            // endIndex is exclusive after clamping: (1, 4) removes items 1, 2 and 3, and (3, 10)
            // on 5 items clamps to (3, 5) and removes items 3 and 4.
            Clamp(ref startIndex, 0, charInfos.Count);
            Clamp(ref endIndex, 0, charInfos.Count);
            int deleteCount = endIndex - startIndex;

            // Equal bounds delete nothing but still renumber.
            if (deleteCount > 0)
            {
                charInfos.RemoveRange(startIndex, endIndex - startIndex);
            }

            UpdateAllCharIndex();
        }

        private void UpdateAllCharIndex()
        {
            if (charInfos != null)
            {
                for (int i = 0, imax = charInfos.Count; i < imax; i++)
                {
                    charInfos[i].index = i;
                }
            }
        }

        /// <summary>
        /// Both bounds are inclusive; callers pass Count as max so a position may equal the end of
        /// the list.
        /// </summary>
        private void Clamp(ref int x, int min, int max)
        {
            if (x < min)
            {
                x = min;
            }
            else if (x > max)
            {
                x = max;
            }
        }
    }
}
