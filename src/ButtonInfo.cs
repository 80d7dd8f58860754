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
        // Every level name gets a fresh button; the per-item copy keeps each closure loading its
        // own level.
        var list = ZSerialize.GetLevelNames();
        foreach (var item in list)
        {
            string levelName = item;
            
            ui.CreateButton(item, transform, () =>
            {
                ZSerialize.LoadLevel(levelName, levelParent);
            }) ;
        }
    }
    public void SetLevelName(string name)
    {
        levelName = name;
    }

}
