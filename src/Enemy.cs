/*
 * On Awake, adds its game object to the scene's UnitManager enemy list.
 */
using UnityEngine;
using ZSerializer;

public class Enemy : PersistentMonoBehaviour
{
    [SerializeField] private UnitManager unitManager;
    void Awake()
    {
        unitManager = FindObjectOfType<UnitManager>();
        unitManager.AddEnemyToLists(gameObject);
    }
}
