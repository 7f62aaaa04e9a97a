/*
 * Lets the user edit a 3D rich-text object in place with the mouse, the keyboard, an IME or a
 * touch keyboard. Enabling the component finds or builds the TextObjectInfo child, puts the caret
 * after the last character and raises onEnterEdit and onFocus; Update, OnGUI and LateUpdate then
 * turn input into caret moves, selections, drags and edits. The text lives in ParagraphInfo, a
 * list of paragraphs holding one record per character. Each edit changes that list, then
 * RefreshTextString flattens it into text, whose indexes 0..text.Length are the positions between
 * characters used by the anchor (m_CaretPosition) and the focus (m_CaretSelectPosition). After an
 * edit, SendOnValueChangedAndUpdateLabel or the tail of Append renumbers paragraphs, rebuilds the
 * mesh, collider, caret and highlight, resizes adaptive boxes and raises onValueChange; style
 * picked with nothing selected waits in two pending lists until Append applies it, and ending the
 * edit raises onEndEdit with the final text.
 */
namespace PriviZo.FlyingText3D {
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PriviZo.Hyperlink;
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Enabling the component starts an edit session and disabling it ends one. Update switches the
/// component off by itself once m_isFocused is false, so DeactivateInputField leads to OnDisable on
/// the next frame, and OnDisable then skips a second onEndEdit because focus is already gone.
/// </summary>
public class FlyingText3DInput : MonoBehaviour {

    /// <summary>
    /// Result of KeyPressed: Finish for Return, keypad Enter and Escape and whenever input is
    /// paused, Continue for every other key. Neither ProcessEvent nor OnGUI reads the result.
    /// </summary>
    protected enum EditState {
        Continue,
        Finish
    }

    /// <summary>
    /// Raised by SendOnValueChanged with this component's parent transform and the full flattened
    /// text.
    /// </summary>
    [System.Serializable]
    public class OnValueChange : UnityEvent<Transform, string> { }

    /// <summary>
    /// Raised by SendOnSubmit with the full flattened text when the edit ends.
    /// </summary>
    [System.Serializable]
    public class SubmitEvent : UnityEvent<string> { }

    /// <summary>
    /// Raised by the caretPosition setter with the new, already clamped anchor index, and only when
    /// that index differs from the previous one.
    /// </summary>
    [System.Serializable]
    public class OnCaretPositionChange : UnityEvent<int> { }

    /// <summary>
    /// Raised with the anchor and the focus, in that order, which may be in either order; callers
    /// that need a range must sort them.
    /// </summary>
    [System.Serializable]
    public class OnSelectChange : UnityEvent<int, int> { }

    /// <summary>
    /// Raised when a drag of selected text is released outside the box, with the dragged plain text
    /// and its sorted start and end indexes.
    /// </summary>
    [System.Serializable]
    public class OnDragOut : UnityEvent<string, int, int> { }

    /// <summary>
    /// Raised from Update: the flag is true for a press and false for a release, and the int is the
    /// mouse button (0 or 1).
    /// </summary>
    [System.Serializable]
    public class OnMouseEvent : UnityEvent<bool, int> { }

    /// <summary>
    /// Events
    /// </summary>
    private UnityEvent m_OnFocus = new UnityEvent();
    /// <summary>
    /// Each event field is created here, so listeners can be added before OnEnable runs and the
    /// first Invoke finds an instance.
    /// </summary>
    private UnityEvent m_EnterEdit = new UnityEvent();
    private SubmitEvent m_EndEdit = new SubmitEvent();
    private OnValueChange m_OnValueChange = new OnValueChange();
    private OnCaretPositionChange m_OnCaretPositionChange = new OnCaretPositionChange();
    private OnSelectChange m_OnSelectChange = new OnSelectChange();
    /// <summary>
    /// Relays CursorManager.onCaretChange: OnCursorChange forwards the cursor type and the
    /// add/remove flag. It is subscribed in OnEnable and unsubscribed in OnDisable.
    /// </summary>
    private CursorManager.CursorType m_OnCursorChange = new CursorManager.CursorType();
    private OnDragOut m_OnDragOut = new OnDragOut();
    private OnMouseEvent m_OnMouseEvent = new OnMouseEvent();

    /// <summary>
    /// Every event property setter goes through SetClass, which keeps the current instance when the
    /// new value equals it.
    /// </summary>
    public UnityEvent onFocus {
        set { SetClass(ref m_OnFocus, value); }
        get { return m_OnFocus; }
    }

    public UnityEvent onEnterEdit {
        set { SetClass(ref m_EnterEdit, value); }
        get { return m_EnterEdit; }
    }

    public SubmitEvent onEndEdit {
        set { SetClass(ref m_EndEdit, value); }
        get { return m_EndEdit; }
    }

    public OnValueChange onValueChange {
        set { SetClass(ref m_OnValueChange, value); }
        get { return m_OnValueChange; }
    }

    public OnCaretPositionChange onCaretPositionChange {
        set { SetClass(ref m_OnCaretPositionChange, value); }
        get { return m_OnCaretPositionChange; }
    }

    public OnSelectChange onSelectChange {
        set { SetClass(ref m_OnSelectChange, value); }
        get { return m_OnSelectChange; }
    }

    public CursorManager.CursorType onCursorChange {
        set { SetClass(ref m_OnCursorChange, value); }
        get { return m_OnCursorChange; }
    }

    public OnDragOut onDragOut {
        set { SetClass(ref m_OnDragOut, value); }
        get { return m_OnDragOut; }
    }

    public OnMouseEvent onMouseEvent {
        set { SetClass(ref m_OnMouseEvent, value); }
        get { return m_OnMouseEvent; }
    }

    /// <summary>
    /// Flattened copy of ParagraphInfo, written by RefreshTextString; ClampPos limits both
    /// selection ends to its length, so it must be refreshed after every change to the paragraphs
    /// and before positions are set.
    /// </summary>
    private string m_Text;

    /// <summary>
    /// Caret beink rate used by the coroutine.
    /// </summary>
    [SerializeField]
    private float m_CaretBlinkRate = 0.85f;

    /// <summary>
    /// Selection state
    /// </summary>
    protected int m_CaretPosition = 0;
    /// <summary>
    /// Focus end of the selection. The anchor is m_CaretPosition; the two are equal when nothing is
    /// selected, and the anchor is larger when the selection was made backward.
    /// </summary>
    protected int m_CaretSelectPosition = 0;

    /// <summary>
    /// Other private variables
    /// </summary>

    protected bool m_isFocused = false;
    /// <summary>
    /// Current blink phase of the caret. CaretBlink toggles it, and UpdateCaret() redraws with it.
    /// </summary>
    protected bool m_CaretVisible = false;

    //鼠标是否按住
    protected bool m_isMousePress = false;
    /// <summary>
    /// Screen position where the left button went down; Update turns the press into a drag
    /// selection once the mouse leaves this point on any axis.
    /// </summary>
    protected Vector3 m_mousePressDownPosition = Vector2.zero;
    //鼠标是否按住选择文字
    protected bool m_isSelecting = false;
    /// <summary>
    /// Start of the blink cycle. Setting it to the current unscaled time puts the caret at the
    /// start of its visible half, which UpdateCaret does after every move.
    /// </summary>
    protected float m_BlinkStartTime = 0.0f;
    /// <summary>
    /// Handle of the running CaretBlink coroutine; CaretBlink clears it itself when it ends, so
    /// SetCaretVisible can start a fresh one.
    /// </summary>
    protected Coroutine m_BlinkCoroutine = null;
    /// <summary>
    /// Caret mesh object, created by CreateCaret on first use and reused afterwards; destroyed in
    /// OnDisable.
    /// </summary>
    protected GameObject m_caretObj = null;
    /// <summary>
    /// Hover state seen on the previous CheckShowInputCursor call; the I-beam cursor is only
    /// swapped when the current state differs from it.
    /// </summary>
    protected bool m_prevMouseIsOverInputArea = false;
    /// <summary>
    /// Real time of the last accepted left press, compared against 0.35 s in CheckMouseClick to
    /// detect double clicks. Update ignores a press whose time equals this value.
    /// </summary>
    protected float m_prevClickTime = 0.0f;
    /// <summary>
    /// When true, UpdateTextObject copies layout data from the freshly built text object into
    /// m_textInfo and takes its colliders, then clears the flag.
    /// </summary>
    protected bool m_textNoChange = false;
    /// <summary>
    /// 上下箭头按下时, 是否已经经历过一次箭头按下.
    /// 用于判断是否需要保留上一次的位置
    /// </summary>
    protected bool m_prevArrowIsUpOrDown = false;
    /// <summary>
    /// 上下箭头按下时的上一个偏移位置
    /// </summary>
    protected Vector2 m_prevArrowPosition = Vector2.zero;
    /// <summary>
    /// World-scaled width and height of the box from GetTextSize, refreshed by AdjustBorder while
    /// focused.
    /// </summary>
    protected Vector3 m_colliderSize = Vector3.zero;
    //连续点击次数
    protected int m_clickCount = 0;
    /// <summary>
    /// Line, word and side of the word where the caret sits; isWordRight true means after the word.
    /// ParseCaretLineIndex rebuilds it from the anchor, and clicks and up/down moves overwrite it
    /// with the word they found.
    /// </summary>
    protected TextObjectInfo.FindWordInfo m_caretWordInfo = new TextObjectInfo.FindWordInfo();
    /// <summary>
    /// Printable characters typed during the current frame; WaitInsertString appends them in one
    /// call at the end of the frame.
    /// </summary>
    protected StringBuilder m_waitAppendString = new StringBuilder();
    /// <summary>
    /// True from a press on selected text until the button is released; while set, Update moves the
    /// drop caret instead of extending the selection.
    /// </summary>
    protected bool m_isDragingWord = false;
    /// <summary>
    /// Grey caret that marks the drop point during a drag; destroyed when the drag ends or the
    /// component is disabled.
    /// </summary>
    protected GameObject m_dragWordCaretObj = null;
    /// <summary>
    /// Changed only on Windows editor and player by OnApplicationFocus; while false, Update returns
    /// right after its focus check.
    /// </summary>
    protected bool m_isApplicationFocus = true;
    /// <summary>
    /// Set by SetCaretActive(false); while set, SetCaretVisible does nothing, so the blink
    /// coroutine cannot restart.
    /// </summary>
    protected bool m_hangCaretUpdate = false;
    /// <summary>
    /// While true, KeyPressed returns Finish at once and no key has any effect.
    /// </summary>
    protected bool m_isPauseInput = false;
    /// <summary>
    /// True when the current left press landed on an exempt UI object (see IsClickUI); cleared on
    /// release.
    /// </summary>
    protected bool m_mouseDownIsClickUI = false;

    /// <summary>
    /// Local 2D point where CreateCaret last placed the caret bar, not an index. The first up or
    /// down arrow press starts its search from it.
    /// </summary>
    protected Vector2 m_caretPosition = Vector2.zero;

    /// <summary>
    /// Passed to TouchScreenKeyboard.Open in OnEnable; changing it later does not affect a keyboard
    /// that is already open.
    /// </summary>
    protected TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
    /// <summary>
    /// Styles to apply to the next inserted characters; Append(List&lt;ICharInfo&gt;) applies them
    /// to the inserted range through SetInputRichTagEffect.
    /// </summary>
    protected List<InputRichTag> m_listInputRichTag = new List<InputRichTag>();
    /// <summary>
    /// On/off styles to switch off in the next inserted characters even when they are copied from a
    /// neighbour that has them; only Bold, Italic, Underline, Strike and Shadow are acted on.
    /// </summary>
    protected List<RichTextTagType> m_listRemoveInputRichTag = new List<RichTextTagType>();

    /// <summary>
    /// Stays false until the first left press handled by Update, so a button already held when
    /// editing began does not start the drag check below; OnEnable sets m_isSelecting itself in
    /// that case.
    /// </summary>
    private bool haveMouseDown = false;

    /// <summary>
    /// Shared by every instance and read only when CreateCaret first builds a caret object, so
    /// changing it later does not recolour carets that already exist.
    /// </summary>
    private static Color32 _caretShowColor = Color.black;
    private static bool _needChangeColor = false;

    public static bool NeedChangeColor {
        get {
            return _needChangeColor;
        }
        set {
            _needChangeColor = value;
        }
    }

    /// <summary>
    /// Caret colour used when NeedChangeColor is true at the time a caret object is created.
    /// </summary>
    public static Color32 CaretShowColor {
        get {
            return _caretShowColor;
        }
        set {
            _caretShowColor = value;
        }
    }

    /// <summary>
    /// Read-only from outside; RefreshTextString rebuilds it from ParagraphInfo.
    /// </summary>
    public string text {
        get {
            return m_Text;
        }
        protected set {
            m_Text = value;
        }
    }
    /// <summary>
    /// True from a successful OnEnable until DeactivateInputField or OnDisable.
    /// </summary>
    public bool IsFocus {
        get {
            return m_isFocused;
        }
    }

    /// <summary>
    /// Passes the anchor and focus unsorted; CmdRichText receives them in whichever order the
    /// selection was made.
    /// </summary>
    public string selectRichText {
        get {
            if (hasSelection)
                return CmdRichText.GetSelectRichText(text, selectionAnchorPosition, selectionFocusPosition);
            else
                return "";
        }
    }

    /// <summary>
    /// Sorts the two ends before cutting; for example anchor 7 and focus 3 give Substring(3, 4).
    /// </summary>
    public string selectText {
        get {
            if (hasSelection) {
                if (selectionAnchorPosition < selectionFocusPosition)
                    return text.Substring(selectionAnchorPosition, selectionFocusPosition - selectionAnchorPosition);
                else
                    return text.Substring(selectionFocusPosition, selectionAnchorPosition - selectionFocusPosition);
            }
            else
                return "";
        }
    }

    /// <summary>
    /// 文字的视深度, 会影响到描边
    /// </summary>
    public float depth {
        get { return m_textInfo.depth; }
        set {
            // Changing a box-wide default also stamps it on every character from 0 to text.Length,
            // then rebuilds and notifies; the fontSize, color, fontFamilyName, characterSpacing
            // and fontAlign setters follow the same steps. Setting the current value does nothing.
            if (m_textInfo.depth != value) {
                m_textInfo.depth = value;
                RefreshTextString();
                SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo,
                RichTextTagType.Depth, value.ToString(), 0, text.Length);
                SendOnValueChangedAndUpdateLabel();
            }
        }
    }

    /// <summary>
    /// Only the box dimension changes here; characters keep their styles, and the rebuild in
    /// SendOnValueChangedAndUpdateLabel relays out the text.
    /// </summary>
    public float textWidth {
        get { return m_textInfo.width; }
        set {
            if (m_textInfo.width != value) {
                m_textInfo.width = value;
                SendOnValueChangedAndUpdateLabel();
            }
        }
    }

    public float textHeight {
        get { return m_textInfo.height; }
        set {
            if (m_textInfo.height != value) {
                m_textInfo.height = value;
                SendOnValueChangedAndUpdateLabel();
            }
        }
    }

    public TextDirection textDirection {
        get { return m_textInfo.textDirection; }
        set {
            if (m_textInfo.textDirection != value) {
                m_textInfo.textDirection = value;
                // Vertical directions use InputText_V and horizontal ones InputText_H, so the
                // cursor for the other orientation is taken off before the new one is shown.
                if (FlyingText.IsVertical(value)) {
                    if (CursorManager.Instance.IsShowCursor(CursorType.InputText_H))
                        CursorManager.Instance.RemoveCursor(CursorType.InputText_H);
                }
                else {
                    if (CursorManager.Instance.IsShowCursor(CursorType.InputText_V))
                        CursorManager.Instance.RemoveCursor(CursorType.InputText_V);
                }
                // With the old I-beam gone, a mouse still over the text gets the new one.
                m_prevMouseIsOverInputArea = false;
                CheckShowInputCursor();
                UpdateText();
            }
        }
    }

    /// <summary>
    /// The value is clamped to 0..text.Length before it is compared; with text of length 5, setting
    /// 9 stores 5 and raises onCaretPositionChange only if the anchor was not already 5.
    /// </summary>
    public int caretPosition {
        set {
            int prevCaretPosition = m_CaretPosition;
            m_CaretPosition = value;
            ClampPos(ref m_CaretPosition);
            if (prevCaretPosition != m_CaretPosition) {
                onCaretPositionChange.Invoke(m_CaretPosition);
            }
        }
        get {
            return m_CaretPosition;
        }
    }

    /// <summary>
    /// Another name for caretPosition, so moving the anchor clamps and can raise
    /// onCaretPositionChange, while moving the focus raises nothing.
    /// </summary>
    public int selectionAnchorPosition {
        set {
            caretPosition = value;
        }
        get {
            return m_CaretPosition;
        }
    }

    /// <summary>
    /// Clamped like the anchor but raises no event; callers raise onSelectChange themselves.
    /// </summary>
    public int selectionFocusPosition {
        set {
            m_CaretSelectPosition = value;
            ClampPos(ref m_CaretSelectPosition);
        }
        get {
            return m_CaretSelectPosition;
        }
    }

    /// <summary>
    /// Sorts the two ends and checks they span 0..text.Length. For empty text both ends are 0,
    /// which equals the length, so an empty box counts as all selected.
    /// </summary>
    public bool isSellectAll {
        get {
            bool isSelectAll = false;
            if (selectionAnchorPosition < selectionFocusPosition) {
                isSelectAll = selectionAnchorPosition == 0 && selectionFocusPosition == text.Length;
            }
            else {
                isSelectAll = selectionFocusPosition == 0 && selectionAnchorPosition == text.Length;
            }
            return isSelectAll;
        }
    }

    public TextObjectInfo textInfo { get { return m_textInfo; } }

