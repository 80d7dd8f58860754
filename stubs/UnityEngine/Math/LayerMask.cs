// Stand-in for the Unity engine's math types: UnityEngine.LayerMask, a bit mask of the 32 layers.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public override string ToString() => value.ToString();
    }
}
