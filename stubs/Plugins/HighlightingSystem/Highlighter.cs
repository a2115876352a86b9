// Stand-in for the HighlightingSystem plug-in's Highlighter: keeps the highlight state and colour, draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool IsOn { get; set; }
        public bool IsConstant { get; set; }
        public bool IsFlashing { get; set; }
        public Color CurrentColor { get; set; }
        public float FlashingFrequency { get; set; } = 2f;

        public void On(Color color) { CurrentColor = color; IsOn = true; }
        public void Off() { IsOn = false; IsConstant = false; IsFlashing = false; }
        public void ConstantOn(Color color) { CurrentColor = color; IsConstant = true; }
        public void ConstantOnImmediate(Color color) { ConstantOn(color); }
        public void ConstantOffImmediate() { IsConstant = false; }
        public void FlashingOn(float frequency) { FlashingFrequency = frequency; IsFlashing = true; }
        public void FlashingOff() { IsFlashing = false; }
        /// <summary>
        /// Does nothing in this stub; the plug-in's version rebuilds the object's highlighting
        /// materials.
        /// </summary>
        public void ReinitMaterials() { }
    }
}
