/*
 * Saves the level named levelName from levelParent after resetting the NodeSpawner's nodes. It
 * then rebuilds the UI list so that there is one button per saved level name, and each button
 * loads its own level into levelParent.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ZSerializer;

public class ButtonInfo : MonoBehaviour
{
    public string levelName;
    public Transform levelParent;

    public void SaveLevel()
    {
        FindObjectOfType<NodeSpawner>().ResetNodes();
        ZSerialize.SaveLevel(levelName, levelParent);
        var ui = FindObjectOfType<UIManager>();
        ui.DestroyAllButtons();
        // Every level name gets a fresh button that loads its own level.
        foreach (var item in ZSerialize.GetLevelNames())
        {
            // This button's own transform is passed as the new button's level parent, while the
            // click handler loads into levelParent.
            ui.CreateButton(item, transform, () =>
            {
                ZSerialize.LoadLevel(item, levelParent);
            }) ;
        }
    }
    public void SetLevelName(string name)
    {
        levelName = name;
    }

}
