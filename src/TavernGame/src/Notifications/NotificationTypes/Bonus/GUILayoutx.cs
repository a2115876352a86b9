/*
 * Immediate-mode selectable list for Unity's OnGUI, called on every GUI event. It reserves one
 * layout rectangle per item, turns a single click into a new selected index, reports double clicks
 * through an optional callback and draws the items on repaint. The caller must keep the returned
 * index and pass it back on the next call. The shorter overloads fill in the style named List Item
 * and no callback, and string arrays are handled the same way as GUIContent arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    public class GUILayoutx
    {
        public delegate void DoubleClickCallback(int index);

        public static int SelectionList(int selected, GUIContent[] list)
        {
            return SelectionList(selected, list, "List Item", null);
        }

        public static int SelectionList(int selected, GUIContent[] list, GUIStyle elementStyle)
        {
            return SelectionList(selected, list, elementStyle, null);
        }

        public static int SelectionList(int selected, GUIContent[] list, DoubleClickCallback callback)
        {
            return SelectionList(selected, list, "List Item", callback);
        }

        public static int SelectionList(int selected, GUIContent[] list, GUIStyle elementStyle, DoubleClickCallback callback)
        {
            // GetRect runs for every item on every event type, which keeps the layout pass and the
            // repaint pass in step; skipping it on some events would misplace the rectangles.
            for (int i = 0; i < list.Length; i++)
            {
                Rect r;

                r = GUILayoutUtility.GetRect(list[i], elementStyle);

                bool hover = r.Contains(Event.current.mousePosition);

                // A mouse-down with click count 1 on an item selects it and consumes the event.
                // Example: clicking the third entry returns 2.
                if (hover && Event.current.type == EventType.MouseDown && Event.current.clickCount == 1)
                {
                    selected = i;
                    Event.current.Use();
                }
                else if (hover && callback != null && Event.current.type == EventType.MouseDown && Event.current.clickCount == 2)
                {
                    // A second click arrives with click count 2 and only fires the callback, since
                    // the first click already changed the selection. With no callback, the double
                    // click is left unconsumed.
                    callback(i);
                    Event.current.Use();
                }
                else if (Event.current.type == EventType.Repaint)
                {
                    // The selected item is drawn in its on state and the hovered item in its hover
                    // state.
                    elementStyle.Draw(r, list[i], hover, false, i == selected, false);
                }
            }

            return selected;
        }

        public static int SelectionList(int selected, string[] list)
        {
            return SelectionList(selected, list, "List Item", null);
        }

        public static int SelectionList(int selected, string[] list, GUIStyle elementStyle)
        {
            return SelectionList(selected, list, elementStyle, null);
        }

        public static int SelectionList(int selected, string[] list, DoubleClickCallback callback)
        {
            return SelectionList(selected, list, "List Item", callback);
        }

        public static int SelectionList(int selected, string[] list, GUIStyle elementStyle, DoubleClickCallback callback)
        {
            for (int i = 0; i < list.Length; i++)
            {
                Rect r;

                r = GUILayoutUtility.GetRect(new GUIContent(list[i]), elementStyle);

                bool hover = r.Contains(Event.current.mousePosition);

                if (hover && Event.current.type == EventType.MouseDown && Event.current.clickCount == 1)
                {
                    selected = i;
                    Event.current.Use();
                }
                else if (hover && callback != null && Event.current.type == EventType.MouseDown && Event.current.clickCount == 2)
                {
                    callback(i);
                    Event.current.Use();
                }
                else if (Event.current.type == EventType.Repaint)
                {
                    elementStyle.Draw(r, list[i], hover, false, i == selected, false);
                }
            }

            return selected;
        }
    }
}
