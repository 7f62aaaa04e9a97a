/*
 * Decides which mouse cursor is shown when several parts of the app request one, and announces
 * each change through an event. Requests are kept in a list whose first entry is the one meant to
 * be visible. EnqueueCursor appends and shows only when the list was empty. ShowCursorRightNow
 * moves or inserts a request at the front and shows it at once. RemoveCursor drops a type and, if
 * it was at the front, shows the next one or falls back to the pooled default cursor. One lazily
 * created instance serves all callers.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    public class CursorManager : MonoBehaviour
    {

        /// <summary>
        /// Fired with (type, true) whenever a cursor is shown and with (type, false) on each
        /// RemoveCursor call.
        /// </summary>
        private CursorType m_OnCaretChange = new CursorType();
        /// <summary>
        /// Ordered requests, at most one per cursor type when added through the public methods;
        /// index 0 is the active one.
        /// </summary>
        private List<CursorData> m_listCursorData = new List<CursorData>();
        /// <summary>
        /// Starts as the struct default and is reset to it by NoneCursor.
        /// </summary>
        private CursorData m_currentCursorData = default(CursorData);

        public CursorType onCaretChange
        {
            get
            {
                return m_OnCaretChange;
            }
            set
            {
                m_OnCaretChange = value;
            }
        }

        /// <summary>
        /// Creates a new GameObject with this component on first access when none exists. Awake
        /// also stores itself, so a scene-placed instance is found here too.
        /// </summary>
        public static CursorManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "CursorManager";
                    m_instance = go.AddComponent<CursorManager>();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Lets callers test for an instance without triggering the lazy creation above.
        /// </summary>
        public static bool InstanceIsNull
        {
            get
            {
                return m_instance == null;
            }
        }

        /// <summary>
        /// A later-awakened CursorManager replaces the stored instance.
        /// </summary>
        void Awake()
        {
            m_instance = this;
        }
        private static CursorManager m_instance = null;

        public bool IsShowCursor(PriviZo.FlyingText3D.CursorType cursorType)
        {
            return m_currentCursorData.cursorType == cursorType;
        }

        /// <summary>
        /// None and null textures are ignored. A type already in the list is left as is, so its
        /// first texture and hotspot win. The new entry is shown only when it is the sole entry.
        /// </summary>
        public void EnqueueCursor(PriviZo.FlyingText3D.CursorType cursorType, Texture2D texture, Vector2 hotspot, CursorMode cursorMode = CursorMode.Auto)
        {
            if (cursorType != PriviZo.FlyingText3D.CursorType.None && texture != null)
            {
                bool haveCursor = false;
                for (int i = 0; i < m_listCursorData.Count; i++)
                {
                    if (m_listCursorData[i].cursorType == cursorType)
                    {
                        haveCursor = true;
                        break;
                    }
                }
                if (!haveCursor)
                {
                    CursorData cursorData = new CursorData
                    {
                        cursorType = cursorType,
                        texture = texture,
                        hotspot = hotspot,
                        cursorMode = cursorMode
                    };
                    m_listCursorData.Add(cursorData);
                    if (m_listCursorData.Count == 1)
                    {
                        ShowCursor(cursorData);
                    }
                }
            }
        }
        /// <summary>
        /// An existing entry of this type is moved to the front and shown with its stored texture
        /// and hotspot; the arguments are then used only for the check.
        /// </summary>
        public void ShowCursorRightNow(PriviZo.FlyingText3D.CursorType cursorType, Texture2D texture, Vector2 hotspot, CursorMode cursorMode = CursorMode.Auto)
        {
            if (cursorType != PriviZo.FlyingText3D.CursorType.None && texture != null)
            {
                CursorData cursorData = default(CursorData);
                int index = -1;
                for (int i = 0; i < m_listCursorData.Count; i++)
                {
                    if (m_listCursorData[i].cursorType == cursorType)
                    {
                        cursorData = m_listCursorData[i];
                        index = i;
                        break;
                    }
                }
                if (index > -1)
                {
                    m_listCursorData.RemoveAt(index);
                    m_listCursorData.Insert(0, cursorData);
                    ShowCursor(cursorData);
                }
                else
                {
                    cursorData = new CursorData()
                    {
                        cursorType = cursorType,
                        texture = texture,
                        hotspot = hotspot,
                        cursorMode = cursorMode
                    };
                    m_listCursorData.Insert(0, cursorData);
                    ShowCursor(cursorData);
                }
            }
        }

        /// <summary>
        /// Walking backwards keeps RemoveAt from skipping entries. The event fires with false even
        /// when nothing matched.
        /// </summary>
        public void RemoveCursor(PriviZo.FlyingText3D.CursorType cursorType)
        {
            bool readyToShowNextCursor = false;
            for (int i = m_listCursorData.Count - 1; i >= 0; i--)
            {
                if (m_listCursorData[i].cursorType == cursorType)
                {
                    if (i == 0)
                    {
                        readyToShowNextCursor = true;
                    }
                    m_listCursorData.RemoveAt(i);
                }
            }
            this.onCaretChange.Invoke(cursorType, false);
            if (readyToShowNextCursor)
            {
                ShowNextCursor();
            }
        }

        /// <summary>
        /// The system cursor changes only when Text3DSetting.UseText3DCursor is on. The current
        /// data and the event are updated either way. The list is not touched.
        /// </summary>
        public void ShowCursor(CursorData cursorData)
        {
            if (Text3DSetting.UseText3DCursor)
            {
                Cursor.SetCursor(cursorData.texture, cursorData.hotspot, cursorData.cursorMode);
            }
            m_currentCursorData = cursorData;
            this.onCaretChange.Invoke(cursorData.cursorType, true);
        }

        public void ClearAll()
        {
            m_listCursorData.Clear();
            NoneCursor();
        }

        /// <summary>
        /// If the front entry matches the cursor already displayed, that entry is dropped too and
        /// the one after it is shown. Otherwise the front entry is shown. An empty list restores
        /// the default.
        /// </summary>
        void ShowNextCursor()
        {
            if (m_listCursorData.Count > 0)
            {
                var tmpCursorData = m_listCursorData[0];
                if (m_currentCursorData.cursorType == tmpCursorData.cursorType)
                {
                    m_listCursorData.RemoveAt(0);
                    if (m_listCursorData.Count > 0)
                    {
                        ShowCursor(m_listCursorData[0]);
                    }
                    else
                    {
                        NoneCursor();
                    }
                }
                else
                {
                    ShowCursor(tmpCursorData);
                }
            }
            else
            {
                NoneCursor();
            }
        }

        /// <summary>
        /// Sets the pooled default texture regardless of UseText3DCursor and reports None as shown.
        /// </summary>
        void NoneCursor()
        {
            Texture2D texture = ObjectPool<Texture2D>.Get(StringDefine.CURSOR_DEFAULT);
            Cursor.SetCursor(texture, Vector2.zero, CursorMode.Auto);
            m_currentCursorData = default(CursorData);
            this.onCaretChange.Invoke(PriviZo.FlyingText3D.CursorType.None, true);
        }

        /// <summary>
        /// Inside this class the bare name CursorType means this event type, so the enum is written
        /// with its full namespace.
        /// </summary>
        public class CursorType : UnityEvent<PriviZo.FlyingText3D.CursorType, bool>
        {
        }
    }
}
