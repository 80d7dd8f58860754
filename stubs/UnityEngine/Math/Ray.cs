// Stand-in for the Unity engine's math types: UnityEngine.Ray, an origin and a unit direction.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public override string ToString() => "Origin: " + origin + ", Dir: " + direction;
    }
}