    /// <summary>
    /// Same sequence as depth: store the default, stamp it on every character, rebuild and notify.
    /// </summary>
    public float fontSize {
        set {
            if (m_textInfo.fontSize != value) {
                m_textInfo.fontSize = value;
                RefreshTextString();

                SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo,
                RichTextTagType.Size, value.ToString(), 0, text.Length);

                SendOnValueChangedAndUpdateLabel();
            }
        }
        get {
            return m_textInfo.fontSize;
        }
    }

    /// <summary>
    /// The colour goes to the characters as the string produced by MathfHelper.EncodeColor.
    /// </summary>
    public Color color {
        set {
            if (m_textInfo.color != value) {
                m_textInfo.color = value;
                RefreshTextString();

                SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo,
                RichTextTagType.Color, MathfHelper.EncodeColor(value), 0, text.Length);

                SendOnValueChangedAndUpdateLabel();
            }
        }
        get {
            return m_textInfo.color;
        }
    }

    public string fontFamilyName {
        set {
            if (m_textInfo.fontFamilyName != value) {
                m_textInfo.fontFamilyName = value;
                RefreshTextString();

                SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo,
                RichTextTagType.FontType, value, 0, text.Length);
                SendOnValueChangedAndUpdateLabel();
            }
        }
        get {
            return m_textInfo.fontFamilyName;
        }
    }

    public float characterSpacing {
        set {
            if (m_textInfo.characterSpacing != value) {
                m_textInfo.characterSpacing = value;
                RefreshTextString();

                SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo,
                RichTextTagType.Kerning, value.ToString(), 0, text.Length);

                SendOnValueChangedAndUpdateLabel();
            }
        }
        get {
            return m_textInfo.characterSpacing;
        }
    }

    /// <summary>
    /// Line spacing lives on the paragraph extension, not on characters, so only the layout is
    /// rebuilt and onValueChange raised; no character is restyled.
    /// </summary>
    public float lineSpacing {
        set {
            if (m_textInfo.paragraphExtend.lineSpacing != value) {
                m_textInfo.paragraphExtend.lineSpacing = value;
                UpdateText();
                SendOnValueChanged();
            }
        }
        get {
            return m_textInfo.paragraphExtend.lineSpacing;
        }
    }

    /// <summary>
    /// Replaces the extension object without rebuilding or notifying.
    /// </summary>
    public IParagraphExtend paragraphExtend {
        set {
            m_textInfo.paragraphExtend = value;
        }
        get {
            return m_textInfo.paragraphExtend;
        }
    }

    /// <summary>
    /// Compares references, so assigning the same list instance after editing it in place does not
    /// rebuild; SendOnValueChangedAndUpdateLabel must then be called directly.
    /// </summary>
    public List<IParagraph> ParagraphInfo {
        set {
            if (m_textInfo.paragraphInfo != value) {
                m_textInfo.paragraphInfo = value;
                SendOnValueChangedAndUpdateLabel();
            }
        }
        get {
            return m_textInfo.paragraphInfo;
        }
    }

    /// <summary>
    /// True when anchor and focus differ, in either order.
    /// </summary>
    public bool hasSelection {
        get {
            return (selectionAnchorPosition != selectionFocusPosition);
        }
    }

    /// <summary>
    /// Set in Update from whether the left press landed inside the text; exposed so other code can
    /// clear it.
    /// </summary>
    public bool IsMousePress {
        set {
            m_isMousePress = value;
        }
        get {
            return m_isMousePress;
        }
    }

    public float PrevClickTime {
        get {
            return m_prevClickTime;
        }
    }

    public bool MouseDownIsClickUI {
        get {
            return m_mouseDownIsClickUI;
        }
    }

    public Vector3 ItemTextLocalPosition {
        get {
            return m_textItemTransform.localPosition;
        }
    }

    public Vector3 localPositionOffset { set; get; }

    /// <summary>
    /// With no selection, looks up the record one position past the anchor and returns false only
    /// when that record exists, is not a line break and has no live link. A selection, the end of
    /// the text, a line break or a linked character all give true.
    /// </summary>
    public bool CanHyperlink {
        get {
            if (!hasSelection) {
                ICharInfo charInfo = ParagraphHelper.GetCaretCharInfo(ParagraphInfo, selectionAnchorPosition + 1);
                if (charInfo != null && charInfo.charStr != '\n' &&
                    (charInfo.hyperlinkInfo == null || !charInfo.hyperlinkInfo.hasHyperlink)) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// True when the record chosen by GetChooseHyperlinkCharInfo (first selected, or the one past
    /// the caret) has a link.
    /// </summary>
    public bool HasHyperlink {
        get {
            var charinfo = GetChooseHyperlinkCharInfo();
            if (charinfo != null && charinfo.hasHyperlink) {
                return true;
            }
            else {
                return false;
            }
        }
    }

    /// <summary>
    /// Link data of the same record, or null when it has no link.
    /// </summary>
    public IHyperlinkData HyperlinkData {
        get {
            var charinfo = GetChooseHyperlinkCharInfo();
            if (charinfo != null && charinfo.hasHyperlink) {
                return charinfo.hyperlinkInfo.hyperlinkData;
            }
            return null;
        }
    }

    /// <summary>
    /// Alignment is stamped on characters as the integer value of the Justify enum, written as
    /// text.
    /// </summary>
    public Justify fontAlign {
        set {
            if (m_textInfo.justify != value) {
                m_textInfo.justify = value;
                RefreshTextString();

                SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo, RichTextTagType.Align,
               ((int)value).ToString(), 0, text.Length);

                SendOnValueChangedAndUpdateLabel();
            }
        }
        get {
            return m_textInfo.justify;
        }
    }

    public TouchScreenKeyboardType keyboardType {
        set {
            m_KeyboardType = value;
        }
        get {
            return m_KeyboardType;
        }
    }

    public List<InputRichTag> listInputRichTag {
        get {
            return m_listInputRichTag;
        }
    }

    public List<RichTextTagType> listRemoveInputRichTag {
        get {
            return m_listRemoveInputRichTag;
        }
    }

    public bool isPauseInput {
        set {
            m_isPauseInput = value;
        }
        get {
            return m_isPauseInput;
        }
    }

    public bool mouseInSelectWord { get; private set; }

    protected TouchScreenKeyboard m_keyboard;

    protected GameObject m_hightlight;

    /// <summary>
    /// Keeps a position between 0 and text.Length inclusive, which are the valid caret slots; text
    /// must be refreshed first.
    /// </summary>
    protected void ClampPos(ref int pos) {
        if (pos < 0) pos = 0;
        else if (pos > text.Length) pos = text.Length;
    }

    /// <summary>
    /// Null until OnEnable finds the TextObjectInfo child; most members read it without a null
    /// check and so need OnEnable to have run.
    /// </summary>
    protected TextObjectInfo m_textInfo = null;
    /// <summary>
    /// Parent of the text object; its BoxColliders are the raycast targets, and the caret and
    /// drop-caret objects are parented to it.
    /// </summary>
    protected Transform m_textItemTransform = null;

    protected Transform m_text3DObjectTransform = null;
    /// <summary>
    /// Sets up a new edit session. The order matters: text must be flattened before the caret is
    /// set to its end, and the caret word must be parsed before UpdateCaret can place the bar.
    /// </summary>
    protected virtual void OnEnable() {
        m_textInfo = GetComponentInChildren<TextObjectInfo>();
        // Without a TextObjectInfo child, a default text object is built and parented here. If
        // even that fails the method returns before any listener, caret or keyboard setup, and
        // Update switches the component off next frame.
        if (m_textInfo == null) {
            Log.LogWarning("没有取到3D文本的数据");
            GameObject textObject = FlyingText.GetObject(null, null, TextInfo.DefaultTextInfo(), false);
            if (textObject == null) {
                m_isFocused = false;
                return;
            }
            else {
                textObject.transform.SetParent(transform, false);
            }
            m_textInfo = GetComponentInChildren<TextObjectInfo>();
        }
        // The parent of the text object is the item that is raycast and moved; localPositionOffset
        // keeps the text object's starting local position so the caret can be placed at the same
        // offset.
        m_text3DObjectTransform = m_textInfo.transform;
        m_textItemTransform = m_text3DObjectTransform.parent;
        localPositionOffset = m_text3DObjectTransform.localPosition;
        CursorManager.Instance.onCaretChange.AddListener(OnCursorChange);
        // First size reading of the box, later refreshed by UpdateInputArea.
        m_colliderSize = GetTextSize(m_textInfo, m_textItemTransform);

        // Paragraph indexes are renumbered before flattening so that paragraph lookups by index
        // match list order.
        ParagraphHelper.UpdateAllParagraphIndex(ParagraphInfo);
        RefreshTextString();
        // Editing starts with an empty selection after the last character.
        this.selectionAnchorPosition = this.selectionFocusPosition = text.Length;
        ParseCaretLineIndex();

        m_hangCaretUpdate = false;
        m_isFocused = true;
        // Starts the blink coroutine if it is not running; false here only means the blink phase
        // is not restarted.
        SetCaretVisible(false);

        // Passing true lets the click that opened editing move the caret or start a drag, but a
        // click that missed the text does not end the session during enable.
        CheckMouseClick(true);
        // Draws the caret only when CheckMouseClick left no selection.
        UpdateCaret(!hasSelection, false);
        ShowInputCursor(FlyingText.IsVertical(m_textInfo.textDirection));
        // Recorded as hovering so CheckShowInputCursor does not show the I-beam a second time on
        // the first frame.
        m_prevMouseIsOverInputArea = true;
        m_isPauseInput = false;
        m_mouseDownIsClickUI = false;
        mouseInSelectWord = false;
        // A left button already held over the text starts a drag selection at once; haveMouseDown
        // is still false, so Update will not start one from the press position.
        if (Input.GetMouseButton(0)) {
            if (m_textInfo.MouseIsInText(true)) {
                m_isSelecting = true;
            }
        }

        SetHighlightActive(true);
        // Devices with a touch keyboard open one preloaded with the current text and get the
        // result in LateUpdate; others switch IME composition on.
        if (TouchScreenKeyboard.isSupported) {
            m_keyboard = TouchScreenKeyboard.Open(text, keyboardType, false, true);
        }
        else {
            Input.imeCompositionMode = IMECompositionMode.On;
        }
        // Stamps the session start as the last click, so a second press within 0.35 s counts as a
        // double click.
        m_prevClickTime = Time.realtimeSinceStartup;
        onEnterEdit.Invoke();
        onFocus.Invoke();
    }

    /// <summary>
    /// Ends the session: clears state, destroys highlight, caret and drop caret, stops blinking and
    /// removes every input cursor before unloading unused assets.
    /// </summary>
    protected virtual void OnDisable() {
        // Captured before it is cleared so onEndEdit is raised only when the session was still
        // open, not after DeactivateInputField already raised it.
        bool prevIsFocus = m_isFocused;
        m_isFocused = false;
        m_isSelecting = false;
        m_isMousePress = false;
        m_keyboard = null;
        //隐藏高亮显示及光标显示
        ClearHightLight();
        if (m_hightlight != null) {
            GameObject.Destroy(m_hightlight);
            m_hightlight = null;
        }
        if (m_caretObj != null) {
            m_caretObj.SetActive(false);
            GameObject.Destroy(m_caretObj);
            m_caretObj = null;
        }
        if (m_dragWordCaretObj != null) {
            m_dragWordCaretObj.SetActive(false);
            GameObject.Destroy(m_dragWordCaretObj);
            m_dragWordCaretObj = null;
        }

        if (m_BlinkCoroutine != null) {
            StopCoroutine(m_BlinkCoroutine);
            m_BlinkCoroutine = null;
        }

        // CursorManager may already be gone when the scene is torn down, so it is only touched
        // while an instance exists.
        if (!CursorManager.InstanceIsNull) {
            CursorManager.Instance.RemoveCursor(CursorType.InputText_H);
            CursorManager.Instance.RemoveCursor(CursorType.InputText_V);
            CursorManager.Instance.RemoveCursor(CursorType.InputText_Drag);
            CursorManager.Instance.RemoveCursor(CursorType.InputText_Forbid);
            CursorManager.Instance.onCaretChange.RemoveListener(OnCursorChange);
        }

        Resources.UnloadUnusedAssets();

        if (prevIsFocus)
            SendOnSubmit();
    }

    /// <summary>
    /// Only Windows editor and player react; on other platforms the caret keeps blinking and input
    /// is handled while the application is in the background.
    /// </summary>
    protected virtual void OnApplicationFocus(bool focusStatus) {
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer) {
            m_isApplicationFocus = focusStatus;
            SetCaretActive(focusStatus);
        }
    }

    protected virtual void Update() {
        // Turns the component off but lets the rest of this frame run; OnDisable then cleans up.
        if (!m_isFocused) {
            enabled = false;
        }
        if (!m_isApplicationFocus) return;
        // Runs first so the selection follows the mouse on every frame while a drag selection is
        // in progress.
        SelectText();
        // Only one branch runs per frame: a left press, a right press, a left release, or drag
        // tracking while the left button is held.
        if (Input.GetMouseButtonDown(0) && m_prevClickTime != Time.realtimeSinceStartup)     {
            //相应的回调执行会导致关闭输入框（如焦点输入框在此事件下成为失活状态），而该回调执行后会return掉一些代码，
            //导致这里的下一行MouseDown不执行。
            onMouseEvent.Invoke(true, 0);
            // Any left press breaks a run of up/down arrow presses, so the next arrow press starts
            // from the caret again.
            this.m_prevArrowIsUpOrDown = false;
            // A press counts as handled only when it lands inside the text or on an exempt UI
            // object; any other left press ends the edit and skips the rest of the frame.
            m_isMousePress = m_textInfo.MouseIsInText(true);
            m_mouseDownIsClickUI = IsClickUI();
            if (!m_isMousePress &&
                !m_mouseDownIsClickUI) {
                DeactivateInputField();
                return;
            }

            // Kept to detect when the press becomes a drag selection further down.
            m_mousePressDownPosition = Input.mousePosition;
            CheckMouseClick();
            // The click time is stamped after CheckMouseClick so the double-click test inside it
            // compares against the previous click.
            m_prevClickTime = Time.realtimeSinceStartup;
            haveMouseDown = true;
            onFocus.Invoke();
        }
        else if (Input.GetMouseButtonDown(1)) {
            // A right press ends the edit only when it lands outside the text and outside exempt
            // UI objects; it never moves the caret.
            onMouseEvent.Invoke(true, 1);
            if (!m_textInfo.MouseIsInText(true) && !IsClickUI()) {
                DeactivateInputField();
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            // Releasing the left button finishes a drag move before every press and selection flag
            // is cleared.
            onMouseEvent.Invoke(false, 0);
            if (m_isDragingWord)
                EndDragSelectedWord();
            m_isMousePress = false;
            m_isSelecting = false;
            m_mouseDownIsClickUI = false;
        }
        else if (m_isMousePress) {
            // While the left button is held over a selection being dragged, the drop caret follows
            // the mouse.
            if (m_isDragingWord)
                DragingSelectedWord();
        }

        // A press inside the text becomes a drag selection as soon as the mouse moves on any axis,
        // compared approximately, so a still click only places the caret.
        if (haveMouseDown && m_isMousePress && !m_isSelecting) {
            Vector3 curMousePos = Input.mousePosition;
            if (!Mathf.Approximately(curMousePos.x, m_mousePressDownPosition.x) ||
                !Mathf.Approximately(curMousePos.y, m_mousePressDownPosition.y) ||
                !Mathf.Approximately(curMousePos.z, m_mousePressDownPosition.z)) {
                m_isSelecting = true;
            }
        }
        //光标特效处理
        if (!hasSelection) ClearHightLight();

        // Runs every frame so the mouse cursor matches hover, selection and drag state.
        CheckShowInputCursor();
    }

    protected virtual void LateUpdate() {
        // Only touch-keyboard platforms get here; on others m_keyboard stays null.
        if (TouchScreenKeyboard.isSupported) {
            // When the on-screen keyboard finishes, both ends are set straight to 0 and the text
            // length, without clamps or events, so Append replaces the whole text with the
            // keyboard's text before editing ends.
            if (IsFocus && m_keyboard != null && m_keyboard.done) {
                m_CaretPosition = 0;
                m_CaretSelectPosition = text.Length;
                Append(m_keyboard.text);
                DeactivateInputField();
            }
        }
    }

    /// <summary>
    /// Takes an event (most likely taken from the OnGUI function) and updates the underlying Text array.
    /// </summary>
    /// <param name="e"></param>
    public void ProcessEvent(Event e) {
        // Routes an event through the same key handling as OnGUI, without OnGUI's platform and
        // event-type checks.
        KeyPressed(e);
    }

    protected virtual void OnGUI() {
        // Keys are read from OnGUI events only on Windows editor and player.
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer) {
            if (Event.current.type == EventType.KeyDown) {
                // When typed text and an IME composition are both present while a mouse button
                // goes down in the same frame, the IME is reopened on the main window and the key
                // event is dropped.
                if (!string.IsNullOrEmpty(Input.inputString) &&
                    !string.IsNullOrEmpty(Input.compositionString) &&
                    (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))) {
                    IME.OpenIME(Win32.GetMainHwnd());
                    return;
                }
                KeyPressed(Event.current);
            }
        }
    }

    /// <summary>
    /// It needs a Coroutine to deactivate the action of this objet because when you click and select all text
    /// the KeyDown event and the click event are mixed and could cause weird behaviours.
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitEndOfFrameDeactivateInputField() {
        yield return new WaitForEndOfFrame();
        DeactivateInputField();
    }

    /// <summary>
    /// Does nothing when already unfocused, so repeated calls raise onEndEdit once.
    /// </summary>
    public void DeactivateInputField() {
        if (!m_isFocused) {
            return;
        }

        // Both ends go to 0 directly, without clamps or onCaretPositionChange.
        m_CaretPosition = m_CaretSelectPosition = 0;
        m_isFocused = false;
        m_isSelecting = false;
        m_isMousePress = false;
        SendOnSubmit();
    }


    /// <summary>
    /// Copies a plain text description onto the live TextObjectInfo; the layout is rebuilt only
    /// when isUpdateText is true, but onValueChange is raised either way.
    /// </summary>
    public void SetTextObjectInfo(ITextInfo textInfo, bool isUpdateText) {
        TextInfo.ConvertTextInfo(textInfo, m_textInfo);
        if (isUpdateText) UpdateText();
        SendOnValueChanged();
    }

    /// <summary>
    /// Handles a left press while editing. A press on an exempt UI object does nothing; a second
    /// press within 0.35 s is a double click; otherwise the press moves the caret, starts a drag of
    /// the selection, or ends the edit when it missed the text.
    /// </summary>
    private void CheckMouseClick(bool ignoreDeactive = false) {
        if (IsClickUI()) return;
        //判断为双击的时间为0.35秒
        if (Time.realtimeSinceStartup - m_prevClickTime < 0.35f) {
            // m_clickCount makes every second quick press a double click: press two sets it to 1,
            // calls DoubleClick and sets -1; a quick press three brings it to 0, falls through and
            // is handled as a single click; a quick press four reaches 1 again.
            m_clickCount++;
            if (m_clickCount == 1) {
                DoubleClick();
                m_clickCount = -1;
                return;
            }
        }
        m_clickCount = 0;

        // Starts as "missed" and is cleared once the press is known to hit the text or an exempt
        // selected UI object.
        bool mouseClickFlag = true;//记录是否鼠标点击到输入框
        bool isClickInputArea = false;//记录是否鼠标点击到输入框的文字元素

        Ray ray = Text3DSetting.TextCamera.ScreenPointToRay(Input.mousePosition);
        // Every collider on the ray is collected, including ones in front of the text item.
        RaycastHit[] hitArray = Physics.RaycastAll(ray);

        /*
            * 当输入框为子对象时，会存在射线射定到预设项无碰撞占位符情况，需过滤，否则无法向下检测到输入框
            */
        for (int i = 0; i < hitArray.Length; i++) {
            // With tags in use, hits without TextTag are skipped, and the first tagged hit that is
            // not this item ends the scan. Without tags, any hit other than this item ends it. The
            // press counts as inside only when this item is reached before such a hit.
            RaycastHit hit = hitArray[i];
            if (Text3DSetting.CanSetTagAndLayer) {
                if (hit.transform.CompareTag(Text3DSetting.TextTag)) {
                    if (hit.transform == m_textItemTransform) {
                        isClickInputArea = true;
                    }
                    else {
                        break;
                    }
                }
            }
            else {
                if (hit.transform == m_textItemTransform) {
                    isClickInputArea = true;
                }
                else {
                    break;
                }
            }
        }

        if (mouseClickFlag && isClickInputArea) {
            // Inside the text: a press on the selected words starts a drag of them, any other
            // press moves the caret to the nearest character edge.
            if (!IsHoverUI()) {
                //取到鼠标位置下的文本信息
                int clickWordIndex;
                // setCaretData is true, so m_caretWordInfo is replaced by the word under the mouse
                // before the caret is moved.
                GetMousePositionWordIndex(out m_caretWordInfo, out clickWordIndex, true);

                if (!m_isDragingWord && CheckMouseInSelectedWord(clickWordIndex, m_caretWordInfo, selectionAnchorPosition, selectionFocusPosition)) {
                    BeginDragSelectedWord();
                }
                else {
                    SetCaretShowInMousePosition(clickWordIndex);
                }
            }

            // Marks the press as handled so the deactivation checks below are skipped.
            mouseClickFlag = false;
        }
        //如果没有选取到, 取消光标的选取范围
        if (mouseClickFlag && UnityEngine.EventSystems.EventSystem.current != null) {
            // A press that missed the text does not end the edit when the EventSystem's selected
            // object is marked by InputIgnoreDeactivate.
            GameObject selectedObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            if (selectedObject != null && InputIgnoreDeactivate.IsIgnoreDeactivateObj(selectedObject.transform)) {
                mouseClickFlag = false;
            }

        }
        // OnEnable passes true, so its own press never ends the session.
        if (mouseClickFlag && !ignoreDeactive) {
            DeactivateInputField();
        }
    }

    /// <summary>
    /// A double click on a formula character logs and keeps the caret as it is; on anything else
    /// the whole text is selected.
    /// </summary>
    protected virtual void DoubleClick() {
        TextObjectInfo.FindWordInfo clickWordInfo;
        // The word under the mouse is looked up again here instead of reusing m_caretWordInfo.
        if (ParseMousePositionWord(m_textItemTransform, out clickWordInfo)) {
            if (clickWordInfo.isMousePositionWord && clickWordInfo.wordInfo.charType == CharType.Formula) {
                Debug.LogError("点击了公式，打开公式编辑器中...");
                return;
            }
        }
        SelectAll();
    }

    protected virtual void SetCaretShowInMousePosition(int mousePositionWordIndex) {
        // -1 means no word was found under the mouse, and the caret stays where it was.
        if (mousePositionWordIndex > -1) {
            //如果选中区域发生变化，清理下输入的样式
            if (mousePositionWordIndex != selectionAnchorPosition) {
                ClearInputRichTagEffect();
            }
            // Collapses the selection at the clicked position; the anchor setter may raise
            // onCaretPositionChange.
            selectionAnchorPosition = selectionFocusPosition = mousePositionWordIndex;

            // Draws the caret without rebuilding the text, then makes sure blinking runs.
            UpdateCaret(true, false);
            SetCaretVisible(true);
        }
    }

    /// <summary>
    /// Turns the word under the mouse into a caret index: the word's index, plus 1 when the mouse
    /// is on the word's right side. For example the right half of word 4 gives 5. The result stays
    /// -1 when no word is found.
    /// </summary>
    protected virtual void GetMousePositionWordIndex(out TextObjectInfo.FindWordInfo clickWordInfo, out int mousePositionWordIndex, bool setCaretData = false) {
        mousePositionWordIndex = -1;
        if (ParseMousePositionWord(m_textItemTransform, out clickWordInfo)) {
            // m_caretWordInfo is replaced only when a word was found and the caller asked for it.
            if (setCaretData) {
                m_caretWordInfo = clickWordInfo;
            }
            if (clickWordInfo.wordInfo != null) {
                mousePositionWordIndex = clickWordInfo.wordInfo.index;
                if (mousePositionWordIndex > -1) {
                    if (clickWordInfo.isWordRight) {
                        mousePositionWordIndex++;
                    }

                }
            }
        }
    }

    protected virtual bool ParseMousePositionWord(Transform tran, out TextObjectInfo.FindWordInfo clickWordInfo) {
        // Asks the text object for the word under the mouse relative to the item transform; the
        // bool result only says whether a word was found.
        clickWordInfo = m_textInfo.GetMouseWord(tran, false);
        return clickWordInfo.wordInfo != null;
    }

    /// <summary>
    /// 判断点击是否是UI对象
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsClickUI() {
        // True only when some UI element under the pointer is both marked by InputIgnoreDeactivate
        // and on the UI layer; other UI elements do not count, so a press on them ends the edit
        // like any miss.
        bool isClickUI = false;
        var list = GetPointerOverUIObject();
        for (int i = 0; i < list.Count; i++) {
            RaycastResult rst = list[i];
            if (rst.gameObject != null && InputIgnoreDeactivate.IsIgnoreDeactivateObj(rst.gameObject.transform) &&
                rst.gameObject.layer == LayerID.LayerUI) {
                isClickUI = true;
                break;
            }

        }
        return isClickUI;
    }

    /// <summary>
    /// Limits a ratio to 0..1; for example -0.2 gives 0 and 1.3 gives 1.
    /// </summary>
    protected float ClampRatio(float ratio) {
        //计算比率
        if (ratio < 0.0f)
            ratio = 0.0f;
        else if (ratio > 1.0f)
            ratio = 1.0f;
        return ratio;
    }

    /// <summary>
    /// Marks the drag and swaps the I-beam for the drag cursor; the selection itself is not changed
    /// until release.
    /// </summary>
    protected virtual void BeginDragSelectedWord() {
        m_isDragingWord = true;
        CursorManager.Instance.EnqueueCursor(CursorType.InputText_Drag,
            ObjectPool<Texture2D>.Get(StringDefine.CURSOR_INPUT_DRAG), Vector2.zero,
            CursorMode.Auto);

        CursorManager.Instance.RemoveCursor(CursorType.InputText_H);
        CursorManager.Instance.RemoveCursor(CursorType.InputText_V);
    }

    protected virtual void DragingSelectedWord() {
        // Over UI the forbid cursor is shown, centred on its texture; elsewhere it is removed and
        // the drag cursor brought back.
        if (IsHoverUI()) {
            //显示“禁止拖拽”光标
            if (!CursorManager.Instance.IsShowCursor(CursorType.InputText_Forbid)) {
                Texture2D forbidCursor = ObjectPool<Texture2D>.Get(StringDefine.CURSOR_FORBID);
                CursorManager.Instance.ShowCursorRightNow(CursorType.InputText_Forbid, forbidCursor,
                    new Vector2(forbidCursor.width * 0.5f, forbidCursor.height * 0.5f),
                    CursorMode.Auto);
            }
        }
        else {
            // Removing first means the forbid cursor disappears as soon as the mouse leaves UI.
            CursorManager.Instance.RemoveCursor(CursorType.InputText_Forbid);
            if (!CursorManager.Instance.IsShowCursor(CursorType.InputText_Drag)) {
                CursorManager.Instance.ShowCursorRightNow(CursorType.InputText_Drag,
                    ObjectPool<Texture2D>.Get(StringDefine.CURSOR_INPUT_DRAG), Vector2.zero,
                    CursorMode.Auto);
            }

            //检测是否鼠标在文本框内
            if (CheckMouseInInputArea()) {
                //取到鼠标位置下的文本信息
                TextObjectInfo.FindWordInfo clickWordInfo;
                int clickWordIndex;
                GetMousePositionWordIndex(out clickWordInfo, out clickWordIndex, true);

                // A grey caret marks where the text would land; it is created on the first frame
                // over a word and then moved.
                if (clickWordIndex > -1) {
                    m_dragWordCaretObj = CreateCaret(m_dragWordCaretObj, clickWordIndex, new Color32(128, 128, 128, 255));
                }
            }
            else {
                // Off the box, the drop caret is hidden rather than destroyed, so it can reappear
                // when the mouse comes back.
                SetActive(m_dragWordCaretObj, false);
            }
        }

    }

    /// <summary>
    /// Finishes a drag of the selection: a drop inside the box moves the selected characters there,
    /// a drop on the selection just places the caret, and a drop outside raises onDragOut and ends
    /// the edit without changing the text.
    /// </summary>
    protected virtual void EndDragSelectedWord() {
        m_isDragingWord = false;
        if (m_dragWordCaretObj != null) {
            GameObject.Destroy(m_dragWordCaretObj);
            m_dragWordCaretObj = null;
        }
        // Both drag cursors go, whatever happens below.
        CursorManager.Instance.RemoveCursor(CursorType.InputText_Drag);
        CursorManager.Instance.RemoveCursor(CursorType.InputText_Forbid);

        if (!IsHoverUI()) {
            //检测是否鼠标在文本框内
            bool isMouseInInputArea = CheckMouseInInputArea();

            // Sorted copies of the selection ends; the fields themselves keep their order until
            // the new selection is set.
            int orgSelectionAnchorPosition = selectionAnchorPosition;
            int orgSelectionFocusPosition = selectionFocusPosition;

            //调整选择索引大小
            if (orgSelectionAnchorPosition > orgSelectionFocusPosition) {
                int temp = orgSelectionAnchorPosition;
                orgSelectionAnchorPosition = orgSelectionFocusPosition;
                orgSelectionFocusPosition = temp;
            }

            // The plain text is taken before any edit, for the drag-out event.
            string orgCharInfoSelectString = selectText;

            if (isMouseInInputArea) {
                //取到鼠标位置下的文本信息
                TextObjectInfo.FindWordInfo clickWordInfo;
                int clickWordIndex;
                GetMousePositionWordIndex(out clickWordInfo, out clickWordIndex, true);

                // True when the word found under the mouse is a line break; used when the drop
                // point is past the end of a line.
                bool isNewline = (clickWordInfo.wordInfo != null && clickWordInfo.wordInfo.character == '\n');
                bool isCreateNewParagraph = false;

                // A drop on the selection itself is not a move.
                if (!CheckMouseInSelectedWord(clickWordIndex, clickWordInfo, orgSelectionAnchorPosition, orgSelectionFocusPosition)) {
                    // A drop before the selection's end is treated as a move to the front, since a
                    // drop inside the selection was ruled out just above.
                    bool isMoveToFront = clickWordIndex < orgSelectionFocusPosition;

                    //取出当前段落
                    IParagraph originalParagraph;
                    int originalParagraphInParagraphIndex;
                    // The drop paragraph and the index inside it; when the record there is a line
                    // break, the moved text starts a new paragraph position.
                    if (GetCaretParagraph(clickWordIndex, out originalParagraph, out originalParagraphInParagraphIndex)) {
                        //判断是否为换行符
                        if (originalParagraph.charInfos[originalParagraphInParagraphIndex].charStr == '\n') {
                            //移到当前换行符后面添加
                            isCreateNewParagraph = true;
                        }
                    }
                    else {
                        //当鼠标位置到行末之后，取不到当前鼠标所在段落
                        //判断是否为换行符
                        if (isNewline) {
                            //取出当前段落
                            IParagraph curParagraph;
                            int curParagraphInParagraphIndex;
                            // Past the end of a line no paragraph is found; when the word found
                            // was a line break, an empty paragraph with the same attributes is
                            // added at the end to receive the text.
                            if (ParagraphHelper.GetCaretParagraph(ParagraphInfo, clickWordIndex, out curParagraph, out curParagraphInParagraphIndex)) {
                                //拷贝段落
                                originalParagraph = new Paragraph();
                                originalParagraph.CopyAttributeFrom(curParagraph);
                                originalParagraphInParagraphIndex = 0;
                                // Appended paragraphs get fresh indexes so later lookups by
                                // paragraph index stay right.
                                ParagraphInfo.Add(originalParagraph);
                                ParagraphHelper.UpdateAllParagraphIndex(ParagraphInfo);
                                isCreateNewParagraph = true;
                            }
                        }
                    }

                    //取出选择的文字
                    List<ICharInfo> charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, orgSelectionAnchorPosition, orgSelectionFocusPosition);

                    //把选择的文字插入到当前段落
                    if (isMoveToFront) {
                        //移到前面删除
                        ParagraphHelper.DeleteRangeCharInfo(ParagraphInfo, orgSelectionAnchorPosition, orgSelectionFocusPosition, false);
                        //插入选择的文字
                        int insertIndex;
                        // The range after the drop point is removed before inserting, so the drop
                        // index is still valid. The insertion goes at the found index at the start
                        // of the text or in a new paragraph, otherwise one past it.
                        if (clickWordIndex == 0 || isCreateNewParagraph)
                            insertIndex = originalParagraphInParagraphIndex;
                        else
                            insertIndex = originalParagraphInParagraphIndex + 1;
                        originalParagraph.InsertCharInfo(charInfoList, insertIndex);
                    }
                    else {
                        //插入选择的文字
                        int insertIndex;
                        // Dropping after the selection inserts first and deletes afterwards, so
                        // the selection's indexes, lying before the drop point, are still valid
                        // when it is removed.
                        if (clickWordIndex == 0 || isCreateNewParagraph)
                            insertIndex = originalParagraphInParagraphIndex;
                        else
                            insertIndex = originalParagraphInParagraphIndex + 1;
                        originalParagraph.InsertCharInfo(charInfoList, insertIndex);
                        //删除选择的文字
                        ParagraphHelper.DeleteRangeCharInfo(ParagraphInfo, orgSelectionAnchorPosition, orgSelectionFocusPosition, true);
                    }

                    //移除无用的段落
                    ParagraphHelper.RemoveUnUseParagraph(ParagraphInfo);
                    // Paragraph cleanup runs before flattening, so text matches the paragraph
                    // list.
                    ParagraphHelper.AutoMergeParagraph(ParagraphInfo);

                    ParagraphHelper.LogParagraph(ParagraphInfo);

                    RefreshTextString();
                    //需要文字更新
                    ParagraphHelper.UpdateTextNumber(ParagraphInfo);

                    // The length of the moved text is read with the old anchor and focus, which
                    // still span the same number of characters.
                    string selectStr = selectText;
                    int newSelectionAnchorPosition, newSelectionFocusPosition;
                    // Worked numbers: in "abcdef" with "de" (3..5) dropped at 1, the text becomes
                    // "adebcf" and the new selection is 1..3. With "bc" (1..3) dropped at 5, the
                    // text becomes "adebcf" and the new selection is 5-2=3..5.
                    if (isMoveToFront) {
                        newSelectionAnchorPosition = clickWordIndex;
                        newSelectionFocusPosition = newSelectionAnchorPosition + selectStr.Length;
                    }
                    else {
                        newSelectionAnchorPosition = clickWordIndex - selectStr.Length;
                        newSelectionFocusPosition = newSelectionAnchorPosition + selectStr.Length;
                    }
                    // The focus is set before the anchor because the anchor setter can raise
                    // onCaretPositionChange, and listeners should see the finished selection.
                    selectionFocusPosition = newSelectionFocusPosition;
                    selectionAnchorPosition = newSelectionAnchorPosition;
                    SendOnValueChangedAndUpdateLabel();
                }
                else {
                    // The drop landed on the selection, so it behaves like a plain click there.
                    SetCaretShowInMousePosition(clickWordIndex);
                }



                SetCaretVisible(true);
                // The moved text stays selected and highlighted.
                GenerateHightlight();
            }
            else {
                //拖出文本框外面
                onDragOut.Invoke(orgCharInfoSelectString, orgSelectionAnchorPosition, orgSelectionFocusPosition);
                // The text inside the box is left as it was; listeners of onDragOut decide what to
                // do with the dragged text.
                DeactivateInputField();
            }
        }

    }

    /// <summary>
    /// Unlike the scan in CheckMouseClick, other colliders on the ray do not stop the search: any
    /// hit on this item counts, and with tags in use it must also carry TextTag.
    /// </summary>
    protected virtual bool CheckMouseInInputArea() {
        bool isMouseInInputArea = false;
        Ray ray = Text3DSetting.TextCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hitArray = Physics.RaycastAll(ray);
        /*
            * 当输入框为子对象时，会存在射线射定到预设项无碰撞占位符情况，需过滤，否则无法向下检测到输入框
            */
        for (int i = 0; i < hitArray.Length; i++) {
            RaycastHit hit = hitArray[i];
            if (Text3DSetting.CanSetTagAndLayer) {
                if (hit.transform.CompareTag(Text3DSetting.TextTag)) {
                    if (hit.transform == m_textItemTransform) {
                        isMouseInInputArea = true;
                        break;
                    }
                }
            }
            else {
                if (hit.transform == m_textItemTransform) {
                    isMouseInInputArea = true;
                    break;
                }
            }
        }
        return isMouseInInputArea;
    }

    /// <summary>
    /// True when the caret slot from GetMousePositionWordIndex falls on a selected word. For a
    /// selection 2..5: the left half of word 2 gives 2 and counts, the right half of word 1 also
    /// gives 2 but does not; the right half of word 4 gives 5 and counts, the left half of word 5
    /// does not. An empty selection is always false.
    /// </summary>
    protected virtual bool CheckMouseInSelectedWord(int newCaretPosition, TextObjectInfo.FindWordInfo wordInfo, int selectAnchor, int selectFocus) {
        bool isMouseInSelectedWord = false;
        // The ends are sorted locally; the caller's values are not changed.
        if (selectAnchor != selectFocus) {
            if (selectAnchor > selectFocus) {
                int temp = selectAnchor;
                selectAnchor = selectFocus;
                selectFocus = temp;
            }

            if (((newCaretPosition == selectAnchor && !wordInfo.isWordRight) || (newCaretPosition > selectAnchor)) &&
                ((newCaretPosition == selectFocus && wordInfo.isWordRight) || (newCaretPosition < selectFocus))) {
                isMouseInSelectedWord = true;
            }
        }
        return isMouseInSelectedWord;
    }

    [System.Obsolete("Please use Append(string input) replace.")]
    public void InsertString(string input) {
        Append(input);
    }

    public void InsertChar(char c) {
        // Only DEL and NUL are rejected.
        if (!IsValidChar(c)) return;
        
        //需要延迟插入
        //c < ' '说明是转义符.
        //c = ' ' 空格比较特殊, 带WW的是系统扔过来的
        if (c < ' ') {
            // Same batching as in KeyPressed: control characters go in at once, after the
            // printable ones still waiting for the end of the frame.
            Append(m_waitAppendString.ToString());
            m_waitAppendString.Clear();
            Append(c);
        }
        else {
            // The flush coroutine is started only for the first buffered character, so one flush
            // covers every character typed in the frame.
            if (m_waitAppendString.Length == 0) {
                StartCoroutine(WaitInsertString());
            }
            m_waitAppendString.Append(c);
        }
    }

    /// <summary>
    /// 快捷键Ctrl + V
    /// </summary>
    public void DoPaste() {
        // Pending styles are dropped so pasted characters keep their own formatting.
        ClearInputRichTagEffect();
        string orgCopyText;
        List<ICharInfo> copyCharInfoList;
        // TextClipboard supplies the plain text and, when the copy came from this editor, the
        // styled character records.
        TextClipboard.GetClipboard(out orgCopyText, out copyCharInfoList);
        // Carriage returns are stripped, so CRLF line ends become single line breaks.
        orgCopyText = orgCopyText.Replace("\r", "");
        // Without styled records the plain text is typed in and takes its style from the caret
        // position.
        if (copyCharInfoList == null || copyCharInfoList.Count == 0) {
            Append(orgCopyText);
        }
        else {
            //删除指定格式的字符信息
            for (int i = 0; i < copyCharInfoList.Count; i++) {
                // Records whose character spacing equals 13 are left out of the paste; the index
                // steps back after each removal so the next record is not skipped.
                if (copyCharInfoList[i].richInfo.characterSpacing == 13) {
                    copyCharInfoList.RemoveAt(i);
                    i--;
                }
            }

            //判断链接是否都是空
            bool haveHyperlink = false;
            // If any pasted record carries a link, every link is kept as copied.
            for (int i = 0; i < copyCharInfoList.Count; i++) {
                if (copyCharInfoList[i].hasHyperlink) {
                    haveHyperlink = true;
                    break;
                }
            }
            //如果链接都是空，判断是否能粘贴进来
            if (!haveHyperlink) {
                // When no pasted character has a link, each of them takes a copy of the caret
                // character's link if typing there could join it, and none otherwise.
                bool canSetHyperlink = IsCanSetHyperlink();
                ICharHyperlinkInfo hyperlinkInfo = null;
                if (canSetHyperlink) {
                    ICharInfo caretCharInfo = ParagraphHelper.GetCaretCharInfo(ParagraphInfo, selectionAnchorPosition);
                    if (caretCharInfo != null) {
                        hyperlinkInfo = caretCharInfo.hyperlinkInfo;
                    }
                }

                for (int i = 0; i < copyCharInfoList.Count; i++) {
                    // Each record gets null or its own Clone() of the caret character's link, not
                    // a shared instance.
                    copyCharInfoList[i].hyperlinkInfo = hyperlinkInfo == null ? hyperlinkInfo : hyperlinkInfo.Clone() as ICharHyperlinkInfo;
                }
            }

            DoPaste(copyCharInfoList);
        }

    }

    public void DoPaste(List<ICharInfo> charInfoList) {
        // The selection is deleted before the input tags are cleared, so the tags Delete takes
        // from the replaced text do not reach the pasted characters.
        Delete();
        // Pending styles are cleared here; the records are inserted with only their own
        // formatting.
        ClearInputRichTagEffect();
        // Append deletes the selection again, which is already empty at this point.
        Append(charInfoList);
    }

    /// <summary>
    /// Public entry for Backspace.
    /// </summary>
    public void DoBackspaceDelete() {
        Backspace();
    }

    protected EditState KeyPressed(Event evt) {
        // Paused input swallows every key, including Backspace and arrows.
        if (m_isPauseInput) return EditState.Finish;
        EventModifiers modifiers = evt.modifiers;
        RuntimePlatform rp = UnityEngine.Application.platform;
        // Command plays the part of Control on macOS editor and player.
        bool ctrl = (rp == RuntimePlatform.OSXEditor || rp == RuntimePlatform.OSXPlayer) ? (modifiers & EventModifiers.Command) != 0 : (modifiers & EventModifiers.Control) != 0;
        bool shift = (modifiers & EventModifiers.Shift) != 0;
        bool alt = (modifiers & EventModifiers.Alt) != 0;
        // Shortcuts fire only with Ctrl or Command alone; adding Shift or Alt lets the letter
        // through to the character path.
        bool ctrlOnly = ctrl && !alt && !shift;
        // Keys handled here return before the character path, so their character is never
        // inserted.
        switch (evt.keyCode) {
            case KeyCode.Backspace: {
                    DoBackspaceDelete();
                    return EditState.Continue;
                }
            case KeyCode.Delete: {
                    ForwardSpace();
                    return EditState.Continue;
                }
            case KeyCode.Home: {
                    ClearInputRichTagEffect();
                    MoveTextStart(shift);
                    return EditState.Continue;
                }
            case KeyCode.End: {
                    ClearInputRichTagEffect();
                    MoveTextEnd(shift);
                    return EditState.Continue;
                }
            // Select All
            case KeyCode.A:
                // Ctrl+A, Ctrl+C, Ctrl+V and Ctrl+X; without the modifier the break falls through
                // to typing the letter.
                if (ctrlOnly) {
                    SelectAll();
                    return EditState.Continue;
                }
                break;
            // Copy
            case KeyCode.C:
                if (ctrlOnly) {
                    CopySelection();
                    return EditState.Continue;
                }
                break;
            // Paste
            case KeyCode.V:
                if (ctrlOnly) {
                    DoPaste();
                    return EditState.Continue;
                }
                break;
            // Cut
            case KeyCode.X:
                if (ctrlOnly) {
                    // Cut copies first, then deletes the selection and rebuilds; with nothing
                    // selected, nothing is copied or deleted.
                    CopySelection();
                    Delete();
                    SendOnValueChangedAndUpdateLabel();
                    return EditState.Continue;
                }
                break;
            // Every arrow key drops pending input styles before moving.
            case KeyCode.LeftArrow:
                ClearInputRichTagEffect();
                // Arrows follow the reading direction: for Vertical, Rotate90 and Accumulation,
                // left and right move across lines (down and up) and up and down move along them;
                // Rotate270 mirrors that. Horizontal text, under default, uses the plain mapping.
                switch (textDirection) {
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        MoveDown(shift);
                        break;
                    case TextDirection.Rotate270:
                        MoveUp(shift);
                        break;
                    default:
                        MoveLeft(shift, ctrl);
                        break;
                }
                return EditState.Continue;
            case KeyCode.RightArrow:
                ClearInputRichTagEffect();
                switch (textDirection) {
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        MoveUp(shift);
                        break;
                    case TextDirection.Rotate270:
                        MoveDown(shift);
                        break;
                    default:
                        MoveRight(shift, ctrl);
                        break;
                }
                return EditState.Continue;
            case KeyCode.UpArrow:
                ClearInputRichTagEffect();
                switch (textDirection) {
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        MoveLeft(shift, ctrl);
                        break;
                    case TextDirection.Rotate270:
                        MoveRight(shift, ctrl);
                        break;
                    default:
                        MoveUp(shift);
                        break;
                }
                return EditState.Continue;
            case KeyCode.DownArrow:
                ClearInputRichTagEffect();
                switch (textDirection) {
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        MoveRight(shift, ctrl);
                        break;
                    case TextDirection.Rotate270:
                        MoveLeft(shift, ctrl);
                        break;
                    default:
                        MoveDown(shift);
                        break;
                }
                return EditState.Continue;
            // Return, keypad Enter and Escape insert nothing from this key event.
            case KeyCode.Return:
            case KeyCode.KeypadEnter:
                return EditState.Finish;
            case KeyCode.Escape:
                return EditState.Finish;
        }

        // Only events not handled above reach the character path.
        char c = evt.character;

        // Carriage return and 0x03 are stored as a line break.
        if (c == '\r' || c == 0x03)        c = '\n';

        if (IsValidChar(c)) {
            //需要延迟插入
            //c < ' '说明是转义符.
            //c = ' ' 空格比较特殊, 带WW的是系统扔过来的
            if (c < ' ') {
                // Characters below space go in at once, after the printable characters still
                // buffered, so the typed order stays. Printable characters are buffered and
                // appended together at the end of the frame, so one rebuild covers all of them.
                Append(m_waitAppendString.ToString());
                m_waitAppendString.Clear();
                Append(c);
            }
            else {
                if (m_waitAppendString.Length == 0) {
                    StartCoroutine(WaitInsertString());
                }
                m_waitAppendString.Append(c);
            }
        }
        // Any typed key ends a run of up/down arrow presses, so the next arrow press starts from
        // the caret.
        m_prevArrowIsUpOrDown = false;
        return EditState.Continue;
    }

    /// <summary>
    /// Runs once at the end of the frame in which the first printable character was buffered.
    /// </summary>
    IEnumerator WaitInsertString() {
        yield return new WaitForEndOfFrame();
        // A control character typed later in the same frame may already have flushed the buffer,
        // leaving nothing to do.
        if (m_waitAppendString.Length > 0) {
            Append(m_waitAppendString.ToString());
            // A new builder replaces the old one, leaving the buffer empty for the next frame.
            m_waitAppendString = new StringBuilder();
        }
    }

    /// <summary>
    /// Removes the selection when there is one; otherwise removes the character just before the
    /// caret and moves the caret back one.
    /// </summary>
    protected virtual void Backspace() {
        // A selection is removed whole, and listeners get the collapsed position through
        // onSelectChange.
        if (hasSelection) {
            Delete();
            SendOnValueChangedAndUpdateLabel();
            onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
            return;
        }
        // At position 0 there is nothing before the caret, so the key does nothing.
        if (selectionAnchorPosition > 0) {
            IParagraph paragraph;
            int paragraphCaretPosition;
            // Looking up the anchor position gives the record just before the caret, the one
            // removed.
            if (ParagraphHelper.GetCaretParagraph(ParagraphInfo, selectionAnchorPosition, out paragraph, out paragraphCaretPosition)) {
                // The record is kept so its style can become the pending input style once it is
                // gone.
                ICharInfo charInfo = paragraph.charInfos[paragraphCaretPosition];
                paragraph.DeleteCharInfo(paragraphCaretPosition, paragraphCaretPosition + 1);

                // Paragraph cleanup runs before text is flattened, so the new caret index is
                // clamped against the new length.
                ParagraphHelper.RemoveUnUseParagraph(ParagraphInfo);
                ParagraphHelper.AutoMergeParagraph(ParagraphInfo);

                RefreshTextString();
                // Both ends move to the slot where the removed character was.
                selectionAnchorPosition = selectionFocusPosition = selectionAnchorPosition - 1;

                // The next typed character takes the deleted character's style.
                AddInputRichTagInfo(charInfo);
                SendOnValueChangedAndUpdateLabel();

                ParagraphHelper.LogParagraph(ParagraphInfo);
                ParagraphHelper.UpdateTextNumber(ParagraphInfo);
            }
        }
    }

    /// <summary>
    /// Like Backspace, but removes the character after the caret, and the caret does not move.
    /// </summary>
    protected virtual void ForwardSpace() {
        if (hasSelection) {
            Delete();
            SendOnValueChangedAndUpdateLabel();
            onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
            return;
        }

        // At the end of the text there is nothing after the caret.
        if (selectionAnchorPosition < text.Length) {
            IParagraph paragraph;
            int paragraphCaretPosition;
            // Looking up position anchor+1 gives the record just after the caret.
            if (ParagraphHelper.GetCaretParagraph(ParagraphInfo, selectionAnchorPosition + 1, out paragraph, out paragraphCaretPosition)) {
                ICharInfo charInfo = paragraph.charInfos[paragraphCaretPosition];
                paragraph.DeleteCharInfo(paragraphCaretPosition, paragraphCaretPosition + 1);

                ParagraphHelper.RemoveUnUseParagraph(ParagraphInfo);
                ParagraphHelper.AutoMergeParagraph(ParagraphInfo);

                RefreshTextString();
                // Only the focus is reset; the anchor already marks the caret.
                selectionFocusPosition = selectionAnchorPosition;

                // The removed character's style becomes the pending input style, as in Backspace.
                AddInputRichTagInfo(charInfo);
                SendOnValueChangedAndUpdateLabel();

                ParagraphHelper.LogParagraph(ParagraphInfo);
                ParagraphHelper.UpdateTextNumber(ParagraphInfo);
            }
        }
    }

    /// <summary>
    /// With Shift, only the focus jumps to 0, extending the selection from the anchor; without
    /// Shift, both ends collapse at 0 and the caret is redrawn.
    /// </summary>
    public virtual void MoveTextStart(bool shift) {
        int position = 0;
        m_prevArrowIsUpOrDown = false;

        // The highlight is drawn only when the move leaves a selection.
        if (shift) {
            selectionFocusPosition = position;

            if (hasSelection) {
                GenerateHightlight();
                onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
            }
        }
        else {
            selectionFocusPosition = position;
            selectionAnchorPosition = position;

            ParseCaretLineIndex();
            UpdateCaret(true, false);
        }
    }

    /// <summary>
    /// Ctrl+C and Ctrl+X: the selection's markup and characters go to TextClipboard, which puts
    /// the plain text on the system clipboard.
    /// </summary>
    void CopySelection() {
        List<ICharInfo> charInfoList;
        string selectString;
        GetSelectedString(out charInfoList, out selectString);
        // The clipboard gets the tag-encoded string from the other GetSelectedString overload
        // together with the cloned records.
        TextClipboard.SetClipboard(GetSelectedString(), charInfoList);
    }

    /// <summary>
    /// Mirror of MoveTextStart, moving to text.Length instead of 0.
    /// </summary>
    public virtual void MoveTextEnd(bool shift) {
        int position = text.Length;
        m_prevArrowIsUpOrDown = false;

        if (shift) {
            selectionFocusPosition = position;

            if (hasSelection) {
                GenerateHightlight();
                onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
            }
        }
        else {
            selectionAnchorPosition = position;
            selectionFocusPosition = position;

            ParseCaretLineIndex();
            UpdateCaret(true, false);
        }
    }

    public virtual void SelectAll() {
        // The anchor is put at the end and the focus at 0, so caret-based code afterwards works
        // from the end of the text.
        selectionFocusPosition = 0;
        selectionAnchorPosition = text.Length;

        // The text is rebuilt; for empty text nothing gets selected and the caret is shown
        // instead.
        UpdateCaret(!hasSelection, true);
        if (hasSelection) {
            onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
        }
    }

    /// <summary>
    /// Builds markup for the selection in which every character is wrapped in its own set of
    /// opening tags and closed in reverse order; an empty string when nothing is selected.
    /// </summary>
    protected virtual string GetSelectedString() {
        if (!hasSelection)
            return "";

        // The range is read in the order anchor, focus as stored.
        List<ICharInfo> charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
        StringBuilder orgText = new StringBuilder();
        //收集所执行了富文本标记，拷贝时需要闭合这些标记
        List<RichTextTagType> collectRichTextTag = new List<RichTextTagType>(12);

        for (int i = 0; i < charInfoList.Count; i++) {
            // The tag list is rebuilt for every character, since each one carries its full style.
            collectRichTextTag.Clear();
            //把富文本弄回去
            ICharInfo charInfo = charInfoList[i];

            //检查是否有用到其它效果
            orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.FontType, charInfo.richInfo.fontFamilyName.ToString()));
            // Tags are inserted at the front, so closing walks them in reverse: a plain character
            // gets FontType, Size, Color, Kerning and Depth heads, then the character, then Depth,
            // Kerning, Color, Size and FontType tails.
            collectRichTextTag.Insert(0, RichTextTagType.FontType);

            orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Size, charInfo.richInfo.size.ToString()));
            collectRichTextTag.Insert(0, RichTextTagType.Size);

            //如果颜色不一样，加入颜色标记
            orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Color, MathfHelper.EncodeColor(charInfo.richInfo.textFilling.color)));
            collectRichTextTag.Insert(0, RichTextTagType.Color);

            orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Kerning, charInfo.richInfo.characterSpacing.ToString()));
            collectRichTextTag.Insert(0, RichTextTagType.Kerning);

            orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Depth, charInfo.richInfo.depth.ToString()));
            collectRichTextTag.Insert(0, RichTextTagType.Depth);

            if (charInfo.richInfo.isBold) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Bold, charInfo.richInfo.depth.ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.Bold);
            }

            if (charInfo.richInfo.isItalic) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Italic, charInfo.richInfo.depth.ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.Italic);
            }

            if (charInfo.richInfo.isShadow) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Shadow, charInfo.richInfo.depth.ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.Shadow);
            }

            if (charInfo.richInfo.isStrike) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Strike, charInfo.richInfo.depth.ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.Strike);
            }

            if (charInfo.richInfo.isSub) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Sub, charInfo.richInfo.depth.ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.Sub);
            }

            if (charInfo.richInfo.isSup) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Sup, charInfo.richInfo.depth.ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.Sup);
            }

            if (charInfo.richInfo.isUnderline) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.Underline, charInfo.richInfo.depth.ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.Underline);
            }

            // Word art is written as the integer value of its enum and only when it is not None.
            if (charInfo.richInfo.wordArtType != WordArtType.None) {
                orgText.Append(CmdRichText.GetHeadTag(RichTextTagType.WordArtType, ((int)charInfo.richInfo.wordArtType).ToString()));
                collectRichTextTag.Insert(0, RichTextTagType.WordArtType);
            }

            // '<' and '>' are swapped for two control characters before EncodeUserTag.
            char charStr = charInfo.charStr;
            if (charStr == '<')
                charStr = '\u0004';
            else if (charStr == '>')
                charStr = '\u0005';

            orgText.Append(CmdRichText.EncodeUserTag(charStr));
            for (int x = 0; x < collectRichTextTag.Count; x++) {
                orgText.Append(CmdRichText.GetTailTag(collectRichTextTag[x]));
            }
        }
        string selectedCopy = orgText.ToString();
        // The whole string is passed once more through GetSelectRichText over its full length,
        // then EncodeUserTag, before it is returned.
        selectedCopy = CmdRichText.EncodeUserTag(CmdRichText.GetSelectRichText(selectedCopy, 0, selectedCopy.Length));

        return selectedCopy;
    }

    /// <summary>
    /// Gives the selected records and the plain selected text; returns false and leaves both empty
    /// or null when nothing is selected.
    /// </summary>
    protected virtual bool GetSelectedString(out List<ICharInfo> charInfoList, out string selectString) {
        selectString = string.Empty;
        charInfoList = null;
        if (!hasSelection)
            return false;
        charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
        for (int i = 0; i < charInfoList.Count; i++) {
            // Each entry is replaced by its Clone(), so the returned list holds separate objects
            // from the paragraphs.
            charInfoList[i] = charInfoList[i].Clone() as ICharInfo;
        }
        selectString = selectText;
        return true;
    }

    /// <summary>
    /// Turns a string into styled character records and inserts them at the caret, replacing any
    /// selection. Each new record copies the style of the character found at the anchor, or takes
    /// the box defaults when none is found.
    /// </summary>
    public virtual void Append(string input) {
        if (string.IsNullOrEmpty(input)) {
            return;
        }
        // Carriage returns are stripped, so CRLF becomes a single line break.
        input = input.Replace("\r", "");
        List<ICharInfo> appendCharInfoList = new List<ICharInfo>();
        // Looked up once, before any deletion, and used as the style source for every new
        // character.
        ICharInfo caretCharInfo = ParagraphHelper.GetCaretCharInfo(ParagraphInfo, selectionAnchorPosition);

        // Decides once whether copied link data may stay on the new characters.
        bool canSetHyperlink = IsCanSetHyperlink();

        for (int i = 0; i < input.Length; i++) {
            // Every record starts new, then is either filled from the box defaults or replaced by
            // a clone of the style source.
            ICharInfo charInfo = new CharInfo();
            //判断插入的位置是否为开头, 是则是用最新设置的, 否则用前一个字符的
            if (caretCharInfo == null) {
                // No style source: the box defaults are used, with text fill and outline both set
                // to true colour in the box colour.
                charInfo.richInfo.fontFamilyName = fontFamilyName;
                charInfo.richInfo.size = fontSize;
                charInfo.richInfo.color = color;
                charInfo.richInfo.characterSpacing = characterSpacing;
                charInfo.richInfo.depth = depth;
                charInfo.richInfo.wordArtType = m_textInfo.wordArtType;
                charInfo.richInfo.isBold = m_textInfo.isBold;
                charInfo.richInfo.isItalic = m_textInfo.isItalic;
                charInfo.richInfo.isShadow = m_textInfo.isShadow;
                charInfo.richInfo.isStrike = m_textInfo.isStrike;
                charInfo.richInfo.isUnderline = m_textInfo.isUnderline;

                charInfo.richInfo.textFilling.fillingType = FillingType.TrueColor;
                charInfo.richInfo.textFilling.color = color;
                charInfo.richInfo.outlineFilling.fillingType = FillingType.TrueColor;
                charInfo.richInfo.outlineFilling.color = color;
            }
            else {
                // The cloned neighbour's link data is cleared when IsCanSetHyperlink says the
                // caret cannot join a link.
                charInfo = caretCharInfo.Clone() as ICharInfo;
                //检测是否需要设置修改后的超链接属性
                if (!canSetHyperlink) {
                    if (charInfo.hyperlinkInfo != null) {
                        charInfo.hyperlinkInfo.hyperlinkData = null;
                    }
                }
                //避免插入字符转富文本信息带入
                charInfo.charType = CharType.Char;
                charInfo.extendStr = string.Empty;
            }

            //文本框输入时富文本判断
            for (int x = 0; x < m_listRemoveInputRichTag.Count; x++) {
                // Pending removals switch off only these five flags; other tag types in the list
                // are ignored here.
                switch (m_listRemoveInputRichTag[x]) {
                    case RichTextTagType.Bold:
                        charInfo.richInfo.isBold = false;
                        break;
                    case RichTextTagType.Italic:
                        charInfo.richInfo.isItalic = false;
                        break;
                    case RichTextTagType.Underline:
                        charInfo.richInfo.isUnderline = false;
                        break;
                    case RichTextTagType.Strike:
                        charInfo.richInfo.isStrike = false;
                        break;
                    case RichTextTagType.Shadow:
                        charInfo.richInfo.isShadow = false;
                        break;
                }
            }

            // The character code is set last, after all style copying.
            charInfo.charStr = input[i];
            appendCharInfoList.Add(charInfo);
        }

        //检查Emoji表情
        for (int i = 0; i < appendCharInfoList.Count; i++) {
            //碰到Emoji表情, 替换两个字符的处理
            EmojiUtility.CheckEmojiChar(appendCharInfoList, i);
        }
        // Pending styles are applied and the selection replaced inside Append(List<ICharInfo>).
        Append(appendCharInfoList);
    }

    public virtual void ReplaceAll(string replaceText) {
        if (replaceText == null || replaceText == string.Empty) replaceText = "";
        // Selecting 0..text.Length and deleting empties the box before the parsed replacement is
        // inserted.
        selectionAnchorPosition = 0;
        selectionFocusPosition = text.Length;
        Delete();
        // The replacement is decoded from user-tag encoding and parsed before insertion.
        Append(AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(replaceText)));
    }

    /// <summary>
    /// Inserts whole paragraphs at the caret, replacing any selection. Where the caret sits decides
    /// the structure: at the end of the list they are appended, after a line break they become new
    /// paragraphs, and inside a paragraph that paragraph is split around them.
    /// </summary>
    public virtual void Append(List<IParagraph> paragraphInfoList) {
        if (paragraphInfoList == null || paragraphInfoList.Count == 0) {
            return;
        }

        // The selection is removed before the length is measured, so the final caret shift equals
        // the number of characters inserted.
        Delete();
        int prevTextLength = text.Length;
        //paragraphInfoList 里面的对象无法与源数据分离
        List<IParagraph> appendParagraphList = new List<IParagraph>();
        // Clones are inserted so later edits do not reach the caller's paragraphs.
        for (int i = 0; i < paragraphInfoList.Count; i++) {
            appendParagraphList.Add(paragraphInfoList[i].Clone() as IParagraph);
        }

        //修改段落结构
        int selectionAnchorPos = selectionAnchorPosition;
        IParagraph caretParagraph;
        int inParagraphIndex;
        // Finds the paragraph holding the caret and the index inside it; the caretParagraph is
        // null when no paragraph is found.
        ParagraphHelper.GetCaretParagraph(ParagraphInfo, selectionAnchorPos, out caretParagraph, out inParagraphIndex);
        // No paragraph at the caret: every incoming paragraph is appended at the end.
        if (caretParagraph == null) {
            //直接合并到以前的段落
            for (int i = 0; i < appendParagraphList.Count; i++) {
                ParagraphInfo.Add(appendParagraphList[i].Clone() as IParagraph);
            }
        }
        else {
            // The record at the caret decides whether the caret sits at a line break.
            char currentCharStr = caretParagraph.charInfos[inParagraphIndex].charStr;
            if (currentCharStr == '\n') {
                //其它开始位置
                for (int i = 0; i < appendParagraphList.Count; i++) {
                    // Each incoming paragraph is rebuilt with its attributes and characters and
                    // placed after the caret paragraph, in order.
                    Paragraph paragraph = new Paragraph();
                    paragraph.CopyAttributeFrom(appendParagraphList[i]);
                    paragraph.InsertCharInfo(appendParagraphList[i].charInfos, 0);
                    ParagraphInfo.Insert(caretParagraph.index + 1 + i, paragraph);
                }
                ParagraphHelper.UpdateAllParagraphIndex(ParagraphInfo);
            }
            else {
                // Insertion point inside the paragraph: the found index at the very start of the
                // text, otherwise one past it.
                int paragraphInsertPosition = (selectionAnchorPos == 0) ? inParagraphIndex : inParagraphIndex + 1;
                Paragraph charMoveParagraph = new Paragraph();
                List<ICharInfo> charMoveInParagraph = new List<ICharInfo>();

                //测量结尾剩余的字符个数
                int stayCharCount = caretParagraph.charInfos.Count - paragraphInsertPosition;
                // Number of characters in the caret paragraph from the insertion point on;
                // negative means the point is past the paragraph and nothing is inserted.
                if (stayCharCount >= 0) {
                    for (int i = 0; i < appendParagraphList.Count; i++) {
                        if (i == 0) {
                            // With more than one remaining character, they are copied into
                            // charMoveParagraph so they can be reattached after the inserted
                            // paragraphs.
                            if (stayCharCount > 1) {
                                //存储转移的字符
                                for (int x = paragraphInsertPosition; x < caretParagraph.charInfos.Count; x++) {
                                    charMoveInParagraph.Add(caretParagraph.charInfos[x].Clone() as ICharInfo);
                                }
                                charMoveParagraph.CopyAttributeFrom(caretParagraph);
                                charMoveParagraph.InsertCharInfo(charMoveInParagraph, 0);
                            }

                            //第一次添加, 进入已有的文段
                            caretParagraph.InsertCharInfo(appendParagraphList[i].charInfos, paragraphInsertPosition);
                            // The first incoming paragraph's characters go in at the split point,
                            // then everything after them, the old tail, is cut off.
                            caretParagraph.DeleteCharInfo(paragraphInsertPosition + appendParagraphList[i].charInfos.Count, caretParagraph.charInfos.Count);
                        }
                        else {
                            // Later incoming paragraphs are inserted after the caret paragraph,
                            // one slot further each time.
                            IParagraph addParagraph = appendParagraphList[i].Clone() as IParagraph;
                            ParagraphInfo.Insert(caretParagraph.index + i, addParagraph);
                        }
                    }

                    //检查现有段落是否要移动最后残留的字符
                    if (stayCharCount > 1) {
                        // The old tail goes onto the last inserted paragraph when it does not end
                        // in a line break, otherwise into its own paragraph right after it.
                        IParagraph endParagraph = ParagraphInfo[caretParagraph.index + appendParagraphList.Count - 1];
                        if (endParagraph.charInfos[endParagraph.charCount - 1].charStr != '\n') {
                            //直接在尾部补回去
                            endParagraph.InsertCharInfo(charMoveInParagraph, endParagraph.charCount);
                        }
                        else {
                            ParagraphInfo.Insert(caretParagraph.index + appendParagraphList.Count, charMoveParagraph);
                        }
                    }

                    // With exactly one remaining character, it is not reattached; the last
                    // inserted paragraph only gets a line break added when it does not already end
                    // in one.
                    if (stayCharCount == 1) {
                        IParagraph endParagraph = ParagraphInfo[caretParagraph.index + appendParagraphList.Count - 1];
                        if (endParagraph.charInfos[endParagraph.charCount - 1].charStr != '\n') {
                            endParagraph.InsertCharInfo(new CharInfo() { charStr = '\n' }, endParagraph.charCount);
                        }
                    }
                }
            }
        }

        // Paragraph cleanup runs before text is flattened.
        ParagraphHelper.AutoMergeParagraph(ParagraphInfo);

        ParagraphHelper.LogParagraph(ParagraphInfo);

        RefreshTextString();

        // The caret moves by the growth in length; for example anchor 4, length 10 after deletion
        // and 15 after insertion gives 9.
        int newSelectionPos = selectionAnchorPosition + (text.Length - prevTextLength);

        // Focus before anchor, so listeners of onCaretPositionChange see a collapsed selection.
        selectionFocusPosition = newSelectionPos;
        selectionAnchorPosition = newSelectionPos;

        //需要文字更新
        ParagraphHelper.UpdateTextNumber(ParagraphInfo);

        // Called for its effect of resizing adaptive boxes; the returned position is not used.
        GetAdjustPosition();
        // Rebuilds the text mesh, collider and highlight, then draws the caret.
        UpdateCaret(true, true);
        //更新所有字符所在行
        ParseCaretLineIndex();

        // Only onValueChange is raised; the full SendOnValueChangedAndUpdateLabel sequence is not
        // run.
        SendOnValueChanged();
    }

    /// <summary>
    /// Inserts styled character records at the caret, replacing any selection. The records are cut
    /// into pieces, and each piece is placed at a running position so that line breaks inside the
    /// insert split or create paragraphs.
    /// </summary>
    public virtual void Append(List<ICharInfo> charInfoList) {
        if (charInfoList == null || charInfoList.Count == 0)
            return;

        // A subclass can refuse the insert; the selection is then kept.
        if (!IsCanAppend(charInfoList)) {
            return;
        }

        Delete();
        //插入分割
        List<List<ICharInfo>> splitCharinfoList = ParagraphHelper.SplitParagraph(charInfoList);

        // Running insert position, moved forward by each piece's length.
        int pos = selectionAnchorPosition;

        //处理插入段落断点
        for (int i = 0; i < splitCharinfoList.Count; i++) {
            // A piece may end in a line break; that is checked below.
            List<ICharInfo> list = splitCharinfoList[i];
            IParagraph originalParagraph;
            int originalParagraphInParagraphIndex;
            // Paragraph and in-paragraph index for the running position.
            ParagraphHelper.GetCaretParagraph(ParagraphInfo, pos, out originalParagraph, out originalParagraphInParagraphIndex);
            // Only an empty box has no paragraph; one is created from the box's paragraph defaults
            // to hold the piece.
            if (originalParagraph == null) {
                //没有段落时新建一个段落
                originalParagraph = new Paragraph();
                originalParagraph.index = 0;
                originalParagraph.paragraphExtend = m_textInfo.paragraphExtend.Clone() as IParagraphExtend;
                originalParagraph.textNumberInfo.NumberType = m_textInfo.paragraphExtend.numberType;
                originalParagraph.InsertCharInfo(list, 0);
                ParagraphInfo.Add(originalParagraph);
            }
            else {
                // '\0' stands in when the index is past the paragraph's last record.
                char caretCharStr = '\0';
                if (originalParagraphInParagraphIndex < originalParagraph.charCount) {
                    caretCharStr = originalParagraph.charInfos[originalParagraphInParagraphIndex].charStr;
                }

                // At a line break, other than at the very start, the piece becomes a new paragraph
                // after the current one, styled like the following paragraph when there is one.
                if (caretCharStr == '\n' && pos != 0) {
                    //移动到下面的换行段落之前
                    Paragraph preParagraph = new Paragraph();
                    preParagraph.CopyAttributeFrom(
                        (originalParagraph.index + 1 < ParagraphInfo.Count) ? ParagraphInfo[originalParagraph.index + 1] : originalParagraph);
                    //为新的段落添加字符
                    preParagraph.InsertCharInfo(list, 0);

                    //在下一个后面插入新段落
                    ParagraphInfo.Insert(originalParagraph.index + 1, preParagraph);

                    ParagraphHelper.UpdateAllParagraphIndex(ParagraphInfo);
                }
                else {
                    //进入段落末尾
                    int inParagraphIndex = (pos == 0) ? originalParagraphInParagraphIndex : originalParagraphInParagraphIndex + 1;
                    // A piece ending in a line break splits the paragraph: the characters after
                    // the insertion point move to a new paragraph after it, and the piece is added
                    // at the cut. For "abc\n" with the caret after "a" and the piece "X\n", the
                    // paragraphs become "aX\n" and "bc\n".
                    if (list[list.Count - 1].charStr == '\n') {
                        int charMoveCount = originalParagraph.charInfos.Count - inParagraphIndex;
                        if (charMoveCount > 0) {
                            Paragraph charMoveParagraph = new Paragraph();
                            charMoveParagraph.CopyAttributeFrom(originalParagraph);
                            List<ICharInfo> charMoveList = originalParagraph.charInfos.GetRange(inParagraphIndex, charMoveCount);
                            charMoveParagraph.InsertCharInfo(charMoveList, 0);
                            originalParagraph.DeleteCharInfo(inParagraphIndex, originalParagraph.charInfos.Count);
                            ParagraphInfo.Insert(originalParagraph.index + 1, charMoveParagraph);
                            ParagraphHelper.UpdateAllParagraphIndex(ParagraphInfo);
                        }

                        originalParagraph.InsertCharInfo(list, inParagraphIndex);
                    }
                    else {
                        //直接插入
                        originalParagraph.InsertCharInfo(list, inParagraphIndex);
                    }

                }
            }

            // The next piece goes right after this one.
            pos += splitCharinfoList[i].Count;
        }

        ParagraphHelper.AutoMergeParagraph(ParagraphInfo);
        RefreshTextString();
        ParagraphHelper.LogParagraph(ParagraphInfo);

        // The anchor was not moved since Delete, so the inserted range is anchor to anchor plus
        // the record count.
        int newSelectionPos = selectionAnchorPosition + charInfoList.Count;

        // Pending styles are stamped on the inserted range while both of its ends are still known.
        SetInputRichTagEffect(selectionAnchorPosition, newSelectionPos);

        // Focus before anchor, so listeners of onCaretPositionChange see a collapsed selection.
        selectionFocusPosition = newSelectionPos;
        selectionAnchorPosition = newSelectionPos;

        //需要文字更新
        ParagraphHelper.UpdateTextNumber(ParagraphInfo);

        GetAdjustPosition();
        UpdateCaret(true, true);
        //更新所有字符所在行
        ParseCaretLineIndex();

        SendOnValueChanged();
    }

    /// <summary>
    /// Hook for subclasses to refuse an insert; here every insert is allowed.
    /// </summary>
    protected virtual bool IsCanAppend(List<ICharInfo> charInfoList) {
        return true;
    }

    protected virtual void Append(char input) {
        // NUL is dropped.
        if (input == 0)
            return;
        Insert(input);
    }

    /// <summary>
    /// 插入字符
    /// </summary>
    /// <param name="c">插入的字符编码</param>
    private void Insert(char c) {
        // A tab is accepted only while the Tab key is down or held, so tabs from other sources are
        // dropped.
        if (c == '\t' && (!UnityEngine.Input.GetKeyDown(KeyCode.Tab) && !UnityEngine.Input.GetKey(KeyCode.Tab))) {
            return;
        }
        //禁止Ctrl+字符插入
        if (((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.J))) {
            return;
        }

        // Goes through the string overload, so the new character takes its style from the caret
        // position.
        Append(c.ToString());
    }

    private void SetInputRichTagEffect(int anchorIndex, int focusIndex) {
        // Each pending style is stamped over the range in list order.
        if (m_listInputRichTag.Count > 0) {
            for (int i = 0; i < m_listInputRichTag.Count; i++) {
                SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo,
                m_listInputRichTag[i].richTagType,
                m_listInputRichTag[i].richTagValue,
                anchorIndex,
                focusIndex);
            }
        }
    }

    /// <summary>
    /// Clears both pending lists: styles to add and flags to switch off.
    /// </summary>
    private void ClearInputRichTagEffect() {
        m_listInputRichTag.Clear();
        m_listRemoveInputRichTag.Clear();
    }

    /// <summary>
    /// Removes the selection, then rebuilds and raises onValueChange.
    /// </summary>
    public virtual void DeleteAndSendValueChange() {
        Delete();
        SendOnValueChangedAndUpdateLabel();
    }

    /// <summary>
    /// 剪切当前选择文本
    /// </summary>
    protected virtual void Delete() {
        // Nothing happens without a selection.
        if (selectionAnchorPosition == selectionFocusPosition)
            return;

        // The records are read before removal, so the first one's style can become the pending
        // input style.
        List<ICharInfo> charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
        ParagraphHelper.DeleteRangeCharInfo(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition, true);
        RefreshTextString();

        // Both ends collapse at the lower one; when the anchor was the larger end it moves, which
        // can raise onCaretPositionChange.
        if (selectionAnchorPosition > selectionFocusPosition) {
            selectionAnchorPosition = selectionFocusPosition;
        }
        else {
            selectionFocusPosition = selectionAnchorPosition;
        }

        // The next typed character takes the style of the first removed character.
        AddInputRichTagInfo(charInfoList[0]);
        ParagraphHelper.UpdateTextNumber(ParagraphInfo);
    }

    protected virtual void MoveLeft(bool shift, bool ctrl) {
        // Moving left without Shift collapses any selection at its left end and does not move one
        // character further.
        if (hasSelection && !shift) {
            // By convention, if we have a selection and press left without shift,
            // set both selection ends to the left end.
            int p;
            selectionFocusPosition = p = Mathf.Min(selectionAnchorPosition, selectionFocusPosition);
            selectionAnchorPosition = p;

            UpdateCaret(selectionAnchorPosition == selectionFocusPosition, false);
            onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
        }
        else {
            // Ctrl jumps to the start of the previous word; otherwise one step left from the
            // focus, clamped at 0 by the setter.
            int position;
            if (ctrl)
                position = FindPrevWordBegin();
            else
                position = selectionFocusPosition - 1;

            // With Shift, the focus moves and the anchor stays, growing or shrinking the
            // selection.
            if (shift) {
                selectionFocusPosition = position;

                if (hasSelection) {
                    GenerateHightlight();
                    onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
                }
            }
            else {
                int p;
                selectionFocusPosition = p = position;
                selectionAnchorPosition = p;
            }
            // A horizontal move ends a run of up/down presses, so the next one measures from the
            // caret again.
            m_prevArrowIsUpOrDown = false;
            ParseCaretLineIndex();
            UpdateCaret(!hasSelection, false);
        }
    }

    /// <summary>
    /// Mirror of MoveLeft: collapses at the larger end, or moves one step or one word right.
    /// </summary>
    protected virtual void MoveRight(bool shift, bool ctrl) {
        if (hasSelection && !shift) {
            // By convention, if we have a selection and press right without shift, 
            // set both selection ends to the right end.
            int p;
            selectionFocusPosition = p = Mathf.Max(selectionAnchorPosition, selectionFocusPosition);
            selectionAnchorPosition = p;

            UpdateCaret(selectionAnchorPosition == selectionFocusPosition, false);
            onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
        }
        else {
            // Ctrl jumps to the start of the next word; otherwise one step right, clamped at
            // text.Length.
            int position;
            if (ctrl)
                position = FindNextWordBegin();
            else
                position = selectionFocusPosition + 1;

            if (shift) {
                selectionFocusPosition = position;

                if (hasSelection) {
                    GenerateHightlight();
                    onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
                }
            }
            else {
                int p;
                selectionFocusPosition = p = position;
                selectionAnchorPosition = p;
            }

            // A horizontal move ends a run of up/down presses.
            m_prevArrowIsUpOrDown = false;
            ParseCaretLineIndex();
            UpdateCaret(!hasSelection, false);
        }
    }

    private void MoveUp(bool shift) {
        MoveUp(shift, true);
    }

    protected virtual void MoveUp(bool shift, bool goToFirstChar) {
        // If selection is to the right of the selection focus, going straight up is different from
        // going left without a selection.
        if (hasSelection && !shift) {
            // The selection collapses at its upper end first, and the move then goes one line up
            // from there.
            int p;
            selectionFocusPosition = p = Mathf.Min(selectionAnchorPosition, selectionFocusPosition);
            selectionAnchorPosition = p;
            onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
        }

        // The target is found from the focus, the moving end of the selection.
        int position = LineUpCharacterPosition(selectionFocusPosition, goToFirstChar, shift);
        if (shift) {
            selectionFocusPosition = position;

            if (hasSelection) {
                GenerateHightlight();
                onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
            }
        }
        else {
            int p;
            selectionFocusPosition = p = position;
            selectionAnchorPosition = p;
        }

        // The caret is hidden while a selection remains.
        UpdateCaret(!hasSelection, false);
    }

    private void MoveDown(bool shift) {
        MoveDown(shift, true);
    }

    protected virtual void MoveDown(bool shift, bool goToLastChar) {
        if (hasSelection && !shift) {
            // If selection is to the left of the selection focus, going straight down is different from
            // going right without a selection.
            int p;
            // The selection collapses at its lower end before moving one line down.
            selectionFocusPosition = p = Mathf.Max(selectionAnchorPosition, selectionFocusPosition);
            selectionAnchorPosition = p;

            onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
        }

        // The target is found from the focus, as in MoveUp.
        int position = LineDownCharacterPosition(selectionFocusPosition, goToLastChar, shift);
        if (shift) {
            selectionFocusPosition = position;

            if (hasSelection) {
                GenerateHightlight();
                onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
            }
        }
        else {
            int p;
            selectionFocusPosition = p = position;
            selectionAnchorPosition = p;
        }

        UpdateCaret(!hasSelection, false);
    }


    bool IsValidChar(char c) {
        // 0x7F and 0 are rejected; every other character, including tab and line break, is
        // accepted.
        if (c == 0x7F || c == 0) return false;
        if (c == '\t' || c == '\n') return true;
        return true;
    }

    /// <summary>
    /// Characters that end a word for Ctrl+arrow moves.
    /// </summary>
    readonly static char[] m_kSeparators = { ' ', '.', ',' };
    /// <summary>
    /// Searches backward from two before the focus, so a separator right before the caret is
    /// skipped. In "ab cd" with the focus at 5 the search finds the space at 2 and returns 3; with
    /// the focus at 3 it finds none and returns 0.
    /// </summary>
    int FindPrevWordBegin() {
        if (selectionFocusPosition - 2 < 0)
            return 0;
        int spaceLoc = text.LastIndexOfAny(m_kSeparators, selectionFocusPosition - 2);
        if (spaceLoc == -1)
            spaceLoc = 0;
        else
            spaceLoc++;
        return spaceLoc;
    }

    /// <summary>
    /// Searches forward from one past the focus and returns the slot after the separator found. In
    /// "ab cd" the focus at 0 or 1 gives 3, and the focus at 2 gives the text length 5.
    /// </summary>
    int FindNextWordBegin() {
        if (selectionFocusPosition + 1 >= text.Length)
            return text.Length;

        int spaceLoc = text.IndexOfAny(m_kSeparators, selectionFocusPosition + 1);
        if (spaceLoc == -1)
            spaceLoc = text.Length;
        else
            spaceLoc++;
        return spaceLoc;
    }

    /// <summary>
    /// The flag is set only after the first press has used the caret's point, so presses that
    /// follow reuse the remembered point and keep the column.
    /// </summary>
    int LineUpCharacterPosition(int originalPos, bool goToFirstChar, bool shift) {
        int pos = GetAfterArrowMoveCaretPos(originalPos, true, shift);

        if (!m_prevArrowIsUpOrDown) {
            m_prevArrowIsUpOrDown = true;
        }
        // Moving up onto no word leaves the caret where it was.
        if (pos <= -1) {
            return originalPos;
        }
        return pos;
    }

    /// <summary>
    /// Same as LineUpCharacterPosition, one line down.
    /// </summary>
    int LineDownCharacterPosition(int originalPos, bool goToLastChar, bool shift) {

        int pos = GetAfterArrowMoveCaretPos(originalPos, false, shift);
        if (!m_prevArrowIsUpOrDown) {
            m_prevArrowIsUpOrDown = true;
        }
        if (pos <= -1) {
            return originalPos;
        }
        return pos;
    }

    private int GetAfterArrowMoveCaretPos(int originalPos, bool isMoveUp, bool shift) {
        // Without a caret word or any laid-out line the position stays as it is.
        if (m_caretWordInfo.wordInfo == null || m_textInfo.lineInfos.Count == 0) {
            return originalPos;
        }

        Vector2 originalPosLocalPosition;
        // The first up or down press starts from the caret at originalPos. When the caret word is
        // elsewhere, as at a selection's anchor, the caret is placed at originalPos first. Later
        // presses in a row start from the point the previous press aimed at, so the column is
        // kept across short lines.
        if (!m_prevArrowIsUpOrDown) {
            // When the caret word does not match originalPos, the anchor field is pointed at
            // originalPos directly, without clamps or events, so UpdateCaret computes the point
            // there, and is then restored. The caret bar is drawn at originalPos meanwhile.
            if (m_caretWordInfo.wordInfo.index + (m_caretWordInfo.isWordRight ? 1 : 0) != originalPos) {
                int anchorPosition = m_CaretPosition;
                m_CaretPosition = originalPos;
                ParseCaretLineIndex();
                UpdateCaret(true, false);
                m_CaretPosition = anchorPosition;
            }
            originalPosLocalPosition = m_caretPosition;
        }
        else {
            originalPosLocalPosition = m_prevArrowPosition;
        }

        // Target line index, and whether the move ran past the first or last line.
        int lineIndex;
        bool isFindNewLine = false;
        if (isMoveUp) {
            // On the last line with the caret to the right of a trailing line break, the caret is
            // drawn on the line after it, so moving up targets this line.
            if (m_caretWordInfo.lineIndex + 1 == m_textInfo.lineInfos.Count &&
                m_caretWordInfo.wordInfo.character == '\n' && m_caretWordInfo.isWordRight) {
                lineIndex = m_caretWordInfo.lineIndex;
            }
            else {
                lineIndex = m_caretWordInfo.lineIndex - 1;
                // Moving up from the first line stays on it; with Shift the point goes to the
                // start of its first word, so the selection reaches the line start.
                if (lineIndex < 0) {
                    isFindNewLine = true;
                    //判断是否移到行首
                    lineIndex = 0;
                    if (shift && m_textInfo.lineInfos[lineIndex].wordInfos.Count > 0) {
                        WordInfo wordInfo = m_textInfo.lineInfos[lineIndex].wordInfos[0];

                        switch (textDirection) {
                            case TextDirection.Horizontal:
                                originalPosLocalPosition.x = wordInfo.positionX;
                                break;
                            case TextDirection.Vertical:
                            case TextDirection.Rotate90:
                            case TextDirection.Accumulation:
                                originalPosLocalPosition.y = wordInfo.positionY + wordInfo.width;
                                break;
                            case TextDirection.Rotate270:
                                originalPosLocalPosition.y = wordInfo.positionY;
                                break;
                        }
                    }
                }
            }
        }
        else {
            // Moving down from the last line stays on it; with Shift the point goes to the end of
            // its last word.
            lineIndex = m_caretWordInfo.lineIndex + 1;
            if (lineIndex >= m_textInfo.lineInfos.Count) {
                isFindNewLine = true;
                //判断是否移到行末
                lineIndex = m_textInfo.lineInfos.Count - 1;
                if (shift && m_textInfo.lineInfos[lineIndex].wordInfos.Count > 0) {
                    WordInfo wordInfo = m_textInfo.lineInfos[lineIndex].wordInfos[m_textInfo.lineInfos[lineIndex].wordInfos.Count - 1];

                    switch (textDirection) {
                        case TextDirection.Horizontal:
                            originalPosLocalPosition.x = wordInfo.positionX + wordInfo.width;
                            break;
                        case TextDirection.Vertical:
                        case TextDirection.Rotate90:
                        case TextDirection.Accumulation:
                            originalPosLocalPosition.y = wordInfo.positionY;
                            break;
                        case TextDirection.Rotate270:
                            originalPosLocalPosition.y = wordInfo.positionY + wordInfo.width;
                            break;
                    }
                }
            }
        }

        // Layout of the line to reach and of the line the caret is on.
        LineInfo targetLine = m_textInfo.lineInfos[lineIndex];
        LineInfo currLine = m_textInfo.lineInfos[m_caretWordInfo.lineIndex];

        //有可能存在多列, 这里校正一下
        if (targetLine.columnIndex != currLine.columnIndex) {
            // When the two lines are in different columns, the point is shifted by whole column
            // steps; for example one column apart with a line width of 200 and a column interval
            // of 20 moves it by 220.
            switch (textDirection) {
                case TextDirection.Horizontal:
                    originalPosLocalPosition.x += (targetLine.columnIndex - currLine.columnIndex) * (targetLine.lineMaxWidth + m_textInfo.columnInterval);
                    break;
                case TextDirection.Vertical:
                case TextDirection.Rotate90:
                case TextDirection.Accumulation:
                    originalPosLocalPosition.y -= (targetLine.columnIndex - currLine.columnIndex) * (targetLine.lineMaxWidth + m_textInfo.columnInterval);
                    break;
                case TextDirection.Rotate270:
                    originalPosLocalPosition.y += (targetLine.columnIndex - currLine.columnIndex) * (targetLine.lineMaxWidth + m_textInfo.columnInterval);
                    break;
            }
        }

        // The coordinate across lines is set to the target line's position plus 1% of its height;
        // when moving down past the last line it is moved back by one full line height.
        switch (textDirection) {
            case TextDirection.Horizontal:
                originalPosLocalPosition.y = targetLine.positionY + targetLine.height * 0.01f;
                //修正第2行起第一个空段落的问题
                if (!isMoveUp && isFindNewLine) {
                    //下箭头
                    originalPosLocalPosition.y -= targetLine.height;
                }
                break;
            case TextDirection.Vertical:
            case TextDirection.Accumulation:
                originalPosLocalPosition.x = targetLine.positionX + targetLine.height * 0.01f;
                //修正第2行起第一个空段落的问题
                if (!isMoveUp && isFindNewLine) {
                    //下箭头
                    originalPosLocalPosition.x -= targetLine.height;
                }
                break;
            case TextDirection.Rotate90:
            case TextDirection.Rotate270:
                originalPosLocalPosition.x = targetLine.positionX + targetLine.height * 0.01f;
                //修正第2行起第一个空段落的问题
                if (!isMoveUp && isFindNewLine) {
                    //下箭头
                    if (textDirection == TextDirection.Rotate270) {
                        originalPosLocalPosition.x += targetLine.height;
                    }
                    else {
                        originalPosLocalPosition.x -= targetLine.height;
                    }

                }
                break;
        }

        // Remembered so the next up or down press continues from this point.
        m_prevArrowPosition = originalPosLocalPosition;

        // The box size turns the local point into the ratios GetWordByRatio expects; y is negated,
        // so a point at (50, -30) in a 200 by 100 box gives 0.25 and 0.3.
        Vector2 textBoxSize = new Vector2(m_textInfo.GetTextBoxWidth(), m_textInfo.GetTextBoxHeight());
        //两个框都是重合的位置, 比较空间正负问题
        TextObjectInfo.FindWordInfo findWordInfo = m_textInfo.GetWordByRatio(textBoxSize, originalPosLocalPosition.x / textBoxSize.x, -originalPosLocalPosition.y / textBoxSize.y, false);

        // -1 tells the callers to keep the original position.
        if (findWordInfo.wordInfo == null) {
            return -1;
        }

        // The found word becomes the caret word, and its right side maps to index plus one.
        m_caretWordInfo = findWordInfo;
        return findWordInfo.isWordRight ? findWordInfo.wordInfo.index + 1 : findWordInfo.wordInfo.index;
    }

    /// <summary>
    /// Keeps a sorted list of indexes of '&lt;' and '&gt;' typed by the user. Existing indexes at
    /// or after the insert point shift by the inserted length, then new ones are added: with [2,
    /// 8], inserting "a&lt;b" at 5 gives [2, 6, 11].
    /// </summary>
    protected void CheckUserTagAdd(List<int> inputTagIndex, string addText, int addStartIndex) {
        //插入位置之后的标记索引后移
        for (int i = 0; i < inputTagIndex.Count; i++) {
            int tagIndex = inputTagIndex[i];
            if (tagIndex >= addStartIndex) {
                inputTagIndex[i] = tagIndex + addText.Length;
            }
        }

        //记录新加入的用户标记字符
        bool isAddTag = false;
        for (int i = 0; i < addText.Length; i++) {
            if (addText[i] == '<' || addText[i] == '>') {
                int tagIndex = addStartIndex + i;
                if (!inputTagIndex.Contains(tagIndex)) {
                    inputTagIndex.Add(tagIndex);
                    isAddTag = true;
                }
            }
        }

        if (isAddTag) {
            inputTagIndex.Sort();
        }
    }

    /// <summary>
    /// Only shifts indexes at or after the insert point by the inserted length; nothing new is
    /// recorded.
    /// </summary>
    protected void CheckSystemTagAdd(List<int> inputTagIndex, string addText, int addStartIndex) {
        for (int i = 0; i < inputTagIndex.Count; i++) {
            int tagIndex = inputTagIndex[i];
            if (tagIndex >= addStartIndex) {
                inputTagIndex[i] = tagIndex + addText.Length;
            }
        }
    }

    /// <summary>
    /// Called from Update every frame: while a drag selection runs, the focus follows the mouse and
    /// the highlight is redrawn.
    /// </summary>
    protected virtual void SelectText() {
        //当TextField启用时才显示选中的文字效果
        if (!m_isSelecting || m_text3DObjectTransform == null || m_isDragingWord) {
            // With nothing selected this makes sure the blink coroutine runs; false only means the
            // blink phase is not restarted.
            if (!hasSelection) SetCaretVisible(false);
            return;
        }
        //判断是否点击到UGUI, 而不是Input
        if (IsHoverUI()) {
            return;
        }
        TextObjectInfo.FindWordInfo clickWordInfo;
        // The anchor stays where the press was; only the focus moves.
        if (ParseMousePositionWord(m_textItemTransform, out clickWordInfo)) {
            if (clickWordInfo.wordInfo != null) {
                //判断选择结尾是否大于一半才选中
                bool isWordRight = clickWordInfo.isWordRight;
                int index = clickWordInfo.wordInfo.index;
                // The right side of a word selects that word too.
                if (isWordRight) {
                    index++;
                }

                // Kept so onSelectChange fires only when the focus really moved.
                int prevSelectionFocusPosition = selectionFocusPosition;//记录先前的结尾

                selectionFocusPosition = index;

                if (prevSelectionFocusPosition != selectionFocusPosition) {//选择发生了改变
                    onSelectChange.Invoke(selectionAnchorPosition, selectionFocusPosition);
                }

                // Redrawn on every frame of the drag, even when the focus did not move.
                GenerateHightlight();
            }
        }
    }

    public virtual void GenerateHightlight() {
        // Returns only when there is neither a selection nor focus.
        if (!hasSelection && !IsFocus)
            return;
        // The caret phase is marked hidden while the highlight shows.
        m_CaretVisible = false;

        //生成选中区域
        int anchorPosition = selectionAnchorPosition;
        int focusPosition = selectionFocusPosition;

        if (focusPosition < anchorPosition) {
            int temp = anchorPosition;
            anchorPosition = focusPosition;
            focusPosition = temp;
        }

        // The ends are sorted above; the highlight object is reused, and the helper returns it or
        // a replacement.
        m_hightlight = GenerateHightlightMesh.HightlightText(m_textInfo, anchorPosition, focusPosition, m_hightlight);
    }

    public virtual void ClearHightLight() {
        if (m_hightlight != null) {
            m_hightlight.SetActive(false);
            GameObject.Destroy(m_hightlight);
            m_hightlight = null;
        }
    }

    /// <summary>
    /// Setup the caret visibility.
    /// </summary>
    /// <param name="restart"></param>
    public virtual void SetCaretVisible(bool restart = false) {
        // Does nothing while caret updates are hung or the box is unfocused.
        if (m_hangCaretUpdate || !IsFocus) {
            return;
        }

        // A blink rate of 0 or less keeps the caret always visible and no coroutine runs.
        if (m_CaretBlinkRate > 0.0f) {
            if (m_BlinkCoroutine == null) {
                m_BlinkStartTime = Time.unscaledTime;
                m_BlinkCoroutine = StartCoroutine(CaretBlink());
            }
            else {
                // With a coroutine already running, restart only moves the phase back to the
                // visible start.
                if (restart) {
                    m_BlinkStartTime = Time.unscaledTime;
                }
            }
        }
        else {
            m_CaretVisible = true;
        }
    }

    /// <summary>
    /// Blinks the caret while focused with nothing selected. With the default rate 0.85 the period
    /// is about 1.18 s, visible for the first 0.59 s of each.
    /// </summary>
    IEnumerator CaretBlink() {

        // Shown on the first frame before the loop starts deciding phases.
        m_CaretVisible = true;
        yield return null;

        while (m_isFocused && !hasSelection && m_CaretBlinkRate > 0.0f) {
            // the blink state is implicitly derived from the time elapsed. This way the caret
            // will be in visible state immediately after resetting.
            float blinkPeriod = 1.0f / m_CaretBlinkRate;
            // Elapsed time modulo the period decides the phase, so setting m_BlinkStartTime to now
            // makes the caret visible at once.
            bool blinkState = ((Time.unscaledTime - m_BlinkStartTime) % blinkPeriod) < blinkPeriod / 2;

            // The caret mesh is touched only when the phase changes.
            if (m_CaretVisible != blinkState) {
                m_CaretVisible = blinkState;
                UpdateCaret(blinkState, false);
            }

            yield return null;
        }
        // Cleared so SetCaretVisible can start a new coroutine later.
        m_BlinkCoroutine = null;
        // The loop also ends when a selection appears; the highlight is then drawn and the caret
        // hidden.
        if (hasSelection) {
            GenerateHightlight();
            SetActive(m_caretObj, false);
        }
        m_CaretVisible = false;
    }

    /// <summary>
    /// 删除光标位置并更新到新位置
    /// </summary>
    /// <param name="isVisible">是否显示</param>
    /// <param name="isUpdateText">是否复制修正坐标</param>
    protected void UpdateCaret(bool isVisible, bool isUpdateText) {
        // isUpdateText also flattens the text, rebuilds the mesh, colliders and highlight, and
        // re-parses the caret word, so the caret is placed on the new layout.
        if (isUpdateText) {
            RefreshTextString();
            UpdateTextObject(GetObject(text));
            ParseCaretLineIndex();
        }
        // Without focus the caret object is not touched.
        if (IsFocus) {
            if (isVisible) {
                // A redraw resets the blink phase, so the caret stays visible right after it
                // moves.
                m_BlinkStartTime = Time.unscaledTime;
                // The caret is drawn at the anchor, in black.
                m_caretObj = CreateCaret(m_caretObj, caretPosition, new Color32(0, 0, 0, 255));
                //设置Tag和Layer
                Tools.SetTagLayer(m_caretObj);
            }
            else {
                // The caret is hidden, not destroyed, so it can be shown again without rebuilding.
                SetActive(m_caretObj, false);
            }
        }
    }

    /// <summary>
    /// 刷新光标的位置
    /// </summary>
    public void RefreshCaretPosition() {
        // Moves the existing caret back to the text object's starting offset; its mesh is not
        // changed.
        if (m_caretObj != null) {
            m_caretObj.transform.localPosition = localPositionOffset;
        }
    }

    /// <summary>
    /// Builds or updates a caret bar mesh for a caret slot. It works out the local point from the
    /// word the caret touches and the text direction, then fills the mesh with the bar for that
    /// word shifted to that point; caretObj is returned unchanged when m_textInfo is null.
    /// </summary>
    GameObject CreateCaret(GameObject caretObj, int caretShowPosition, Color32 caretColor) {
        if (m_textInfo != null) {
            // The point is rebuilt from zero on every call.
            m_caretPosition = Vector2.zero;

            WordInfo wordInfo = null;

            // With no text, a throwaway paragraph holding one space in the box style is laid out
            // to find where the first character would go, and the caret is put there.
            if (string.IsNullOrEmpty(text)) {
                Paragraph emptyParagraph = new Paragraph();
                emptyParagraph.paragraphExtend = paragraphExtend;
                emptyParagraph.textNumberInfo.NumberType = paragraphExtend.numberType;
                CharInfo spaceCharInfo = new CharInfo();
                spaceCharInfo.ResetRichInfo();
                spaceCharInfo.charStr = ' ';
                spaceCharInfo.richInfo = m_textInfo.richInfo;
                emptyParagraph.charInfos.Add(spaceCharInfo);
                Attribute attribute = FlyingText.ParseToAttribute(TextInfo.ParseTextInfo(this), false, true);
                attribute.paragraphInfo = new List<IParagraph>() { emptyParagraph };
                TextDataConversionUtility.Conversion(ref attribute);
                wordInfo = attribute.lineInfos[0].wordInfos[0];
                m_caretPosition.x = wordInfo.positionX + wordInfo.meshOffset.x;
                m_caretPosition.y = wordInfo.positionY + wordInfo.meshOffset.y;
                // Vertical text puts the caret at the far edge of that space.
                if (FlyingText.IsVertical(textDirection)) {
                    m_caretPosition.y += wordInfo.width;
                }
            }
            else if (m_caretWordInfo.wordInfo != null) {
                // The caret word's line and side come from ParseCaretPosition.
                bool isCaretShowInNextLine, isShowLeft;
                int lineIndex;
                LineInfo caretLine;
                ParseCaretPosition(caretShowPosition, out isCaretShowInNextLine, out isShowLeft, out lineIndex, out caretLine, out wordInfo);
                if (wordInfo != null) {
                    // Position of the word in its line, used to step to its neighbour.
                    int pos = caretLine.wordInfos.IndexOf(wordInfo);
                    //当查到最后时, 如果光标左选取, 则偏移到上一个
                    if (isShowLeft) {
                        // A caret shown on the left of a word is drawn on the right of the word
                        // before it instead: the previous word on the same line, or the last word
                        // of the previous line. When the caret belongs on the next line it moves
                        // to that line's first word.
                        if (isCaretShowInNextLine) {
                            //前往下一行
                            if (lineIndex + 1 < m_textInfo.lineInfos.Count) {
                                lineIndex++;
                                caretLine = m_textInfo.lineInfos[lineIndex];
                                wordInfo = caretLine.wordInfos[0];
                                isCaretShowInNextLine = false;
                            }
                        }
                        else {
                            if (pos > 0) {
                                pos--;
                                wordInfo = caretLine.wordInfos[pos];
                                isShowLeft = false;
                            }
                            else if (pos == 0 && lineIndex > 0) {
                                // At the start of a line, the last word of the previous line is
                                // used.
                                lineIndex--;
                                caretLine = m_textInfo.lineInfos[lineIndex];
                                pos = caretLine.wordInfos.Count - 1;
                                wordInfo = caretLine.wordInfos[pos];
                                isShowLeft = false;
                            }
                        }
                    }

                    // Rotated text, and ASCII characters in vertical text, skip the font rectangle
                    // offset added below.
                    bool specialHandle = (textDirection == TextDirection.Rotate90 || textDirection == TextDirection.Rotate270) ||
                                   (textDirection == TextDirection.Vertical && FlyingText.IsInAscii(wordInfo.character));

                    if (isShowLeft) {
                        // The caret goes at the start of the next line, laid out when it does not
                        // exist yet.
                        if (isCaretShowInNextLine) {
                            //计算下一行起始位置
                            LineInfo lineInfo;
                            // An existing next line is used as it is.
                            if (lineIndex + 1 < m_textInfo.lineInfos.Count) {
                                lineInfo = m_textInfo.lineInfos[lineIndex + 1];
                            }
                            else {
                                //多补了一个换行符
                                Paragraph emptyParagraph = new Paragraph();
                                // Otherwise a copy of the text with one more paragraph holding a
                                // space is laid out, styled like the last paragraph when there is
                                // one and like the box otherwise.
                                if (ParagraphInfo.Count > 0) {
                                    emptyParagraph.paragraphExtend = ParagraphInfo[ParagraphInfo.Count - 1].paragraphExtend;
                                    emptyParagraph.textNumberInfo = ParagraphInfo[ParagraphInfo.Count - 1].textNumberInfo;
                                } else {
                                    emptyParagraph.paragraphExtend = paragraphExtend;
                                    emptyParagraph.textNumberInfo.NumberType = paragraphExtend.numberType;
                                }

                                CharInfo spaceCharInfo = new CharInfo();
                                spaceCharInfo.ResetRichInfo();
                                spaceCharInfo.charStr = ' ';
                                // The space takes the style of the caret line's last word, so the
                                // new line has the right height.
                                if (caretLine != null && caretLine.wordInfos.Count > 0)
                                {
                                    spaceCharInfo.richInfo = caretLine.wordInfos[caretLine.wordInfos.Count - 1].charInfo.richInfo;
                                } else {
                                    spaceCharInfo.richInfo = m_textInfo.richInfo;
                                }

                                emptyParagraph.charInfos.Add(spaceCharInfo);
                                Attribute attribute = FlyingText.ParseToAttribute(TextInfo.ParseTextInfo(this), false, true);
                                // The real paragraphs are added to a new list so the live list is
                                // not changed.
                                attribute.paragraphInfo = new List<IParagraph>();
                                for (int i = 0; i < ParagraphInfo.Count; i++) {
                                    attribute.paragraphInfo.Add(ParagraphInfo[i]);
                                }
                                attribute.paragraphInfo.Add(emptyParagraph);
                                TextDataConversionUtility.Conversion(ref attribute);
                                // The last line of that layout is the new, otherwise empty line.
                                lineInfo = attribute.lineInfos[attribute.lineInfos.Count - 1];
                                if (lineInfo.wordInfos.Count > 0) {
                                    // A lone character on an aligned line sits offset from the
                                    // start, so its position is moved by its width for right
                                    // alignment and by half its width for centre or stretch; with
                                    // width 20 and centre alignment the shift is 10.
                                    float curCharWidth = lineInfo.wordInfos[0].width;
                                    switch (textDirection) {
                                        case TextDirection.Horizontal:
                                                switch (lineInfo.justify) {
                                                    case Justify.Right:
                                                        lineInfo.wordInfos[0].positionX += curCharWidth;
                                                        break;
                                                    case Justify.Center:
                                                    case Justify.Stretch:
                                                        lineInfo.wordInfos[0].positionX += curCharWidth  * 0.5f;                                                                
                                                        break;
                                                }
                                            break;
                                        case TextDirection.Vertical:
                                        case TextDirection.Rotate90:
                                        case TextDirection.Accumulation:
                                                switch (lineInfo.justify) {
                                                    case Justify.Right:
                                                        lineInfo.wordInfos[0].positionY -= curCharWidth;
                                                        break;
                                                    case Justify.Center:
                                                    case Justify.Stretch:
                                                        lineInfo.wordInfos[0].positionY -= curCharWidth * 0.5f;
                                                        break;
                                                }
                                            break;
                                        case TextDirection.Rotate270:
                                                switch (lineInfo.justify) {
                                                    case Justify.Right:
                                                        lineInfo.wordInfos[0].positionY += curCharWidth;
                                                        break;
                                                    case Justify.Center:
                                                    case Justify.Stretch:
                                                        lineInfo.wordInfos[0].positionY += curCharWidth * 0.5f;
                                                        break;
                                                }
                                            break;
                                    }
                                }
                            }

                            // An empty next line leaves the caret point at zero.
                            if (lineInfo.wordInfos.Count > 0) {
                                WordInfo firstWordInfo = lineInfo.wordInfos[0];
                                // The bar is built from the new line's word, not from the line
                                // break before it.
                                wordInfo = firstWordInfo;
                                m_caretPosition.x = firstWordInfo.positionX + firstWordInfo.meshOffset.x;
                                m_caretPosition.y = firstWordInfo.positionY + firstWordInfo.meshOffset.y;
                                if (textDirection == TextDirection.Vertical) {
                                    m_caretPosition.y += firstWordInfo.width;
                                    if (!FlyingText.IsInAscii(firstWordInfo.character)) {
                                        m_caretPosition.y += firstWordInfo.rectFont.yMin;
                                    }
                                }
                                else if (textDirection == TextDirection.Rotate90) {
                                    m_caretPosition.y += firstWordInfo.width;
                                }
                                else if (textDirection == TextDirection.Accumulation) {
                                    m_caretPosition.y += (firstWordInfo.width + firstWordInfo.rectFont.yMin);
                                }
                            }
                        }
                        else {
                            // Left side of the word: the caret goes at the word's own position
                            // plus its mesh offset.
                            m_caretPosition.x = wordInfo.positionX + wordInfo.meshOffset.x;

                            switch (textDirection) {
                                case TextDirection.Horizontal:
                                    m_caretPosition.y = wordInfo.positionY + wordInfo.meshOffset.y;
                                    break;
                                case TextDirection.Vertical:
                                case TextDirection.Rotate90:
                                    m_caretPosition.y = wordInfo.positionY + wordInfo.width + wordInfo.meshOffset.y;
                                    if (!specialHandle) {
                                        m_caretPosition.y += wordInfo.rectFont.yMin;
                                    }
                                    break;
                                case TextDirection.Accumulation:
                                    m_caretPosition.y = wordInfo.positionY + wordInfo.width + wordInfo.meshOffset.y;
                                    m_caretPosition.y += wordInfo.rectFont.yMin;
                                    // Accumulation characters are scaled up, so the caret is moved
                                    // by half of the extra height: a height of 40 at scale 1.5
                                    // moves it 10.
                                    float caretHeight = AnalysisUtility.ParseChar(wordInfo.character).rectFont.height;
                                    float caretOffset = (caretHeight * FlyingText.AccumulationScale - caretHeight) * 0.5f;
                                    m_caretPosition.x += caretOffset;
                                    break;
                                case TextDirection.Rotate270:
                                    m_caretPosition.y = wordInfo.positionY + wordInfo.meshOffset.y;
                                    if (!specialHandle) {
                                        m_caretPosition.y += wordInfo.rectFont.yMin;                                   
                                    }
                                    break;
                            }
                        }
                    }
                    else {
                        // Right side of the word: the mesh offset is added first, then the word's
                        // far edge, including its padding, for each direction.
                        m_caretPosition.x += wordInfo.meshOffset.x;
                        m_caretPosition.y += wordInfo.meshOffset.y;
                        switch (textDirection) {
                            case TextDirection.Horizontal:
                                m_caretPosition.x += (wordInfo.positionX + wordInfo.width + wordInfo.padding);
                                m_caretPosition.y += wordInfo.positionY;
                                break;
                            case TextDirection.Vertical:
                            case TextDirection.Rotate90:
                                m_caretPosition.x += wordInfo.positionX;
                                m_caretPosition.y += (wordInfo.positionY - wordInfo.padding);
                                if (!specialHandle) {
                                    m_caretPosition.y += wordInfo.rectFont.yMin;
                                }
                                break;
                            case TextDirection.Accumulation:
                                m_caretPosition.x += wordInfo.positionX;
                                m_caretPosition.y += (wordInfo.positionY - wordInfo.padding);
                                m_caretPosition.y += wordInfo.rectFont.yMin;
                                float curCaretHeight = AnalysisUtility.ParseChar(wordInfo.character).rectFont.height;
                                float curCaretOffset = (curCaretHeight * FlyingText.AccumulationScale - curCaretHeight) * 0.5f;
                                m_caretPosition.x += curCaretOffset;
                                break;
                            case TextDirection.Rotate270:
                                m_caretPosition.x += wordInfo.positionX;
                                m_caretPosition.y += (wordInfo.positionY + wordInfo.width + wordInfo.padding);
                                if (!specialHandle) {
                                    m_caretPosition.y += wordInfo.rectFont.yMin;
                                }
                                break;
                        }
                    }
                }
            }

            // The first call creates the object with a mesh and the pooled caret material,
            // coloured once from CaretShowColor or black.
            if (caretObj == null) {
                caretObj = new GameObject("Caret", typeof(MeshFilter), typeof(MeshRenderer));
                Mesh mesh = new Mesh();

                MeshFilter mf = caretObj.GetComponent<MeshFilter>();
                mf.mesh = mesh;
                MeshRenderer mr = caretObj.GetComponent<MeshRenderer>();
                mr.material = ObjectPool<Material>.Get(StringDefine.CARET_MAT);
                if (_needChangeColor) {
                    mr.material.SetColor("_Color", _caretShowColor);
                } else {
                    mr.material.SetColor("_Color", Color.black);
                }
            }
            else {
                // Later calls clear and refill the same mesh.
                Mesh mesh = caretObj.GetComponent<MeshFilter>().mesh;
                mesh.Clear();
            }

            Vector3[] vert;
            int[] tri;
            Color32[] color;
            // The helper returns the bar geometry for the word, oriented for vertical or
            // horizontal text and placed on the box's z anchor.
            RichTextEffect.Caret(wordInfo, caretColor, FlyingText.IsVertical(textDirection), m_textInfo.zAnchor, out vert, out tri, out color);

            Vector2[] uvs = new Vector2[vert.Length];
            // Each vertex is shifted to the caret point and back by the text's addPos; its uv
            // copies x and y.
            for (int i = 0; i < vert.Length; i++) {
                vert[i].x += m_caretPosition.x;
                vert[i].y += m_caretPosition.y;

                vert[i] -= m_textInfo.addPos;
                uvs[i].x = vert[i].x;
                uvs[i].y = vert[i].y;
            }

            Mesh m = caretObj.GetComponent<MeshFilter>().mesh;
            m.vertices = vert;
            m.triangles = tri;
            m.uv = uvs;
            m.colors32 = color;

            // The object is parented once, to the text item, and takes that item's layer.
            if (caretObj.transform.parent == null)
            {
                caretObj.transform.SetParent(m_textItemTransform, false);
                caretObj.layer = m_textItemTransform.gameObject.layer;
            }

            // Placed at the text object's starting offset, so the bar lines up with the text
            // child.
            caretObj.transform.localPosition = localPositionOffset;
            SetActive(caretObj, true);
        }
        return caretObj;
    }

    /// <summary>
    /// 计算当前光标应该在的行, 检测上下左右移动, 判断是否是最后一个
    /// </summary>
    protected void ParseCaretLineIndex() {
        // Rebuilds m_caretWordInfo from the anchor: the word with that index, with the caret on
        // its left.
        if (m_textInfo != null) {
            // A fresh value, so a text without lines leaves the word null.
            m_caretWordInfo = new TextObjectInfo.FindWordInfo();
            int index = selectionAnchorPosition;       
            // Linear scan of every word of every line until the index matches.
            for (int i = 0; i < m_textInfo.lineInfos.Count; i++) {
                LineInfo lineInfo = m_textInfo.lineInfos[i];
                for (int x = 0; x < lineInfo.wordInfos.Count; x++) {
                    if (lineInfo.wordInfos[x].index == index) {
                        m_caretWordInfo.lineIndex = i;
                        m_caretWordInfo.lineWordIndex = x;
                        m_caretWordInfo.wordInfo = lineInfo.wordInfos[x];
                        m_caretWordInfo.isWordRight = false;

                        return;
                    }
                }
            }

            //没有找到时定位到最后一个字符的右侧
            if (m_textInfo.lineInfos.Count > 0) {
                // No word has that index when the anchor is at the end; the caret is then put on
                // the right of the last line's last word.
                LineInfo lastLine = m_textInfo.lineInfos[m_textInfo.lineInfos.Count - 1];
                WordInfo lastWordInfo = null;
                if (lastLine.wordInfos.Count > 0) {
                    lastWordInfo = lastLine.wordInfos[lastLine.wordInfos.Count - 1];
                }

                m_caretWordInfo.lineIndex = m_textInfo.lineInfos.Count - 1;
                m_caretWordInfo.lineWordIndex = lastLine.wordInfos.Count - 1;
                m_caretWordInfo.wordInfo = lastWordInfo;
                m_caretWordInfo.isWordRight = true;
            }
        }
    }

    /// <summary>
    /// 设置富文本效果
    /// </summary>
    /// <param name="richTagType">富文本标记名称</param>
    /// <param name="richTagValue">富文本值</param>
    /// <param name="updateText">是否需要马上更新显示</param>
    public void SetSelectionRichEffect(RichTextTagType richTagType, string richTagValue, bool updateText = true) {
        //如果还没开始插入文字, 保存设置的属性
        if (selectionAnchorPosition == selectionFocusPosition) {

            // No selection: the style applies to the caret spot or becomes the box default or a
            // pending style.
            if (richTagType == RichTextTagType.Align) {//当选择的是对齐效果时，对多个段落做了所有操作
                int index = selectionAnchorPosition;
                // Alignment applies to the paragraphs at the caret position.
                List<IParagraph> paragraphs = ParagraphHelper.GetRangeParagraphInfos(ParagraphInfo, index, index);
                // A value that is neither a Justify name nor a number leaves the paragraph unchanged.
                if (System.Enum.TryParse(richTagValue, out Justify justify) == false) {
                    return;
                }

                // Only the paragraph extensions change; characters keep their own alignment
                // values.
                for (int i = 0; i < paragraphs.Count; i++) {
                    paragraphs[i].paragraphExtend.justify = justify;
                }

                if (updateText) {
                    SendOnValueChangedAndUpdateLabel();
                }
            }
            else {
                // The record found at the anchor decides the path.
                ICharInfo charInfo = ParagraphHelper.GetCaretCharInfo(ParagraphInfo, selectionAnchorPosition);
                // When it is a line break, the style is stamped on that one record (anchor-1 to
                // anchor) and also kept as a pending style, replacing any pending style of the
                // same type.
                if (charInfo != null && charInfo.charStr == '\n') {
                    //检测是否需要赋值给输入临时列表, 是需要先判断是否是换行富文本
                    RemoveInputRichTag(richTagType);
                    SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo,
                    richTagType, richTagValue, selectionAnchorPosition - 1, selectionAnchorPosition);
                    InputRichTag inputRichTag;
                    inputRichTag.richTagType = richTagType;
                    inputRichTag.richTagValue = richTagValue;
                    AddInputRichTagInfo(inputRichTag);
                    if (updateText) {
                        SendOnValueChangedAndUpdateLabel();
                    }
                }
                else {
                    //如果没有文字输入，则设置为输入框的富文本属性
                    bool setTextRichTag = false;

                    // In an empty box the value becomes the box default; SetTextRichTag returns
                    // false for types it does not handle.
                    if (string.IsNullOrEmpty(text)) {
                        setTextRichTag = SetTextRichTag(richTagType, richTagValue);
                    }

                    if (setTextRichTag) {
                        RemoveInputRichTag(richTagType);

                        // Once a style is set on an empty box, AdaptionByWordWhenEdit is switched
                        // to AdaptionByWord.
                        if (m_textInfo.textAdaption == TextAdaption.AdaptionByWordWhenEdit) {
                            m_textInfo.textAdaption = TextAdaption.AdaptionByWord;
                        }
                        if (updateText) {
                            SendOnValueChangedAndUpdateLabel();
                        }
                    }
                    else {
                        // Otherwise the style is only kept as pending for the next inserted
                        // characters; nothing is rebuilt.
                        InputRichTag inputRichTag;
                        inputRichTag.richTagType = richTagType;
                        inputRichTag.richTagValue = richTagValue;
                        AddInputRichTagInfo(inputRichTag);
                    }
                }
            }
        }
        else {
            //全选的情况下可以切换文本框的默认富文本属性
            if (isSellectAll) {
                // With the whole text selected, the box default changes too.
                SetTextRichTag(richTagType, richTagValue);
            }
            // Stamps the style on the selected range in anchor, focus order.
            SelectionRichEffect.SetSelectionRichEffect(ParagraphInfo, richTagType, richTagValue, selectionAnchorPosition, selectionFocusPosition);

            if (updateText) {
                SendOnValueChangedAndUpdateLabel();
            }
        }
    }

    /// <summary>
    /// 设置文本富文本信息
    /// </summary>
    /// <param name="richTagType">富文本标记名称</param>
    /// <param name="richTagValue">富文本值</param>
    /// <return>返回是否设置无误</return>
    protected bool SetTextRichTag(RichTextTagType richTagType, string richTagValue) {
        // Sets one box-wide default from a tag value and returns whether the type is handled;
        // returning false lets SetSelectionRichEffect keep the style as pending instead.
        bool isSetTextRichTag = false;
        switch (richTagType) {
            case RichTextTagType.None:
                break;
            case RichTextTagType.Color:
                // The value is read as a hex colour string.
                m_textInfo.color = MathfHelper.HexToColor(richTagValue);
                isSetTextRichTag = true;
                break;
            case RichTextTagType.Size:

                float size;
                // A number sets the size directly. "true" or "false" steps to the next or previous
                // FontSizeEnum value through FontSizeTrans; at either end the size stays but the
                // step still counts as handled.
                if (float.TryParse(richTagValue, out size)) {
                    m_textInfo.fontSize = size;
                    isSetTextRichTag = true;
                }
                else {
                    bool isUpFontSize = false;
                    if (bool.TryParse(richTagValue, out isUpFontSize)) {
                        int fontSizeIndex;
                        FontSizeEnum currentFontSizeEnum;

                        // The enum values as integers; only their count is used to bound the step.
                        int[] fontSizes = (int[])System.Enum.GetValues(typeof(FontSizeEnum));
                        currentFontSizeEnum = FontSizeTrans.GetFontSize(m_textInfo.fontSize);
                        if (isUpFontSize) {
                            fontSizeIndex = (int)currentFontSizeEnum + 1;

                            if (fontSizeIndex < fontSizes.Length) {
                                m_textInfo.fontSize = FontSizeTrans.ConvertSizeToPT((FontSizeEnum)fontSizeIndex);
                            }
                        }
                        else {
                            fontSizeIndex = (int)currentFontSizeEnum - 1;
                            if (fontSizeIndex >= 0) {
                                m_textInfo.fontSize = FontSizeTrans.ConvertSizeToPT((FontSizeEnum)fontSizeIndex);
                            }
                        }

                        // Any value that parses as a bool counts as handled, even when the size
                        // did not change.
                        isSetTextRichTag = true;
                    }
                }

                break;
            case RichTextTagType.Bold:
                bool isBold;
                // A value that is not "true" or "false" switches the style on; for example "1"
                // turns bold on. Italic, underline, strike and shadow follow the same rule.
                if (!bool.TryParse(richTagValue, out isBold)) {
                    isBold = true;
                }
                m_textInfo.isBold = isBold;
                isSetTextRichTag = true;
                break;
            case RichTextTagType.Italic:
                bool isItalic;
                if (!bool.TryParse(richTagValue, out isItalic)) {
                    isItalic = true;
                }
                m_textInfo.isItalic = isItalic;
                isSetTextRichTag = true;
                break;
            case RichTextTagType.Underline:
                bool isUnderLine;
                if (!bool.TryParse(richTagValue, out isUnderLine)) {
                    isUnderLine = true;
                }
                m_textInfo.isUnderline = isUnderLine;
                isSetTextRichTag = true;
                break;
            case RichTextTagType.Strike:
                bool isStrike;
                if (!bool.TryParse(richTagValue, out isStrike)) {
                    isStrike = true;
                }
                m_textInfo.isStrike = isStrike;
                isSetTextRichTag = true;
                break;
            // Alignment is not a box-wide default here and is reported as not handled.
            case RichTextTagType.Align:
                break;
            case RichTextTagType.Kerning:
                float characterSpacing;
                // Kerning counts as handled even when the value does not parse; the spacing is
                // then left as it was.
                if (float.TryParse(richTagValue, out characterSpacing)) {
                    m_textInfo.characterSpacing = characterSpacing;
                }
                isSetTextRichTag = true;
                break;
            case RichTextTagType.Shadow:
                bool isShadow;
                if (!bool.TryParse(richTagValue, out isShadow)) {
                    isShadow = true;
                }
                m_textInfo.isShadow = isShadow;
                isSetTextRichTag = true;
                break;
            case RichTextTagType.FontType:
                m_textInfo.fontFamilyName = richTagValue;
                isSetTextRichTag = true;
                break;
            // Line spacing and depth count as handled only when the value parses as a number.
            case RichTextTagType.LineSpacing:
                float lineSpacing;
                if (float.TryParse(richTagValue, out lineSpacing)) {
                    m_textInfo.paragraphExtend.lineSpacing = lineSpacing;
                    isSetTextRichTag = true;
                }
                break;
            case RichTextTagType.Depth:
                float depth;
                if (float.TryParse(richTagValue, out depth)) {
                    m_textInfo.depth = depth;
                    isSetTextRichTag = true;
                }
                break;
            // Superscript, subscript, caret and outline tags are not handled as box defaults.
            case RichTextTagType.Sup:
                break;
            case RichTextTagType.Sub:
                break;
            case RichTextTagType.Caret:
                break;
            case RichTextTagType.OutlineColor:
            case RichTextTagType.OutlineWidth:
            case RichTextTagType.HasOutline:
                break;          
            // Word art types are given as the integer value of their enum.
            case RichTextTagType.WordArtType:
                int wordArtType;
                if (int.TryParse(richTagValue, out wordArtType)) {
                    m_textInfo.wordArtType = (WordArtType)wordArtType;
                    isSetTextRichTag = true;
                }
                break;
            case RichTextTagType.WordArtGlyphType:
                int wordArtGlyphType;
                if (int.TryParse(richTagValue, out wordArtGlyphType)) {
                    m_textInfo.wordArtGlyphType = (WordArtGlyphType)wordArtGlyphType;
                    isSetTextRichTag = true;
                }
                break;
        }
        return isSetTextRichTag;
    }

    /// <summary>
    /// 重置选择文字的富文本效果
    /// </summary>
    public void ResetSelectonRichEffect() {
        // Focused, the selection is reset; unfocused, the whole text is.
        int startIndex, endIndex;

        if (IsFocus) {
            startIndex = selectionAnchorPosition;
            endIndex = selectionFocusPosition;
        }
        else {
            startIndex = 0;
            endIndex = text.Length;
        }

        // An empty range changes nothing and raises nothing.
        if (startIndex != endIndex) {
            List<ICharInfo> charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, startIndex, endIndex);

            // Every style on each record in the range goes back to its defaults through
            // ResetRichInfo.
            for (int i = 0; i < charInfoList.Count; i++) {
                ICharInfo charInfo = charInfoList[i];
                charInfo.ResetRichInfo();
            }

            SendOnValueChangedAndUpdateLabel();
        }
    }

    /// <summary>
    /// 重置选择文字的指定类型富文本效果
    /// </summary>
    /// <param name="resetRichTagType">重置的富文本类型, 不允许重置换行</param>
    public void ResetSelectonRichEffect(RichTextTagType resetRichTagType, bool UpdateText = true) {
        // With everything selected or an empty box, the box default goes back to its setting too.
        if (isSellectAll || string.IsNullOrEmpty(text)) {
            //如果是选择所有文字的情况下，需要同时修改文本框的属性
            ResetTextRichTag(resetRichTagType);
        }

        // Without a selection the range is empty and no character changes, but the pending lists
        // below are still updated.
        List<ICharInfo> charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);

        for (int i = 0; i < charInfoList.Count; i++) {
            ICharInfo charInfo = charInfoList[i];
            switch (resetRichTagType) {
                // Each type goes back to its value in Text3DSetting, or is switched off for flags;
                // word art also restores the default depth.
                case RichTextTagType.Color:
                    charInfo.richInfo.color = Text3DSetting.FontColor;

                    charInfo.richInfo.textFilling.color = Text3DSetting.FontColor;
                    break;
                case RichTextTagType.Size:
                    charInfo.richInfo.size = Text3DSetting.FontSize;
                    break;
                case RichTextTagType.Bold:
                    charInfo.richInfo.isBold = false;
                    break;
                case RichTextTagType.Italic:
                    charInfo.richInfo.isItalic = false;
                    break;
                case RichTextTagType.Underline:
                    charInfo.richInfo.isUnderline = false;
                    break;
                case RichTextTagType.Strike:
                    charInfo.richInfo.isStrike = false;
                    break;
                case RichTextTagType.Kerning:
                    charInfo.richInfo.characterSpacing = Text3DSetting.CharacterSpacing;
                    break;
                case RichTextTagType.Shadow:
                    charInfo.richInfo.isShadow = false;
                    break;
                case RichTextTagType.FontType:
                    charInfo.richInfo.fontFamilyName = Text3DSetting.FontName;
                    break;
                case RichTextTagType.Depth:
                    charInfo.richInfo.depth = Text3DSetting.Depth;
                    break;
                case RichTextTagType.Sup:
                    charInfo.richInfo.isSup = false;
                    break;
                case RichTextTagType.Sub:
                    charInfo.richInfo.isSub = false;
                    break;
                case RichTextTagType.OutlineColor:
                case RichTextTagType.EdgeColor:
                    charInfo.richInfo.outlineFilling.color = Text3DSetting.OutlineColor;
                    break;
                case RichTextTagType.OutlineWidth:
                    charInfo.richInfo.outlineFilling.expand = Text3DSetting.OutlineWidth;
                    break;
                case RichTextTagType.WordArtType:
                    charInfo.richInfo.wordArtType = WordArtType.None;
                    charInfo.richInfo.depth = Text3DSetting.Depth;
                    break;
                case RichTextTagType.WordArtGlyphType:
                    charInfo.richInfo.wordArtGlyphType = WordArtGlyphType.None;
                    break;
            }
        }

        // Any pending style of this type is dropped.
        RemoveInputRichTag(resetRichTagType);
        if (!m_listRemoveInputRichTag.Contains(resetRichTagType)) {
            // For the five on/off styles, the type is also put on the removal list, so the next
            // typed characters have it switched off even when copied from a neighbour that has it.
            if (resetRichTagType == RichTextTagType.Bold ||
            resetRichTagType == RichTextTagType.Italic ||
            resetRichTagType == RichTextTagType.Underline ||
            resetRichTagType == RichTextTagType.Shadow ||
            resetRichTagType == RichTextTagType.Strike)
                m_listRemoveInputRichTag.Add(resetRichTagType);
        }

        // Callers that batch several resets can pass false and rebuild once at the end.
        if (UpdateText) {
            SendOnValueChangedAndUpdateLabel();
        }
    }

    /// <summary>
    /// Box-wide version of the per-character reset, restoring Text3DSetting values on m_textInfo
    /// itself; types without a case are left alone.
    /// </summary>
    protected void ResetTextRichTag(RichTextTagType resetRichTagType) {
        switch (resetRichTagType) {
            case RichTextTagType.Color:
                m_textInfo.color = Text3DSetting.FontColor;

                m_textInfo.richInfo.textFilling.color = Text3DSetting.FontColor;
                break;
            case RichTextTagType.Size:
                m_textInfo.fontSize = Text3DSetting.FontSize;
                break;
            case RichTextTagType.FontType:
                m_textInfo.fontFamilyName = Text3DSetting.FontName;
                break;
            case RichTextTagType.Kerning:
                m_textInfo.characterSpacing = Text3DSetting.CharacterSpacing;
                break;
            case RichTextTagType.LineSpacing:
                m_textInfo.paragraphExtend.lineSpacing = Text3DSetting.LineSpacing;
                break;
            case RichTextTagType.Depth:
                m_textInfo.depth = Text3DSetting.Depth;
                break;
            case RichTextTagType.WordArtType:
                m_textInfo.wordArtType = WordArtType.None;
                m_textInfo.depth = Text3DSetting.Depth;
                break;
            case RichTextTagType.WordArtGlyphType:
                m_textInfo.wordArtGlyphType = WordArtGlyphType.None;
                break;
            case RichTextTagType.Bold:
                m_textInfo.isBold = false;
                break;
            case RichTextTagType.Italic:
                m_textInfo.isItalic = false;
                break;
            case RichTextTagType.Shadow:
                m_textInfo.isShadow = false;
                break;
            case RichTextTagType.Strike:
                m_textInfo.isStrike = false;
                break;
            case RichTextTagType.Underline:
                m_textInfo.isUnderline = false;
                break;
            case RichTextTagType.OutlineColor:
            case RichTextTagType.EdgeColor:
                m_textInfo.richInfo.outlineFilling.color = Text3DSetting.OutlineColor;
                break;
            case RichTextTagType.OutlineWidth:
                m_textInfo.richInfo.outlineFilling.expand = Text3DSetting.OutlineWidth;
                break;                
        }
    }

    GameObject GetObject(string text) {
        // The flattened text is written onto the text object before it is rebuilt.
        m_textInfo.text = text;
        // Rebuilds the text object's content through FlyingText.GetObject on the existing game
        // object.
        GameObject returnObj = FlyingText.GetObject(m_textInfo.gameObject, null, TextInfo.ParseTextInfo(m_textInfo), false);

        //生成背景色区域
        Create3DTextHightlightColor(m_textInfo);
        return returnObj;
    }

    /// <summary>
    /// 生成文本框变化后的效果
    /// </summary>
    public void UpdateText() {
        // Rebuild entry used after layout-only changes such as direction or line spacing.
        RefreshTextString();                                //更新显示的字符串
        //如果已经锁定区域显示，则不要更新句柄
        if (hasSelection) {
            // With a selection, the text object is rebuilt without touching the caret; the
            // highlight is redrawn inside UpdateTextObject.
            UpdateTextObject(GetObject(text));
        }
        else {
            // Without a selection, the text is rebuilt and the caret redrawn in its current blink
            // phase.
            UpdateCaret();
        }
    }

    void UpdateTextObject(GameObject newText) {
        // When the text object is gone, the newly built object is destroyed right away.
        if (m_text3DObjectTransform == null) {
            GameObject.DestroyImmediate(newText);
            UpdateInputArea();
            GenerateHightlight();
        }
        else {
            // When the flag is set, layout data and colliders come from the newly built object;
            // otherwise the colliders of m_textInfo are copied.
            if (m_textNoChange) {
                TextObjectInfo textInfo = newText.GetComponent<TextObjectInfo>();
                m_textInfo.UpdateTextInfo(textInfo);

                CopyColliderToText(textInfo);
                m_textNoChange = false;
            }
            else {
                CopyColliderToText(m_textInfo);
            }
            // The collider size and highlight are updated after every rebuild.
            UpdateInputArea();
            GenerateHightlight();
        }
    }

    /// <summary>
    /// 复制碰撞盒到输入框
    /// </summary>
    /// <param name="textInfo"></param>
    void CopyColliderToText(TextObjectInfo textInfo) {
        // Matches colliders by order: each collider on the text object resizes the item's collider
        // at the same position, which is added when missing, and is then destroyed at once. Item
        // colliders past the text object's count are destroyed from the end: three on the item and
        // one on the text leave one.
        BoxCollider[] wbcArray = m_textItemTransform.GetComponents<BoxCollider>();
        BoxCollider[] tbcArray = textInfo.GetComponents<BoxCollider>();
        for (int i = 0; i < tbcArray.Length; i++) {
            BoxCollider wbc;
            if (i < wbcArray.Length) {
                wbc = wbcArray[i];
            }
            else {
                wbc = m_textItemTransform.gameObject.AddComponent<BoxCollider>();
            }

            wbc.center = tbcArray[i].center;
            wbc.size = tbcArray[i].size;

            GameObject.DestroyImmediate(tbcArray[i]);
        }

        if (wbcArray.Length > tbcArray.Length) {
            for (int i = wbcArray.Length - 1; i >= tbcArray.Length; i--) {
                GameObject.Destroy(wbcArray[i]);
            }
        }
    }

    /// <summary>
    /// Renumbers and rebuilds at once; a preview rebuild skips onValueChange.
    /// </summary>
    public void UpdateParagraphLayoutImmediately(bool isPreview) {
        RefreshTextString();

        ParagraphHelper.UpdateTextNumber(ParagraphInfo);
        //强制更新文本内容
        UpdateCaret(!hasSelection, true);
        if (!isPreview)
            SendOnValueChanged();
    }

    [System.Obsolete("Use ParagraphHelper.UpdateTextNumber")]
    public static void UpdateTextNumber(List<Paragraph> paragraphList) {
        if (paragraphList == null) return;
        List<IParagraph> list = new List<IParagraph>(paragraphList.Count);
        for (int i = 0; i < paragraphList.Count; i++) {
            list.Add(paragraphList[i]);
        }
        ParagraphHelper.UpdateTextNumber(list);
    }

    /// <summary>
    /// Paragraphs touched by the selection, or the paragraph at the caret when nothing is selected,
    /// as given by ParagraphHelper.
    /// </summary>
    public List<IParagraph> GetEffectiveParagraphList() {
        return ParagraphHelper.GetRangeParagraphInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
    }

    public List<IParagraph> GetEffectiveParagraphList(bool isCopy) {
        return null;
    }

    public void SetHyperlinkData(IHyperlinkData hyperlinkData, string hyperlinkName) {

        // An empty or null name becomes "" and a warning is logged.
        if (string.IsNullOrEmpty(hyperlinkName)) {
            hyperlinkName = "";
            Log.LogWarning("hyperlinkName is null.");
        }
        // One link object is built and shared: every selected character gets the same instance.
        CharHyperlinkInfo charHyperlinkInfo = new CharHyperlinkInfo();
        charHyperlinkInfo.isClicked = false;
        charHyperlinkInfo.hyperlinkData = hyperlinkData;

        if (hasSelection) {
            List<ICharInfo> charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
            for (int i = 0; i < charInfoList.Count; i++) {
                charInfoList[i].hyperlinkInfo = charHyperlinkInfo;
            }
        } else {
            // Without a selection, the record just after the caret decides what happens.
            ICharInfo caretCharInfo = ParagraphHelper.GetCaretCharInfo(ParagraphInfo, selectionAnchorPosition + 1);
            
            // At the end of the text or before a line break, the name is inserted as new link text
            // carrying the data.
            if (caretCharInfo == null || caretCharInfo.charStr == '\n') {
                //给空的换上字符串
                ClearInputRichTagEffect();
                this.Append(AnalysisUtility.ParseTextWithHyperlink(CmdRichText.DeEncodeUserTag(hyperlinkName) , hyperlinkData));
            } else {
                // Inside a link the data is replaced on the whole run of characters sharing it; on
                // an unlinked character nothing changes, but the text is still rebuilt and
                // notified.
                if (caretCharInfo.hasHyperlink) {
                    //修改超链接链接
                    List<ICharInfo> charInfoList = GetChooseHyperlinkCharInfos(caretCharInfo);

                    for (int i = 0; i < charInfoList.Count; i++) {
                        if (charInfoList[i].hyperlinkInfo != null) {
                            charInfoList[i].hyperlinkInfo.hyperlinkData = hyperlinkData;
                        }
                    }
                }
            }
        }
        SendOnValueChangedAndUpdateLabel();
    }

    public bool CopyHyperlink(out IHyperlinkData data, out string content) {
        ICharInfo charInfo = GetChooseHyperlinkCharInfo();
        // Reads the link data of the chosen record, then gathers the text of the run of characters
        // that share it; returns false when the run is empty.
        data = charInfo.hyperlinkInfo.hyperlinkData;
        List<ICharInfo> charInfoList = GetChooseHyperlinkCharInfos(charInfo);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < charInfoList.Count; i++) {
            sb.Append(charInfoList[i].charStr);
        }
        content = sb.ToString();
        return !string.IsNullOrEmpty(content);
    }
    public void CancelHyperlink() {
        // Clears link data on the selected characters, keeping their link objects.
        List<ICharInfo> charInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
        if (charInfoList != null && charInfoList.Count > 0) {
            for (int i = 0; i < charInfoList.Count; i++) {
                if (charInfoList[i].hasHyperlink) {
                    charInfoList[i].hyperlinkInfo.hyperlinkData = null;
                }
            }
        } else {
            // Without a selection, the whole run of linked characters after the caret loses its
            // data.
            ICharInfo charInfo =
                ParagraphHelper.GetCaretCharInfo(ParagraphInfo, selectionAnchorPosition + 1);
            if (charInfo != null && charInfo.hasHyperlink) {
                charInfoList = GetChooseHyperlinkCharInfos(charInfo);

                for (int i = 0; i < charInfoList.Count; i++) {
                    if (charInfoList[i].hyperlinkInfo != null) {
                        charInfoList[i].hyperlinkInfo.hyperlinkData = null;
                    }
                }
            }
        }

        SendOnValueChangedAndUpdateLabel();
    }

    /// <summary>
    /// With no selection, decides whether characters typed at the caret may keep a link. The
    /// character before the caret decides: no link gives true; a link gives true only when the
    /// character after the caret has a link with equal data. A selection or a caret at position 0
    /// gives false.
    /// </summary>
    private bool IsCanSetHyperlink() {
        bool isCanSetHyperlink = false;
        if (!hasSelection) {
            List<ICharInfo> rangeCharInfoList =
                ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition - 1, selectionAnchorPosition);
            List<ICharInfo> caretCharInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo,
            selectionAnchorPosition, selectionAnchorPosition + 1);
            if (rangeCharInfoList != null && rangeCharInfoList.Count > 0) {
                if (rangeCharInfoList[0].hasHyperlink) {
                    if (caretCharInfoList != null && caretCharInfoList.Count > 0 && caretCharInfoList[0].hasHyperlink) {
                        isCanSetHyperlink = 
                        rangeCharInfoList[0].hyperlinkInfo.hyperlinkData.Equals(
                          caretCharInfoList[0].hyperlinkInfo.hyperlinkData);
                    }
                } else {
                    isCanSetHyperlink = true;
                }
            }
        }
        return isCanSetHyperlink;
    }

    /// <summary>
    /// 取出超链接字符组
    /// </summary>
    /// <param name="charInfo"></param>
    /// <returns></returns>
    public List<ICharInfo> GetChooseHyperlinkCharInfos(ICharInfo charInfo) {
        // Returns null when unfocused and an empty list when the record has no link.
        if (!IsFocus) return null;
        List<ICharInfo> hyperlinkCharInfoList = new List<ICharInfo>();
        if (charInfo != null && charInfo.hasHyperlink) {
            var hyperlinkData = charInfo.hyperlinkInfo.hyperlinkData;
            // Every record of the text, in order, so the run can be grown from the record's place.
            List<ICharInfo> textCharInfoList = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, 0, text.Length);
            if (textCharInfoList != null && textCharInfoList.Count > 0) {
                // A record that is not part of the text gives an empty list.
                int charInfoIndex = textCharInfoList.IndexOf(charInfo);
                if (charInfoIndex > -1) {
                    // Grows the run both ways over neighbours with equal link data: starting at 5
                    // inside a link covering 3..7, forward adds 5, 6, 7 and backward puts 4 and 3
                    // in front.
                    for (int i = charInfoIndex; i < textCharInfoList.Count; i++) {
                        if (textCharInfoList[i].hasHyperlink &&
                        textCharInfoList[i].hyperlinkInfo.hyperlinkData.Equals(hyperlinkData)) {
                            hyperlinkCharInfoList.Add(textCharInfoList[i]);
                        } else {
                            break;
                        }
                    }

                    for (int i = charInfoIndex - 1; i >= 0; i--) {
                        if (textCharInfoList[i].hasHyperlink &&
                        textCharInfoList[i].hyperlinkInfo.hyperlinkData.Equals(hyperlinkData)) {
                            hyperlinkCharInfoList.Insert(0, textCharInfoList[i]);
                        } else {
                            break;
                        }
                    }
                }
            }
        }
        return hyperlinkCharInfoList;
    }

    public ICharInfo GetChooseHyperlinkCharInfo() {
        ICharInfo charInfo = null;
        // The first record of the selection, or with no selection the record just after the caret.
        List<ICharInfo> selectedCharInfoList =
         ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
        if (selectedCharInfoList != null && selectedCharInfoList.Count > 0) {
            charInfo = selectedCharInfoList[0];
        } else {
            charInfo = ParagraphHelper.GetCaretCharInfo(ParagraphInfo, selectionAnchorPosition + 1);
        }
        return charInfo;
    }

    public void ReplaceSelectionHyperlinkText(string text, bool haveNewlineInLast) {
        int anchor = selectionAnchorPosition;
        int focus = selectionFocusPosition;
        // No selection: the text goes in at the caret, or replaces the link run the caret is in.
        if (anchor == focus && !hasSelection) {
            List<IParagraph> paragraphInfoList = this.ParagraphInfo;
            ICharInfo charInfo = ParagraphHelper.GetCaretCharInfo(paragraphInfoList, selectionAnchorPosition + 1);

            // At the end of the text or before a line break, the text is inserted and then
            // selected.
            if (charInfo == null || charInfo.charStr == '\n') {
                this.InsertString(text);
                selectionAnchorPosition = anchor;
                selectionFocusPosition = anchor + text.Length;
            } else if (charInfo.hasHyperlink) {
                List<ICharInfo> hyperlinkWords = GetChooseHyperlinkCharInfos(charInfo);
                if (hyperlinkWords != null && hyperlinkWords.Count > 0) {
                    // The run's start index in the whole text; the run is selected, replaced, and
                    // the new text selected.
                    int first = ParagraphHelper.GetRangeCharInfos(paragraphInfoList, 0, this.text.Length).IndexOf(hyperlinkWords[0]);
                    selectionAnchorPosition = first;
                    selectionFocusPosition = first + hyperlinkWords.Count;
                    this.InsertString(text);
                    selectionAnchorPosition = first;
                    selectionFocusPosition = first + text.Length;
                }
            }
        } else if (anchor != focus) {
            // Start of the replaced range, taken before the ends move.
            int startPos;
            if (anchor > focus) {
                // haveNewlineInLast pulls the upper end back by one, so a trailing line break in
                // the selection is kept.
                if (haveNewlineInLast) {
                    selectionAnchorPosition--;
                }
                startPos = focus;
            } else {
                if (haveNewlineInLast) {
                    selectionFocusPosition--;
                }
                startPos = anchor;
            }

            // Append replaces the selection, and the inserted text is then selected.
            this.InsertString(text);
            selectionAnchorPosition = startPos;
            selectionFocusPosition = startPos + text.Length;
        }
    }

    /// <summary>
    /// 更新当前输入框的文本并发送通知
    /// </summary>
    public void SendOnValueChangedAndUpdateLabel()
    {
        // Paragraph numbering is updated before the rebuild so the mesh shows the new numbers.
        ParagraphHelper.UpdateTextNumber(ParagraphInfo);

        // Rebuilds the text mesh, colliders and highlight; the caret is drawn only without a
        // selection.
        UpdateCaret(!hasSelection, true);
        //根据扩展显示方式判断是否要调整文本框大小
        GetAdjustPosition();
        // Makes sure the blink coroutine runs without resetting its phase.
        SetCaretVisible(false);
        // The caret word is parsed again from the new layout.
        ParseCaretLineIndex();
        SendOnValueChanged();
    }

    protected void SendOnValueChanged() {
        // Listeners get the parent transform and the flattened text.
        if (onValueChange != null) onValueChange.Invoke(transform.parent, text);
    }


    /// <summary>
    /// 自动调整文字的坐标位置到当前文段坐标是否溢出, 直接修改中心扩展
    /// </summary>
    protected Vector3 GetAdjustPosition() {
        // For adaptive boxes that the text overflows, grows the box across the reading direction:
        // width for vertical text, height for horizontal. For example a real height of 80 with
        // vertical padding 10 gives a height of 90. Other boxes just return the text object's
        // world position.
        Vector3 pos = Vector3.zero;

        if (m_textInfo != null) {
            if (m_textInfo.textAdaption == TextAdaption.AdaptionByWordWhenEdit ||
                    m_textInfo.textAdaption == TextAdaption.AdaptionByWord) {
                // AutoAdjustBorder fills pos and reports whether an adjustment happened.
                if (m_textInfo.AutoAdjustBorder(out pos, true)) {

                    if (FlyingText.IsVertical(m_textInfo.textDirection)) {
                        m_textInfo.width = m_textInfo.realWidth + m_textInfo.padding.Horizontal;
                    } else {
                        m_textInfo.height = m_textInfo.realHeight + m_textInfo.padding.Vertical;
                    }
                }
            }
            else {
                // A fixed-size box is not resized.
                pos = m_textInfo.transform.position;
            }
        }

        return pos;

    }

    /// <summary>
    /// 设置背景颜色
    /// </summary>
    /// <param name="hasBackColor"></param>
    /// <param name="backColor"></param>
    public void UpdateBackgroundColor(bool hasBackColor, Color32 backColor) {
        // Stores the background settings, then rebuilds and notifies.
        m_textInfo.hasBackColor = hasBackColor;
        m_textInfo.backColor = backColor;
        SendOnValueChangedAndUpdateLabel();
    }

    /// <summary>
    /// 更新属性面板数据
    /// </summary>
    /// <param name="textInfo"></param>
    public void UdpateTextData(TextInfo textInfo) {
        // Copies panel values onto the text object with no rebuild and no event; callers must
        // rebuild afterwards.
        m_textInfo.color = textInfo.color;
        m_textInfo.backColor = textInfo.backColor;
        m_textInfo.hasBackColor = textInfo.hasBackColor;
        m_textInfo.fontSize = textInfo.size;
        m_textInfo.depth = textInfo.depth;
        m_textInfo.characterSpacing = textInfo.characterSpacing;
    }

    /// <summary>
    /// 加入输入时的富文本标记
    /// </summary>
    /// <param name="inputRichTag"></param>
    public void AddInputRichTagInfo(InputRichTag inputRichTag) {
        // The same type may be added more than once, and adding a type takes it off the removal
        // list.
        m_listInputRichTag.Add(inputRichTag);
        if (m_listRemoveInputRichTag.Contains(inputRichTag.richTagType)) {
            m_listRemoveInputRichTag.Remove(inputRichTag.richTagType);
        }
    }

    /// <summary>
    /// 加入富文本信息
    /// </summary>
    /// <param name="charInfo"></param>
    public void AddInputRichTagInfo(ICharInfo charInfo) {
        // Replaces the pending styles with those of the given character; null changes nothing.
        if (charInfo == null) return;

        //清理富文本设置
        ClearInputRichTagEffect();
        // In an empty box the same values also become the box defaults.
        bool isStartText = string.IsNullOrEmpty(text);
        List<RichTagInfo> convertInfo = charInfo.richInfo.ConvertToRichInfo();
        for (int i = 0; i < convertInfo.Count; i++) {
            // Switched-off flags come as the string "False" and are not stored as pending.
            if (convertInfo[i].tagValue == "False") {
                continue;
            }
            //行间据富文本不被预埋, 设置为默认属性
            if (convertInfo[i].tagType == RichTextTagType.LineSpacing) {
                continue;
            }

            InputRichTag inputRichTag;
            inputRichTag.richTagType = convertInfo[i].tagType;
            inputRichTag.richTagValue = convertInfo[i].tagValue;
            AddInputRichTagInfo(inputRichTag);

            if (isStartText) {
                SetTextRichTag(convertInfo[i].tagType, convertInfo[i].tagValue);
            }
        }
    }

    /// <summary>
    /// 去除富文本信息
    /// </summary>
    /// <param name="removeRichTagType"></param>
    public void RemoveInputRichTag(RichTextTagType removeRichTagType) {
        // Removes every pending style of the type; the index only moves on when an entry is kept.
        int i = 0;
        while (i < m_listInputRichTag.Count) {
            if (m_listInputRichTag[i].richTagType == removeRichTagType) {
                m_listInputRichTag.RemoveAt(i);
            } else {
                i++;
            }
        }
    }

    protected void SendOnSubmit() {
        // Listeners get the final flattened text.
        if (onEndEdit != null) onEndEdit.Invoke(text);
    }

    /// <summary>
    /// 强制更新文本光标
    /// </summary>
    protected void UpdateCaret()
    {

        // Rebuilds the text and redraws the caret in its current blink phase, then makes sure
        // blinking runs.
        UpdateCaret(m_CaretVisible, true);
        m_BlinkStartTime = 0.0f;
        SetCaretVisible(false);
    }

    /// <summary>
    /// 碰撞体更新
    /// </summary>
    protected void UpdateInputArea() {
        // The box size is only refreshed while focused.
        if (m_textInfo != null && IsFocus) {
            AdjustBorder(m_textInfo, m_textItemTransform, ref m_colliderSize);
        }
    }

    /// <summary>
    /// 取得文段的Pivot位置的偏移值
    /// </summary>
    /// <returns></returns>
    public Vector3 GetOffsetByTextAnchor() {
        // Offset from the box centre to the anchor point: with a width of 200 and a height of 100,
        // UpperLeft gives (-100, 50, 0) and MiddleCenter gives zero.
        Vector3 off = Vector3.zero;

        switch (m_textInfo.anchor) {
            case TextAnchor.UpperLeft:
                off = new Vector3(-textWidth * 0.5f, textHeight * 0.5f, 0);
                break;
            case TextAnchor.UpperCenter:
                off = new Vector3(0, textHeight * 0.5f, 0);
                break;
            case TextAnchor.UpperRight:
                off = new Vector3(textWidth * 0.5f, textHeight * 0.5f, 0);
                break;
            case TextAnchor.MiddleLeft:
                off = new Vector3(-textWidth * 0.5f, 0, 0);
                break;
            case TextAnchor.MiddleCenter:
                break;
            case TextAnchor.MiddleRight:
                off = new Vector3(textWidth * 0.5f, 0, 0);
                break;
            case TextAnchor.LowerLeft:
                off = new Vector3(-textWidth * 0.5f, -textHeight * 0.5f, 0);
                break;
            case TextAnchor.LowerCenter:
                off = new Vector3(0, -textHeight * 0.5f, 0);
                break;
            case TextAnchor.LowerRight:
                off = new Vector3(textWidth * 0.5f, -textHeight * 0.5f, 0);
                break;
        }

        return off;
    }

    /// <summary>
    /// 调整碰撞体大小
    /// </summary>
    /// <param name="textInfo"></param>
    /// <param name="textItemTransform"></param>
    /// <param name="prevColliderSize"></param>
    public static void AdjustBorder(TextObjectInfo textInfo, Transform textItemTransform, ref Vector3 prevColliderSize) {
        // Reads the current size and stores it as the new previous size.
        Vector3 colliderSize = GetTextSize(textInfo, textItemTransform);
        prevColliderSize = colliderSize;
    }

    public static Vector3 GetTextSize(TextObjectInfo textInfo, Transform textItemTransform) {
        // Returns zero when the item has no BoxCollider.
        BoxCollider wbc = textItemTransform.GetComponent<BoxCollider>();
        if (wbc != null) {
            Vector3 size = wbc.size;
            // Width and height come from the text info when there is one; depth stays the
            // collider's own.
            if (textInfo != null) {
                size = new Vector3(textInfo.width, textInfo.height, size.z);
            }

            // x and y are scaled by the item's world scale; a width of 200 at scale 0.5 gives 100.
            // z is not scaled.
            size.x *= textItemTransform.lossyScale.x;
            size.y *= textItemTransform.lossyScale.y;

            return size;
        }
        else
            return Vector2.zero;
    }

    /// <summary>
    /// Keeps the mouse cursor in step with what is under it: no I-beam over selected text when not
    /// dragging, otherwise an I-beam only while the mouse is over the text.
    /// </summary>
    private void CheckShowInputCursor() {
        //判断文本框当前是否鼠标选中文字的状态
        bool checkInputArea = false;
        // Only an idle selection, not one being made or dragged, hides the I-beam.
        if (hasSelection && !m_isSelecting && !m_isDragingWord) {
            TextObjectInfo.FindWordInfo clickWordInfo;
            int clickWordIndex;
            GetMousePositionWordIndex(out clickWordInfo, out clickWordIndex);

            if (CheckMouseInSelectedWord(clickWordIndex, clickWordInfo, selectionAnchorPosition, selectionFocusPosition)) {
                // With the 3D text cursor, the I-beam cursors are removed directly; otherwise
                // listeners are told through onCaretChange.
                if (Text3DSetting.UseText3DCursor) {
                    if (CursorManager.Instance.IsShowCursor(CursorType.InputText_H))
                        CursorManager.Instance.RemoveCursor(CursorType.InputText_H);
                    if (CursorManager.Instance.IsShowCursor(CursorType.InputText_V))
                        CursorManager.Instance.RemoveCursor(CursorType.InputText_V);
                }
                else {
                    CursorManager.Instance.onCaretChange.Invoke(CursorType.InputText_H, false);
                    CursorManager.Instance.onCaretChange.Invoke(CursorType.InputText_V, false);
                }

                mouseInSelectWord = true;
                checkInputArea = true;
                // Marked as not hovering so the I-beam comes back once the mouse leaves the
                // selected words.
                m_prevMouseIsOverInputArea = false;
            }
        }

        //如果没有选中文字，则对比当前鼠标状态和需要设置的区域状态是否对等
        if (!checkInputArea) {
            mouseInSelectWord = false;
            if (m_textInfo != null) {
                bool isMouseOverInputArea = m_textInfo.MouseIsInText();
                // The cursor is changed only when the hover state differs from the last call.
                if (isMouseOverInputArea != m_prevMouseIsOverInputArea) {
                    if (isMouseOverInputArea) {
                        ShowInputCursor(FlyingText.IsVertical(m_textInfo.textDirection));
                    }
                    else {
                        if (Text3DSetting.UseText3DCursor) {
                            if (CursorManager.Instance.IsShowCursor(CursorType.InputText_H))
                                CursorManager.Instance.RemoveCursor(CursorType.InputText_H);
                            if (CursorManager.Instance.IsShowCursor(CursorType.InputText_V))
                                CursorManager.Instance.RemoveCursor(CursorType.InputText_V);
                        }
                        else {
                            CursorManager.Instance.onCaretChange.Invoke(CursorType.InputText_H, false);
                            CursorManager.Instance.onCaretChange.Invoke(CursorType.InputText_V, false);
                        }
                    }
                }

                m_prevMouseIsOverInputArea = isMouseOverInputArea;
            }
        }
    }

    /// <summary>
    /// 根据点击位置找到所点击的段落位置
    /// </summary>
    /// <returns></returns>
    protected bool GetCaretParagraph(int caretShowPosition, out IParagraph paragraph, out int inParagraphIndex) {
        // Like ParagraphHelper.GetCaretParagraph, but a caret drawn at the start of the next line
        // from the last character of a paragraph is moved to index 0 of the following paragraph.
        // Returns false when that following paragraph does not exist.
        paragraph = null;
        inParagraphIndex = 0;
        bool isCaretShowInNextLine, isShowLeft;
        int lineIndex;
        LineInfo caretLine;
        WordInfo caretWordInfo;
        ParseCaretPosition(caretShowPosition, out isCaretShowInNextLine, out isShowLeft,
            out lineIndex, out caretLine, out caretWordInfo);

        if (ParagraphHelper.GetCaretParagraph(ParagraphInfo, caretShowPosition, out paragraph, out inParagraphIndex)) {
            //当浮动格式到达文本框结尾，需要判断段落能不能闭合
            if (isCaretShowInNextLine && isShowLeft && paragraph.charCount == inParagraphIndex + 1) {
                //将光标的段落漂移到下一个
                if (ParagraphInfo.Count > paragraph.index + 1) {
                    paragraph = ParagraphInfo[paragraph.index + 1];
                    inParagraphIndex = 0;
                    return true;
                }
            }
            else {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 计算光标的坐标
    /// </summary>
    protected void ParseCaretPosition(int caretPosition, out bool isCaretShowInNextLine, out bool isShowLeft, out int lineIndex, out LineInfo caretLine, out WordInfo caretWordInfo) {
        // Finds the word a caret slot touches and how to draw it: on the left or right of that
        // word, or at the start of the next line.
        isCaretShowInNextLine = false;
        isShowLeft = false;
        lineIndex = 0;
        caretLine = null;
        caretWordInfo = null;
        bool isMoveTextEnd = false;
        //如果光标位置非起始位置，减掉选取范围
        int pos = caretPosition;
        // The slot's index minus one is the character before the caret, except at 0.
        if (pos > 0) {
            pos--;
        }

        //按光标的索引找到相对的句柄在文梯的顺序位置
        for (int i = 0; i < m_textInfo.lineInfos.Count; i++) {
            // Walks the lines, subtracting each line's word count until the index falls inside
            // one: with lines of 4 and 3 words, slot 6 gives 5, which is word 1 of the second
            // line.
            caretLine = m_textInfo.lineInfos[i];

            // Whether this is the line's last word is decided before the step below.
            if (pos < caretLine.wordInfos.Count) {
                //记录当前是否处于末尾位置
                isMoveTextEnd = (pos + 1) == caretLine.wordInfos.Count;
                lineIndex = i;

                //选取的词汇
                if (caretPosition > 0 && !m_caretWordInfo.isWordRight) {
                    if (pos + 1 < caretLine.wordInfos.Count)
                        pos++;
                }

                // When the caret word is on a word's left side, the word after the caret is used,
                // if the line has one.
                caretWordInfo = caretLine.wordInfos[pos];
                break;
            }
            //发现没有找到的, 减去当前句柄的尾部
            pos -= caretLine.wordInfos.Count;
        }

        // A missing word only logs a warning, and every output keeps its default.
        if (caretWordInfo != null) {
            //检测下一行是否存在可用选择的句柄
            isCaretShowInNextLine = isMoveTextEnd && (
                lineIndex != m_caretWordInfo.lineIndex ||
                (m_caretWordInfo.isWordRight && caretLine.wordInfos[caretLine.wordInfos.Count - 1].character == '\n'));
            // The caret is shown on the left of the word when it moves to the next line, sits at
            // slot 0, or is not on a word's right side.
            isShowLeft = !(!(isCaretShowInNextLine || caretPosition == 0) && m_caretWordInfo.isWordRight);
        }
        else {
            Log.LogWarning("Can't get caret position word.");
        }
    }

    /// <summary>
    /// 取出文本内容
    /// </summary>
    /// <returns></returns>
    protected string GetText() {
        // Flattens every paragraph's characters into one string.
        return ParagraphHelper.GetText(ParagraphInfo);
    }

    public void RefreshTextString()
    {
        // Must run after every paragraph change and before any position is set or clamped.
        text = GetText();
    }

    /// <summary>
    /// 显示隐藏高亮部分的Mesh
    /// </summary>
    /// <param name="active"></param>
    public void SetHighlightActive(bool active) {
        // Hides or shows the highlight without destroying it.
        SetActive(m_hightlight, active);
    }

    /// <summary>
    /// 设置文本光标的活跃状态
    /// </summary>
    /// <param name="active"></param>
    public void SetCaretActive(bool active) {
        // false hangs caret updates, hides the caret and stops blinking; true allows updates again
        // and restarts blinking.
        m_hangCaretUpdate = !active;
        m_CaretVisible = false;

        if (active) {
            SetCaretVisible(false);
        }
        else {
            UpdateCaret(false, false);
            if (m_BlinkCoroutine != null) {
                StopCoroutine(m_BlinkCoroutine);
                m_BlinkCoroutine = null;
            }
        }
    }

    /// <summary>
    /// 显示输入光标
    /// </summary>
    public static void ShowInputCursor(bool isVertical) {
        // Without the 3D text cursor, only listeners are told which I-beam to show.
        if (!Text3DSetting.UseText3DCursor) {
            CursorManager.Instance.onCaretChange.Invoke(isVertical ? CursorType.InputText_V : CursorType.InputText_H, true);
            return;
        }
        //按下任意一个CTRL/SHIFT键时，让光标消失
        if (Input.GetKey(KeyCode.LeftControl) ||
            Input.GetKey(KeyCode.RightControl) ||
            Input.GetKey(KeyCode.LeftShift) ||
            Input.GetKey(KeyCode.RightShift)) {
            // Holding Ctrl or Shift hides both I-beams.
            if (CursorManager.Instance.IsShowCursor(CursorType.InputText_H))
                CursorManager.Instance.RemoveCursor(CursorType.InputText_H);
            if (CursorManager.Instance.IsShowCursor(CursorType.InputText_V))
                CursorManager.Instance.RemoveCursor(CursorType.InputText_V);
        } else {
            Texture2D newCursor = null;

            CursorType enqueueCursorType = CursorType.None;
            CursorType dequeueCursorType = CursorType.None;
            // Vertical text pairs InputText_V with the texture named by CURSOR_INPUT_HORIZONTAL,
            // horizontal text the reverse; the other type is removed first so only one shows, with
            // its hotspot at the texture centre.
            if (isVertical) {
                newCursor = ObjectPool<Texture2D>.Get(StringDefine.CURSOR_INPUT_HORIZONTAL);
                enqueueCursorType = CursorType.InputText_V;
                dequeueCursorType = CursorType.InputText_H;
            }
            else {
                newCursor = ObjectPool<Texture2D>.Get(StringDefine.CURSOR_INPUT_VERTICAL);
                enqueueCursorType = CursorType.InputText_H;
                dequeueCursorType = CursorType.InputText_V;
            }

            if (newCursor != null) {
                CursorManager.Instance.RemoveCursor(dequeueCursorType);
                CursorManager.Instance.EnqueueCursor(enqueueCursorType, newCursor,
                        new Vector2(newCursor.width * 0.5f, newCursor.height * 0.5f),
                        CursorMode.Auto);
            }
        }
    }

    /// <summary>
    /// Stores newValue and returns true unless both are null or the current value equals it.
    /// </summary>
    public static bool SetClass<T>(ref T currentValue, T newValue) where T : class {
        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            return false;

        currentValue = newValue;
        return true;
    }

    /// <summary>
    /// Toggles only when the state differs and returns whether it did; null gives false.
    /// </summary>
    public static bool SetActive(Component com, bool active = true) {
        if (com != null && com.gameObject.activeSelf != active) {
            com.gameObject.SetActive(active);
            return true;
        }
        return false;
    }

    public static bool SetActive(GameObject g, bool active = true) {
        if (g != null && g.activeSelf != active) {
            g.SetActive(active);
            return true;
        }
        return false;
    }

    public static bool IsHoverUI() {
        return false;
    }

    /// <summary>
    /// UI raycast results under the mouse; an empty list when there is no EventSystem.
    /// </summary>
    public static List<RaycastResult> GetPointerOverUIObject() {
        List<RaycastResult> results = new List<RaycastResult>();
        if (EventSystem.current != null) {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            EventSystem.current.RaycastAll(eventData, results);
        }
        return results;
    }

    public struct CharLineInfo {
        public int lineIndex;
        public Transform transform;
    }

    /// <summary>
    /// Forwards CursorManager's cursor changes to this component's listeners.
    /// </summary>
    private void OnCursorChange(CursorType type, bool add) {
        onCursorChange.Invoke(type, add);
    }

    /// <summary>
    /// Draws background-colour bands for characters with a non-clear background. It walks every
    /// character, keeping where the current run of one colour started, and asks
    /// GenerateHightlightMesh for a band when the colour changes or at a paragraph's last
    /// character, starting the next run there.
    /// </summary>
    private void Create3DTextHightlightColor(TextObjectInfo textObjectInfo) {
        Color32 tempColor = Color.clear;
        int index = -int.MaxValue;
        // Running count of characters in earlier paragraphs, added to each record's index to give
        // its position in the whole text.
        int paragraphStart = 0;
        for (int i = 0; i < textObjectInfo.paragraphInfo.Count; i++) {
            int charCount = textObjectInfo.paragraphInfo[i].charCount;
            for (int j = 0; j < charCount; j++) {
                ICharInfo charInfo = textObjectInfo.paragraphInfo[i].charInfos[j];
                // Characters with a clear background are skipped.
                if (charInfo != null && charInfo.richInfo.backgroundColor != Color.clear) {
                    if (tempColor == Color.clear) {
                        index = charInfo.index + paragraphStart;
                        tempColor = charInfo.richInfo.backgroundColor;
                    } else {
                        if (ColorCompare(tempColor, charInfo.richInfo.backgroundColor)) {
                            if (j == charCount - 1) {
                                GenerateHightlightMesh.HightlightText(textObjectInfo, index, charInfo.index + paragraphStart,null, charInfo.richInfo.backgroundColor);
                                tempColor = charInfo.richInfo.backgroundColor;
                                index = charInfo.index + paragraphStart;
                            }
                        } else {
                            GenerateHightlightMesh.HightlightText(textObjectInfo, index, charInfo.index + paragraphStart, null, charInfo.richInfo.backgroundColor);
                            tempColor = charInfo.richInfo.backgroundColor;
                            index = charInfo.index + paragraphStart;
                        }
                    }
                }
            }
            paragraphStart += charCount;
        }
    }

    /// <summary>
    /// Exact comparison of all four channels.
    /// </summary>
    private bool ColorCompare(Color32 a, Color32 b) {
        if (a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a) {
            return true;
        }
        return false;
    }
}
}
