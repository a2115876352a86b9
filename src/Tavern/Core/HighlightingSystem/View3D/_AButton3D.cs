/*
 * Base for 3D objects that highlight and drive the cursor while the mouse is over them. Callers
 * use EnterObject, OverObject and ExitObject, which track _mouseInside, send SetCursor events on
 * GameStream with the info label, and call the abstract hooks that subclasses implement. The same
 * highlight can come from a HighlightSecondaryObjects event, once
 * SetListenerForSecHightlightingCall has subscribed, when a VerifySecondaryIdentity listener
 * confirms the object. OnDestroy unsubscribes and, if the mouse was still inside, runs the exit
 * path.
 */
using System;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using eSavca.Observer;
using Tavern.Core.HighlightingSystem;
using Tavern.Core.HighlightingSystem.Cursors;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.View3D
{
    public abstract class _AButton3D : _AHighlightableObject
    {
        public bool OneLineInfo;
        /// <summary>
        /// True between EnterObject and ExitObject; UpdateInfoLabel only pushes a new cursor label
        /// while it is set.
        /// </summary>
        private bool _mouseInside;

        public abstract void OnMouseButtonDown();

        public abstract void OnMouseButtonClick();

        public abstract void OnMouseOverObject();

        public abstract void OnMouseEnterObject();

        public abstract void OnMouseExitObject();

        public abstract void Init_AButton3D();

        public Color HighlightColor = new Color(0, 0, 0, 0);
        public string InfoLabel = string.Empty;
        public CursorType CursorOver = CursorType.Over;

        //-------------------------------------------------------------------------------

        #region API

        /// <summary>
        /// Вызывается при наведении курсора на объект.
        /// Точка пересечения.
        /// </summary>
        /// <param name="point"></param>
        protected virtual void PointRayIntersect(Vector3 point)
        {
        }

        /// <summary>
        /// Отображает информацию в курсоре.
        /// </summary>
        /// <param name="mess"></param>
        public void UpdateInfoLabel(string mess)
        {
            // An unchanged label sends nothing; an empty label is sent as null, so the cursor
            // shows no text.
            if (InfoLabel == mess) return;

            InfoLabel = mess;
            if (_mouseInside)
            {
                GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData { CursorType = CursorOver, LabelText = InfoLabel == string.Empty ? null : InfoLabel, OneLineInfo = OneLineInfo });
            }
        }

        //метод слушает HighlightSecondaryObjects Событие и проходит идентификацию, для конкретных объектов)
        public void SetListenerForSecHightlightingCall()
        {
            GameStream.AddEventListener(GameStreamEvent.HighlightSecondaryObjects, OnHighSecObjectCall);
        }

        //прослушивание объекта
        private void OnHighSecObjectCall(BaseEvent e)
        {
            Pack pack = (Pack)((StreamEvent)e).Data;
            bool matchIdentity = false;
            // matchIdentity stays false unless a listener runs the callback before DispatchEvent
            // returns, so only a synchronous reply highlights this object.
            DispatchEvent(new ERespond((matching) => { matchIdentity = (bool)matching; }, pack, "VerifySecondaryIdentity"));
            if (matchIdentity)
            {
                OnMouseEnterObject();
                On(HighlightColor);
            }
        }

        #endregion //API
        //-------------------------------------------------------------------------------

        public virtual void Init_AButton3D(Action action, string text)
        {
        }

        public virtual void Init_AButton3D(Action action, int localizatorId)
        {
        }

        internal void OverObject(Vector3 pointIntersect)
        {
            // Highlight first, then the subclass hook, then the intersection point for subclasses
            // that track where the ray hits.
            On(HighlightColor);
            OnMouseOverObject();
            PointRayIntersect(pointIntersect);
        }

        internal virtual void ExitObject()
        {
            _mouseInside = false;
            // The cursor goes back to Default with no text before the subclass hook runs; a second
            // identical reset follows when a label is set.
            GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData {CursorType = CursorType.Default, LabelText = null});
            OnMouseExitObject();
            if (InfoLabel != string.Empty)
            {
                GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData { CursorType = CursorType.Default, LabelText = null });
            }
        }

        internal virtual void EnterObject()
        {
            _mouseInside = true;
            // The first SetCursor uses CursorOver; when a label is set, a second one follows after
            // the hook with the Default type, the label and OneLineInfo.
            GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData { CursorType = CursorOver, LabelText = InfoLabel == string.Empty ? null : InfoLabel });
            OnMouseEnterObject();
            if (InfoLabel != string.Empty)
            {
                GameStream.DispatchEvent(GameStreamEvent.SetCursor, new CursorData { CursorType = CursorType.Default, LabelText = InfoLabel, OneLineInfo = OneLineInfo });
            }
        }

        //-------------------------------------------------------------------------------
        private void OnDestroy()
        {
            GameStream.RemoveEventListener(GameStreamEvent.HighlightSecondaryObjects, OnHighSecObjectCall);
            // Resets the cursor if the object is destroyed while under the mouse.
            if (_mouseInside) ExitObject();
            DispatchEvent(new ERespond("OnDestroy", null));
        }
    }
}
