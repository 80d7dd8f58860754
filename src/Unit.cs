using UnityEngine;
using ZSerializer;

/// <summary>
/// Marker type with no members; it derives from PersistentMonoBehaviour, so it takes part in
/// ZSerializer saves.
/// </summary>
public class Unit : PersistentMonoBehaviour
{
    
}
