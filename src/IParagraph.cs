/*
 * Contract for one paragraph: an ordered list of ICharInfo plus numbering, an animation id and
 * paragraph-level settings. ItemText.ReplaceText builds paragraphs by setting index and then
 * inserting a run of characters at position 0. GetTextMaxDepth walks charInfos paragraph by
 * paragraph.
 */
using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    public interface IParagraph : System.ICloneable
    {
        int index { get;set; }

        int startIndex { get;set; }

        int endIndex { get;set; }

        string animationId { get;set; }

        ITextNumber textNumberInfo { get;set; }
        List<ICharInfo> charInfos { get;set; }
        /// <summary>
        /// 段落扩展信息
        /// </summary>
        IParagraphExtend paragraphExtend { get; set; }

        int charCount { get; }

        string text { get; }
        void InsertCharInfo(ICharInfo addCharInfo, int insertIndex);

        void InsertCharInfo(List<ICharInfo> addCharInfos, int insertIndex);

        void CopyAttributeFrom(IParagraph paragraph);

        void DeleteCharInfo(int startIndex, int endIndex);
    }
}
