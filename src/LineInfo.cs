/*
 * Holds the layout state of one text line as public fields: size, position, justification,
 * spacing, paddings, overflow amounts and list-number data. It has no methods, so every value here
 * is written and read by the code that lays lines out, and the numeric fields start at zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class LineInfo
    {
        public float width = 0;
        public float height = 0;
        public float overflowSpaceWidth = 0;
        public int index = 0;
        public int columnIndex = 0;
        /// <summary>
        /// Not created here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<WordInfo> wordInfos;
        public Justify justify;
        public int paragraphIndex;
        public float lineSpacing;
        public bool fixedLineSpacing;

        public float positionX;
        public float positionY;

        public WordInfo warpChar;
        public WordInfo maxLineHeightChar;
        public float currentLineMin = 0;

        //项目符号
        public TextNumberType numberType;
        public string textNumberStr;
        public float textNumberWidth;
        public Color32 numberColor;

        public float paddingLeft;
        public float lineMaxWidth;

        public bool isProjectNumber;

        public float paddingTop;
        public float paddingBottom;

        public float lineLeftEmpty;

        public float lineRightEmpty;
        public float overflowLength;
    }
}
