// Stands in for the ZSerializer package (third-party Unity save package): the types that game
// components derive from or are marked with, and the base class of the generated serializers.
using System;
using UnityEngine;

namespace ZSerializer
{
    /// <summary>The save and load callbacks that ZSerialize sends to persistent components.</summary>
    public interface IZSerializable
    {
        void OnPreSave();
        void OnPostSave();
        void OnPreLoad();
        void OnPostLoad();
    }

    /// <summary>A component whose objects ZSerialize saves and restores.</summary>
    public class PersistentMonoBehaviour : MonoBehaviour, IZSerializable
    {
        [SerializeField] protected int groupID;
        [SerializeField] protected bool autoSync;

        public virtual void OnPreSave()
        {
        }

        public virtual void OnPostSave()
        {
        }

        public virtual void OnPreLoad()
        {
        }

        public virtual void OnPostLoad()
        {
        }
    }

    /// <summary>Keeps a field of a persistent component out of the save.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NonZSerializedAttribute : Attribute
    {
    }
}

namespace ZSerializer.Internal
{
    /// <summary>
    /// Base of the per-type serializers: the constructor reads the live component registered under
    /// ZUID in ZSerialize.idMap, RestoreValues writes the values back.
    /// </summary>
    [Serializable]
    public abstract class ZSerializer
    {
        public string ZUID;
        public string GOZUID;

        protected ZSerializer(string ZUID, string GOZUID)
        {
            this.ZUID = ZUID;
            this.GOZUID = GOZUID;
        }

        public abstract void RestoreValues(Component component);
    }
}
