/*
 * Keeps rich-text copies inside the program while putting plain text on the system clipboard.
 * SetClipboard stores the tagged string and a cloned character list in static fields, writes the
 * tag-free text to the system buffer and records its MD5. GetClipboard returns the stored rich
 * content, freshly cloned, only when the system text still hashes to that value; otherwise it
 * returns the plain system text and a null list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 富文本剪贴板
    /// </summary>
    public class TextClipboard
    {
        private static string clipboard;
        private static List<ICharInfo> clipboardListChar;
        /// <summary>
        /// Fingerprint of the last plain text written out, so GetClipboard can tell whether another
        /// program has since replaced the clipboard.
        /// </summary>
        private static string clipboardMD5;

        /// <summary>
        /// 设置文本块粘贴板
        /// </summary>
        public static void SetClipboard(string str, List<ICharInfo> listChar)
        {
            clipboard = str;
            clipboardListChar = listChar==null?null:CloneCharInfos(listChar);
            string copyString = CmdRichText.DeEncodeUserTag(str);
            int tempstart = 0;
            int templength = copyString.Length;
            // Start 0 and the full length cover the whole string, so formatting is cleared
            // throughout.
            copyString = CmdRichText.ClearFormatInRange(copyString, ref tempstart, ref templength, RichTextTagType.None);
            //外部的话必须也要转成富文本文本块的公共部分
            GUIUtility.systemCopyBuffer = copyString;
            clipboardMD5 = Tools.StrToMD5(copyString);
        }

        /// <summary>
        /// 获取文本块粘贴板
        /// </summary>
        public static void GetClipboard(out string str, out List<ICharInfo> listChar)
        {
            str = GUIUtility.systemCopyBuffer;
            listChar = null;
            // Text copied elsewhere hashes differently and falls back to the plain system string.
            if (Tools.StrToMD5(str) == clipboardMD5)
            {
                str = clipboard;
                // Each paste gets characters of its own.
                listChar = clipboardListChar==null?null:CloneCharInfos(clipboardListChar);
            }
        }

        /// <summary>
        /// Calls Clone on each element, so stored and pasted lists share no character objects.
        /// </summary>
        private static List<ICharInfo> CloneCharInfos(List<ICharInfo> listChar)
        {
            List<ICharInfo> tempList = new List<ICharInfo>(listChar.Count);
            for (int i = 0; i < listChar.Count; i++)
            {
                tempList.Add(listChar[i].Clone() as ICharInfo);
            }
            return tempList;
        }
    }
}
