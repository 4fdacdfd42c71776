/*
 * A PropertyAttribute holding one string, set by its constructor and kept public for a drawer to
 * read.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class Label : PropertyAttribute
    {
        public string label;
        public Label(string label)
        {
            this.label = label;
        }
    }
}
