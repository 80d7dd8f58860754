/*
 * Shows or hides a unit's selection circle, which is taken as the object's first child; Start and
 * OnPostLoad fetch it, and both toggles fetch it again when it is null so they work before Start.
 */
using UnityEngine;
using ZSerializer;

public class SelectionUI : PersistentMonoBehaviour
{
    [SerializeField] private GameObject selectionCircle;
    // Start is called before the first frame update
    void Start()
    {
        AssignValues();
    }

    public override void OnPostLoad()
    {
        base.OnPostLoad();
        AssignValues();
    }

    private void AssignValues() 
    {
        // GetChild(0) requires the object to have at least one child.
        selectionCircle = transform.GetChild(0).gameObject;
    }

    public void SetSelectionCircleActive() 
    {
        if (selectionCircle == null) 
        {
            AssignValues();
        }
        selectionCircle.SetActive(true);
    }
    public void HideSelectionCircle() 
    {

        if (selectionCircle == null)
        {
            AssignValues();
        }
        selectionCircle.SetActive(false);

    }
}
