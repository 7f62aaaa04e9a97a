/*
 * Static helpers that treat a list of paragraphs as one continuous run of characters, where the
 * split and merge code leaves each paragraph but the last ending in '\n'. A global position is
 * found by adding up the charCount of the paragraphs before it. Range methods work on the
 * half-open span [start, end), swapping reversed bounds and raising negative ones to 0. An edit
 * goes: delete, drop empty paragraphs, merge any paragraph that lost its line break with the next,
 * then rewrite indices, which UpdateTextNumber copies when it assigns list numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 段落解析
    /// </summary>
    public class ParagraphHelper
    {
        /// <summary>
        /// 拆分段落
        /// </summary>
        /// <param name="text">输入文本</param>
        /// <returns></returns>
        public static List<string> SplitParagraph(string text)
        {
            // Cuts after every '\n' and keeps the newline at the end of its piece, so joining the
            // pieces gives back the input. "ab\ncd" gives "ab\n" and "cd"; "ab\n" gives only
            // "ab\n", with no empty piece after it; null or empty input gives an empty list.
            List<string> resultList = new List<string>();
            if (!string.IsNullOrEmpty(text))
            {
                int startIndex = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    //看到回车标志
                    if (text[i] == '\n')
                    {
                        resultList.Add(text.Substring(startIndex, i + 1 - startIndex));
                        startIndex = i + 1;
                    }
                }
                //最后剩余一部分
                if (startIndex < text.Length)
                {
                    resultList.Add(text.Substring(startIndex, text.Length - startIndex));
                }
            }
            return resultList;
        }

        /// <summary>
        /// 拆分段落
        /// </summary>
        /// <param name="charInfoList">输入字符信息列表</param>
        /// <returns></returns>
        public static List<List<ICharInfo>> SplitParagraph(List<ICharInfo> charInfoList)
        {
            // Same cut rule, applied to charStr. GetRange builds new lists that hold the same
            // ICharInfo objects, so editing a character in a result also edits it in the input. A
            // null input logs a warning and yields an empty list.
            List<List<ICharInfo>> resultList = new List<List<ICharInfo>>();
            if (charInfoList == null)
            {
                Log.LogWarning("charInfoList can't null.");
                return resultList;
            }
            int startIndex = 0;
            for (int i = 0; i < charInfoList.Count; i++)
            {
                //看到回车标志
                if (charInfoList[i].charStr == '\n')
                {
                    resultList.Add(charInfoList.GetRange(startIndex, i + 1 - startIndex));
                    startIndex = i + 1;
                }
            }
            //最后剩余一部分
            if (startIndex < charInfoList.Count)
            {
                resultList.Add(charInfoList.GetRange(startIndex, charInfoList.Count - startIndex));
            }
            return resultList;
        }

        /// <summary>
        /// 获得光标所在段落及段落内索引
        /// 索引范围，等同于抽象段落
        /// 包含[0,段落字符总数]
        /// </summary>
        /// <param name="caretIndex"></param>
        /// <param name="paragraph"></param>
        /// <param name="inParagraphIndex"></param>
        /// <returns></returns>
        public static bool GetCaretParagraph(List<IParagraph> paragraphInfos, int caretIndex, out IParagraph paragraph, out int inParagraphIndex)
        {
            // The out values are set first, so every false return leaves a null paragraph and
            // offset 0.
            paragraph = null;
            inParagraphIndex = 0;
            if (!IsValid(paragraphInfos))
            {
                return false;
            }
            // Picks the first paragraph whose running end reaches the caret, and gives the offset
            // of the character just before the caret, raised to 0 if negative. With lengths 3 and
            // 2: caret 3 gives paragraph 0, offset 2; caret 4 gives paragraph 1, offset 4-3-1 = 0;
            // caret 0 gives paragraph 0, offset -1 raised to 0. A caret past the total length, or
            // an empty list, returns false.
            int index = 0;
            for (int i = 0; i < paragraphInfos.Count; i++)
            {
                index += paragraphInfos[i].charCount;
                if (index >= caretIndex)
                {
                    paragraph = paragraphInfos[i];
                    inParagraphIndex = caretIndex - (index - paragraphInfos[i].charCount) - 1;
                    if (inParagraphIndex < 0)
                    {
                        inParagraphIndex = 0;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获得指定范围内抽象段落的富文本信息列表
        /// </summary>
        /// <param name="paragraphInfos"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public static List<ICharInfo> GetRangeCharInfos(List<IParagraph> paragraphInfos, int startIndex, int endIndex)
        {
            // Returns the characters in [start, end) in order, as the same objects the paragraphs
            // hold. An end past the total simply stops at the last character; equal bounds, or a
            // start at or past the total, give an empty list.
            List<ICharInfo> charInfos = new List<ICharInfo>();
            if (!IsValid(paragraphInfos, ref startIndex, ref endIndex))
            {
                return charInfos;
            }
            if (startIndex > endIndex)
            {
                int temp = startIndex;
                startIndex = endIndex;
                endIndex = temp;
            }

            //状态位[开始符是否已被找到]
            bool startIsOpen = false;
            for (int index = 0, i = 0; i < paragraphInfos.Count; i++)
            {
                IParagraph paragraph = paragraphInfos[i];
                int paragraphStart = index;
                index += paragraph.charCount;
                //是否已经开始.
                if (startIsOpen)
                {
                    // This is the last paragraph the range touches; only its first endIndex -
                    // paragraphStart characters are taken.
                    if (index >= endIndex)
                    {
                        //确定最终长度
                        int finalLength = endIndex - paragraphStart;
                        for (int j = 0; j < finalLength; j++)
                        {
                            charInfos.Add(paragraph.charInfos[j]);
                        }
                        startIsOpen = false;
                        break;
                    }
                    else
                    {
                        charInfos.AddRange(paragraph.charInfos);
                    }
                }
                else
                {
                    if (startIndex < index)
                    {
                        startIsOpen = true;

                        // The first paragraph in the range gives from its local start up to the
                        // smaller of the local end and its length. If the range ends inside it,
                        // the next paragraph gets a finalLength of zero or less, adds nothing and
                        // stops the loop. With lengths 3 and 2 and range [1, 4), paragraph 0 gives
                        // offsets 1 and 2 and paragraph 1 gives offset 0.
                        for (
                            int j = startIndex - paragraphStart;
                            j < ((endIndex - paragraphStart) < paragraph.charCount ? (endIndex - paragraphStart) : paragraph.charCount);
                            j++)
                        {
                            charInfos.Add(paragraph.charInfos[j]);
                        }
                    }
                }
            }
            return charInfos;
        }

        /// <summary>
        /// 删除指定范围内抽象段落的富文本信息列表
        /// </summary>
        public static void DeleteRangeCharInfo(List<IParagraph> paragraphInfos, int startIndex, int endIndex, bool isAutoMerge = true)
        {
            if (!IsValid(paragraphInfos, ref startIndex, ref endIndex))
            {
                return;
            }
            if (startIndex > endIndex)
            {
                int temp = startIndex;
                startIndex = endIndex;
                endIndex = temp;
            }

            // index is advanced by each paragraph's count before that paragraph changes, so every
            // test uses positions from before the deletion even as paragraphs shrink or leave the
            // list. Paragraphs wholly outside the range match no branch.
            int index = 0;
            for (int i = 0; i < paragraphInfos.Count; i++)
            {
                int paragraphStart = index;
                IParagraph paragraph = paragraphInfos[i];
                index += paragraph.charCount;
                //删除段落中所有元素
                if (startIndex <= paragraphStart && endIndex >= index)
                {
                    // RemoveAt moves the next paragraph into slot i, and --i makes the loop visit
                    // it rather than skip it.
                    paragraphInfos.RemoveAt(i);
                    --i;
                }
                //剔除段落的一部分
                else if (startIndex >= paragraphStart && endIndex <= index)
                {
                    paragraph.DeleteCharInfo(startIndex - paragraphStart, endIndex - paragraphStart);
                }
                //剔除段落在开始的一部分
                else if (startIndex <= paragraphStart && endIndex > paragraphStart && endIndex <= index)
                {
                    // The range began in an earlier paragraph and ends here, so only the front of
                    // this paragraph goes.
                    paragraph.DeleteCharInfo(0, endIndex - paragraphStart);
                    continue;
                }
                //剔除段落结束的一部分
                else if (startIndex >= paragraphStart && startIndex <= index && endIndex >= index)
                {
                    // The range starts here and runs to or past the end, so offsets from the local
                    // start to charCount go. With lengths 3 and 3 and range [2, 4), paragraph 0
                    // gets DeleteCharInfo(2, 3) here and paragraph 1 gets DeleteCharInfo(0, 1) in
                    // the branch above.
                    paragraph.DeleteCharInfo(startIndex - paragraphStart, paragraph.charCount);
                    continue;
                }
            }

            //自动合并段落
            if (isAutoMerge)
            {
                // Empty paragraphs go first because AutoMergeParagraph never merges into an empty
                // one, so one left in place would keep the next paragraph from joining the text
                // before it. In the [2, 4) example, if the character removed from paragraph 0 was
                // its '\n', the merge joins paragraph 1 onto it.
                RemoveUnUseParagraph(paragraphInfos);
                AutoMergeParagraph(paragraphInfos);
            }
            LogParagraph(paragraphInfos);
        }

        /// <summary>
        /// 获得指定范围内的抽象段落列表
        /// </summary>
        /// <param name="paragraphInfos"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public static List<IParagraph> GetRangeParagraphInfos(List<IParagraph> paragraphInfos, int startIndex, int endIndex)
        {
            // Collects the paragraphs that hold a position of [start, end), or, for an empty
            // range, the one holding start. With lengths 3 and 2, [1, 3) gives paragraph 0 only
            // and [3, 3) gives paragraph 1.
            List<IParagraph> paragraphs = new List<IParagraph>();
            if (!IsValid(paragraphInfos, ref startIndex, ref endIndex))
            {
                return paragraphs;
            }
            if (startIndex > endIndex)
            {
                int temp = startIndex;
                startIndex = endIndex;
                endIndex = temp;
            }

            //状态位[开始符是否已被找到]
            bool startIsOpen = false;
            for (int index = 0, i = 0; i < paragraphInfos.Count; i++)
            {
                IParagraph paragraph = paragraphInfos[i];
                int paragraphStart = index;
                index += paragraph.charCount;
                //是否已经开始.
                if (startIsOpen)
                {
                    // The test paragraphStart < endIndex keeps out a paragraph that begins exactly
                    // at the exclusive end.
                    if (index >= endIndex)
                    {
                        if (paragraphStart < endIndex)
                        {
                            paragraphs.Add(paragraph);
                        }
                        startIsOpen = false;
                        break;
                    }
                    else
                    {
                        paragraphs.Add(paragraph);
                    }
                }
                else
                {
                    if (startIndex < index)
                    {
                        startIsOpen = true;

                        paragraphs.Add(paragraph);
                    }
                }
            }

            // A start at or past the total length matches nothing, so the last paragraph stands in
            // for it; an empty list still returns empty.
            if (paragraphs.Count == 0 && paragraphInfos.Count > 0)
            {
                paragraphs.Add(paragraphInfos[paragraphInfos.Count - 1]);
            }

            return paragraphs;
        }

        /// <summary>
        /// 获得光标所在字符
        /// </summary>
        /// <param name="paragraphInfos"></param>
        /// <param name="caretIndex"></param>
        /// <returns></returns>
        public static ICharInfo GetCaretCharInfo(List<IParagraph> paragraphInfos, int caretIndex)
        {
            // Returns the character before the caret; because GetCaretParagraph raises negative
            // offsets to 0, caret 0 and caret 1 both return the first character. Null when the
            // caret lies past the end.
            if (!IsValid(paragraphInfos))
            {
                return null;
            }
            IParagraph paragraph;
            int inParagraphIndex;
            if (GetCaretParagraph(paragraphInfos, caretIndex, out paragraph, out inParagraphIndex))
            {
                return paragraph.charInfos[inParagraphIndex];
            }
            return null;
        }

        #region 自动合并段落
        /// <summary>
        /// 段落自动合并
        /// 删除含回车符段落
        /// 将段落内容合并至上一段落
        /// </summary>
        public static void AutoMergeParagraph(List<IParagraph> paragraphInfos)
        {
            if (!IsValid(paragraphInfos))
            {
                return;
            }

            // resultParagraph is the last paragraph kept. While it is non-empty and doesn't end in
            // '\n', the current paragraph's characters are appended to it and the current one
            // leaves the list; i stays put, so whatever moves into slot i is checked against the
            // grown paragraph. "ab", "c\n", "d" becomes "abc\n", "d". Afterwards each paragraph
            // before the last ends in '\n' or is empty.
            IParagraph resultParagraph = null;
            for (int i = 0; i < paragraphInfos.Count;)
            {
                IParagraph paragraph = paragraphInfos[i];
                if (resultParagraph != null)
                {
                    if (resultParagraph.charCount > 0
                        && resultParagraph.charInfos[resultParagraph.charCount - 1].charStr != '\n')
                    {
                        resultParagraph.InsertCharInfo(paragraph.charInfos, resultParagraph.charCount);
                        paragraphInfos.RemoveAt(i);
                        continue;
                    }
                }
                resultParagraph = paragraph;
                i++;
            }
            // Merging shifts positions, so each index is rewritten to match its slot.
            UpdateAllParagraphIndex(paragraphInfos);
        }

        /// <summary>
        /// 删除空段落
        /// </summary>
        public static void RemoveUnUseParagraph(List<IParagraph> paragraphInfos)
        {
            if (!IsValid(paragraphInfos))
            {
                return;
            }
            bool isNeedUpdateIndex = false;
            // i stays put after a removal so the paragraph that moves into slot i is checked too;
            // indices are rewritten only if something was removed.
            for (int i = 0; i < paragraphInfos.Count;)
            {
                if (paragraphInfos[i].charCount == 0)
                {
                    paragraphInfos.RemoveAt(i);
                    isNeedUpdateIndex = true;
                }
                else
                {
                    i++;
                }
            }
            if (isNeedUpdateIndex)
            {
                UpdateAllParagraphIndex(paragraphInfos);
            }
        }

        public static void UpdateAllParagraphIndex(List<IParagraph> paragraphInfos)
        {
            if (!IsValid(paragraphInfos))
            {
                return;
            }
            // Sets each index to its list position counting from 0; UpdateTextNumber copies these
            // into ParagraphIndex, so they must be current before it runs.
            for (int i = 0; i < paragraphInfos.Count; i++)
            {
                paragraphInfos[i].index = i;
            }
        }
        #endregion 自动合并段落

        #region 段落编号
        /// <summary>
        /// 更新段落编号
        /// </summary>
        /// <param name="paragraphInfos"></param>
        public static void UpdateTextNumber(List<IParagraph> paragraphInfos)
        {
            if (!IsValid(paragraphInfos))
            {
                return;
            }
            // The stack holds the number info of the open list at each nesting depth, the deepest
            // on top. The dictionary maps a depth, which is stack.Count - 1 when that entry was
            // pushed, to the last number given there. Levels are compared through ListLevel, but
            // the counters are keyed by depth.
            Stack<ITextNumber> stack = new Stack<ITextNumber>();
            Dictionary<int, int> numberEachLevelDic = new Dictionary<int, int>();
            for (int i = 0; i < paragraphInfos.Count; i++)
            {
                IParagraph paragraph = paragraphInfos[i];
                paragraph.textNumberInfo.ParagraphIndex = paragraph.index;
                // A blank paragraph, empty or holding only '\n', shows no number and leaves the
                // stack alone, so a list keeps counting across blank lines.
                if (paragraph.charCount == 0 ||
                    ((paragraph.charCount == 1) && paragraph.charInfos[0].charStr == '\n'))
                {
                    paragraph.textNumberInfo.IsShowNumber = false;
                    continue;
                }
                if (paragraph.textNumberInfo.NumberType != TextNumberType.None)
                {
                    paragraph.textNumberInfo.IsShowNumber = true;
                    // Each pass settles one case. An empty stack starts a list at 1. A deeper top
                    // is popped along with its counter, and the test repeats. The same level and
                    // type continue the count, the same level with a new type replaces the top and
                    // restarts at 1, and a shallower top gets a nested list at 1. Levels 0, 1, 1,
                    // 0 of one type give 1, 1, 2, 2: the last pops level 1 and moves level 0's
                    // counter from 1 to 2.
                    while (true)
                    {
                        if (stack.Count == 0)//他是第一个.
                        {
                            paragraph.textNumberInfo.Number = 1;
                            stack.Push(paragraph.textNumberInfo);
                            numberEachLevelDic[stack.Count - 1] = 1;
                            break;
                        }
                        else //stack is not empty.
                        {
                            ITextNumber top = stack.Peek();
                            if (top.ListLevel > paragraph.textNumberInfo.ListLevel)
                            {
                                stack.Pop();//检查最新栈顶,直到相等
                                // After the pop, stack.Count equals the depth the popped entry
                                // had, so this drops its counter and a later list at that depth
                                // starts fresh.
                                if (numberEachLevelDic.ContainsKey(stack.Count))
                                {
                                    numberEachLevelDic.Remove(stack.Count);
                                }
                                continue;
                            }
                            else if (top.ListLevel == paragraph.textNumberInfo.ListLevel)
                            {
                                if (top.NumberType == paragraph.textNumberInfo.NumberType)
                                {
                                    // Only the first paragraph of a run is pushed; later ones at
                                    // the same level only raise the counter for the current depth.
                                    paragraph.textNumberInfo.Number = ++numberEachLevelDic[stack.Count - 1];
                                    break;
                                }
                                else
                                {
                                    stack.Pop();
                                    if (numberEachLevelDic.ContainsKey(stack.Count))
                                    {
                                        numberEachLevelDic.Remove(stack.Count);
                                    }
                                    paragraph.textNumberInfo.Number = 1;
                                    stack.Push(paragraph.textNumberInfo);
                                    numberEachLevelDic[stack.Count - 1] = 1;
                                    break;
                                }
                            }
                            else
                            {
                                paragraph.textNumberInfo.Number = 1;
                                stack.Push(paragraph.textNumberInfo);
                                numberEachLevelDic[stack.Count - 1] = 1;
                                break;
                            }
                        }
                    }//while (true)
                }//(paragraph.textNumberInfo.NumberType != TextNumberType.None)
                else
                {
                    // A paragraph with text and no numbering shows no number and ends the list,
                    // so numbering after it starts again at 1.
                    paragraph.textNumberInfo.IsShowNumber = false;
                    stack.Clear();
                    numberEachLevelDic.Clear();
                }
            }//for
        }

        #endregion

        #region 克隆

        public static List<IParagraph> CloneListParagraph(List<IParagraph> oldListParagraph)
        {
            // Unlike the other helpers, a null list gives null rather than an empty list. Each
            // paragraph is cloned through its own Clone and kept in order.
            if (!IsValid(oldListParagraph))
            {
                return null;
            }
            List<IParagraph> listParagraph = new List<IParagraph>(oldListParagraph.Count);
            for (int i = 0; i < oldListParagraph.Count; i++)
            {
                listParagraph.Add(oldListParagraph[i].Clone() as IParagraph);
            }
            return listParagraph;
        }
        #endregion

        /// <summary>
        /// 获取文本
        /// </summary>
        public static string GetText(List<IParagraph> newParagraphList)
        {
            // Appends the charStr of every character, newlines included, so emoji and formula
            // characters give their charStr, not their extendStr; a null list gives an empty
            // string.
            if (newParagraphList == null)
            {
                return "";
            }

            System.Text.StringBuilder textSb = new System.Text.StringBuilder();
            for (int i = 0; i < newParagraphList.Count; i++)
            {
                var paragraph = newParagraphList[i];
                for (int j = 0; j < paragraph.charCount; j++)
                {
                    textSb.Append(paragraph.charInfos[j].charStr);
                }
            }

            return textSb.ToString();
        }

        /// <summary>
        /// 获取实际文本
        /// </summary>
        public static string GetRealText(List<IParagraph> newParagraphList)
        {
            if (newParagraphList == null)
            {
                return "";
            }

            System.Text.StringBuilder textSb = new System.Text.StringBuilder();
            for (int i = 0; i < newParagraphList.Count; i++)
            {
                var paragraph = newParagraphList[i];
                for (int j = 0; j < paragraph.charCount; j++)
                {
                    // A character adds itself and an emoji its extendStr; a formula adds nothing.
                    switch (paragraph.charInfos[j].charType)
                    {
                        case CharType.Char:          //字符
                            textSb.Append(paragraph.charInfos[j].charStr);
                            break;
                        case CharType.Formula:       //公式
                            break;
                        case CharType.Emoji:         //emoji
                            textSb.Append(paragraph.charInfos[j].extendStr);
                            break;
                        // Any other char type adds nothing either.
                        default:
                            break;
                    }
                }
            }

            return textSb.ToString();
        }

        internal static void LogParagraph(List<IParagraph> paragraphInfos)
        {
        }

        /// <summary>
        /// Only lower bounds are checked: negatives become 0, so (-5, 2) turns into (0, 2). Bounds
        /// past the total length pass through, and the callers' loops find no characters there. A
        /// null list logs a warning and returns false.
        /// </summary>
        private static bool IsValid(List<IParagraph> paragraphInfos, ref int startIndex, ref int endIndex)
        {
            if (paragraphInfos == null)
            {
                Log.LogWarning("paragraphInfos can't null.");
                return false;
            }

            if (startIndex < 0)
            {
                startIndex = 0;
            }
            if (endIndex < 0)
            {
                endIndex = 0;
            }

            return true;
        }

        private static bool IsValid(List<IParagraph> paragraphInfos)
        {
            if (paragraphInfos == null)
            {
                Log.LogWarning("paragraphInfos can't null.");
                return false;
            }

            return true;
        }
    }
}
