/// <summary>
/// Enumerates two UI kinds, trainingBuilding and boat, valued 0 and 1.
/// </summary>
public enum eUITypes
{
    trainingBuilding,
    boat
}
