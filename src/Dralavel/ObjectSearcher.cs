using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Physics queries by shape. A sphere takes size.x as its radius; a box takes size as half
    /// extents, unrotated.
    /// </summary>
    public static class ObjectSearcher
    {
        public enum Form
        {
            Sphere,
            Box
        }

        public static Collider[] GetObject(Form form, Vector3 center, Vector3 size, int mask)
        {
            if (form == Form.Sphere)
            {
                return Physics.OverlapSphere(center, size.x, mask, QueryTriggerInteraction.Collide);
            }
            return Physics.OverlapBox(center, size, Quaternion.identity, mask, QueryTriggerInteraction.Collide);
        }

        /// <summary>
        /// The first hit of the shape swept along dir, or null when nothing is hit.
        /// </summary>
        public static UnityEngine.RaycastHit? RaycastHit(Form form, Vector3 origin, Vector3 size, Vector3 dir, float dist, int mask)
        {
            UnityEngine.RaycastHit hit;
            bool isHit = form == Form.Sphere
                ? Physics.SphereCast(origin, size.x, dir, out hit, dist, mask)
                : Physics.BoxCast(origin, size, dir, out hit, Quaternion.identity, dist, mask);
            if (!isHit) return null;
            return hit;
        }

        public static bool HasObject(Vector3 origin, Vector3 dir, float dist, int mask)
        {
            return Physics.Raycast(origin, dir, dist, mask);
        }

        public static bool HasObjectInBox(Vector3 center, Vector3 halfSize, Vector3 dir, float dist, int mask)
        {
            UnityEngine.RaycastHit hit;
            return Physics.BoxCast(center, halfSize, dir, out hit, Quaternion.identity, dist, mask);
        }
    }
}
