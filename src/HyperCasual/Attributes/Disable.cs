/*
 * A PropertyAttribute with no data, so any drawer can react only to its presence.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class Disable : PropertyAttribute
    {
        public Disable() { }
    }
}
