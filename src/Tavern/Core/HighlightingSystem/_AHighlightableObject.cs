using eSavca.Observer.Unity;
using UnityEngine;
using Highlighter = HighlightingSystem.Highlighter;

namespace Tavern.Core.HighlightingSystem
{
    /// <summary>
    /// An object outlined by the Highlighter plug-in, which it adds to itself on first use.
    /// </summary>
    public abstract class _AHighlightableObject : EMonoObject
    {
        private Highlighter _highlighter;

        private Highlighter HighlighterObject
        {
            get
            {
                if (_highlighter == null)
                {
                    _highlighter = GetComponent<Highlighter>();
                    if (_highlighter == null) _highlighter = gameObject.AddComponent<Highlighter>();
                }
                return _highlighter;
            }
        }

        /// <summary>
        /// Highlights for the current frame, as hovering does.
        /// </summary>
        protected void On(Color color)
        {
            HighlighterObject.On(color);
        }

        public void Off()
        {
            HighlighterObject.Off();
        }

        protected void ConstantOn(Color color)
        {
            HighlighterObject.ConstantOn(color);
        }

        public void FlashingOn(float frequency = 2f)
        {
            HighlighterObject.FlashingOn(frequency);
        }

        public void FlashingOff()
        {
            HighlighterObject.FlashingOff();
        }

        /// <summary>
        /// Call after child renderers change, so the outline covers the new ones.
        /// </summary>
        public void ReinitMaterials()
        {
            HighlighterObject.ReinitMaterials();
        }
    }
}
