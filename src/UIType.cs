using UnityEngine;
using ZSerializer;

/// <summary>
/// Attaches an eUITypes value to a GameObject so other code can ask which UI kind it is.
/// </summary>
public class UIType : PersistentMonoBehaviour
{
    // The UI type of this serialized script
    [SerializeField] private eUITypes uiType;

    // Returns the uiType member
    public eUITypes GetUIType()
    {
        // Returns the value set in the inspector; nothing here changes it.
        return uiType;
    }
}
