/*
 * Inspector settings for drawing a label: GUI skin and style, anchor, margins to screen edge and
 * cursor, and size limits.
 */
using System;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.Cursors.Settings
{
    [Serializable]
    public class LabelSettings
    {
        public GUISkin Skin;
        public string GuiStyleName = "box";
        public TextAnchor Anchor = TextAnchor.LowerCenter;
        public Vector2 ScreenMargin = new Vector2(8, 8);
        public Vector2 CursorMargin = new Vector2(8, 8);
        public int MaxWidth = 300;
        public int MaxHeight = 0;
    }
}
