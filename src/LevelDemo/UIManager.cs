/*
 * Manages the list of level buttons under buttonParent: it can clear them all, or add one with a
 * label, a click action and a ButtonInfo.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class UIManager : MonoBehaviour
{
    public GameObject buttonPrefab;
    public Transform buttonParent;
    public void DestroyAllButtons()
    {
        // Destroy is deferred to the end of the frame, so removing children inside this loop does
        // not upset the iteration.
        foreach (Transform item in buttonParent)
        {
            Destroy(item.gameObject);
        }
    }
    public void CreateButton(string text, Transform levelParent, UnityEngine.Events.UnityAction action)
    {
        var obj = Instantiate(buttonPrefab, buttonParent);
        obj.GetComponentInChildren<TextMeshProUGUI>().text = text;
        obj.GetComponent<Button>().onClick.AddListener(action);
        // The ButtonInfo lets this button save under its own level name and parent, besides
        // running the click action.
        ButtonInfo buttonInfo = obj.AddComponent<ButtonInfo>();
        buttonInfo.levelName = text;
        buttonInfo.levelParent = levelParent;
    }
}
