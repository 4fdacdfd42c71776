/*
 * Two separate PropertyAttributes, each holding one float bound set by its constructor, so a field
 * can carry either or both. The parameterless constructors set the bound to zero.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class Min : PropertyAttribute
    {
        public float min;

        public Min() { this.min = 0f; }
        public Min(float min) { this.min = min; }
    }
    public class Max : PropertyAttribute
    {
        public float max;

        public Max() { this.max = 0f; }
        public Max(float max) { this.max = max; }
    }
}
