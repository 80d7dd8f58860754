/*
 * Empty marker; Attack checks for it to treat a target as a building.
 */
using UnityEngine;
using ZSerializer;

public class EnemyBuilding : PersistentMonoBehaviour
{
}
