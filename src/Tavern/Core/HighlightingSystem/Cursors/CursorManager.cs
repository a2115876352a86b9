/*
 * Shows one cursor GameObject at a time in response to SetCursor events on the GameStream, hiding
 * the one shown before, or hands the pointer back to the OS cursor when the game config asks for
 * the system cursor. Each event carries a lock code that can freeze the cursor against later plain
 * requests. The Default cursor is applied half a second after Start. Label text from each event is
 * passed on to the LabelManager when one is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Profiler;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.Cursors
{
    public class CursorManager : MonoBehaviour
    {
        [SerializeField]
        private List<CursorCollection> _cursorsList;
        [SerializeField]
        private LabelManager _labelManager;

        private CursorType _currentCursorType;
        private bool _locked;
        [Serializable]
        struct CursorCollection
        {
            public CursorType CursorType;
            public GameObject CursorGameObject;
        }

        private void Awake()
        {
            GameStream.AddEventListener(GameStreamEvent.SetCursor, OnCursorChangeCall);
        }

        private void OnDestroy()
        {
            GameStream.RemoveEventListener(GameStreamEvent.SetCursor, OnCursorChangeCall);
        }

        private void Start()
        {
            // The method is invoked by its string name, so renaming InitializeCursor stops the
            // call without a compile error.
            Invoke("InitializeCursor", 0.5f);
        }

        private void InitializeCursor()
        {
           SetCursor(CursorType.Default); 
        }

        private void OnCursorChangeCall(BaseEvent e)
        {
            CursorData data = (CursorData) ((StreamEvent) e).Data;
            
            // Lock code 0 is a plain request and is dropped while locked, 1 locks and applies, 2
            // unlocks and applies; for example, while locked a request with Lock 0 changes neither
            // cursor nor label.
            if(_locked && data.Lock == 0) return;
            if (data.Lock == 1) _locked = true;
            if (data.Lock == 2) _locked = false;
            
            SetCursor(data.CursorType);
            
            if (_labelManager != null)
            {
                _labelManager.LabelText = data.LabelText;
                _labelManager.OneLine = data.OneLineInfo;
            }
           
        }

        private void SetCursor(CursorType cursorIndex)
        {
            // With the system cursor on, the OS default is restored and _currentCursorType keeps
            // its old value.
            if (ProfileManager.Instance.GameConfig.SystemCursor)
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                return;
            }
            // Nothing is hidden while the current type is still the initial Null value.
            if(_currentCursorType != CursorType.Null)
                GetCursorGOFromList(_currentCursorType).SetActive(false);
            _currentCursorType = cursorIndex;
            GetCursorGOFromList(_currentCursorType).SetActive(true);
        }

        private GameObject GetCursorGOFromList(CursorType cursor)
        {
            // Linear scan over the serialized list; if a type appears twice, the first entry wins,
            // and a missing type yields null.
            return _cursorsList.Where(item => item.CursorType == cursor).Select(item => item.CursorGameObject)
                .FirstOrDefault();
        }
    }
}
