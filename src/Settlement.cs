/*
 * Registers itself as a settlement with BuildingManager and shows an optional alert for three
 * seconds, ignoring calls while it is visible so the timer never restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Settlement : MonoBehaviour
{
    private BuildingManager buildingManager;
    [SerializeField] private GameObject alertObject;
    void Awake()
    {
        buildingManager = FindObjectOfType<BuildingManager>();
        buildingManager.settlements.Add(gameObject);
    }
    public void ShowAlert()
    {
        if(alertObject != null)
        {
            if (!alertObject.activeSelf)
            {
                alertObject.SetActive(true);
                StartCoroutine(HideAlert());
            }
        }
    }
    IEnumerator HideAlert()
    {
        yield return new WaitForSeconds(3);
        // Checked again because the alert may be destroyed during the wait.
        if (alertObject != null)
        {
            alertObject.SetActive(false);
        }
    }
}
