/*
 * Tracks a construction site's progress from 0 to 100 and raises its visuals as builders add to
 * it. Build calls from builder units add progress; at 100 the finished building prefab is spawned
 * where bpVisuals stands, the builder is released and the site removes itself a second later.
 * Collisions with layer 6 set the flag that BuildingManager reads to allow placement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZSerializer;

public class BuildingProgress : PersistentMonoBehaviour
{
    [SerializeField] private bool isAllowedToBuild = true;
    [SerializeField] private int buildProgress;
    public GameObject Visuals;
    [SerializeField] private GameObject building;
    [SerializeField] private float VisualsStartPosition;
    [SerializeField] private float VisualsDistance;
    [SerializeField] private GameObject bpVisuals;
    /// <summary>
    /// Progress at which the site completes; Build ignores calls once it is reached.
    /// </summary>
    private int maxBuildAmount = 100;
    private AudioSource buildingCompletedAudio;

    void Start()
    {
        buildingCompletedAudio = GetComponent<AudioSource>();
        isAllowedToBuild = true;
        // The first child is taken as the visuals, so child order in the prefab matters; they
        // stand raised by any progress a load restored.
        Visuals = gameObject.transform.GetChild(0).gameObject;
        Visuals.transform.localPosition = new Vector3(Visuals.transform.localPosition.x, VisualsStartPosition + Mathf.Abs(VisualsDistance) * buildProgress / maxBuildAmount, Visuals.transform.localPosition.z);
    }

    public override void OnPostLoad()
    {
        buildingCompletedAudio = GetComponent<AudioSource>();
        isAllowedToBuild = true;
        Visuals = gameObject.transform.GetChild(0).gameObject;
        Visuals.transform.localPosition = new Vector3(Visuals.transform.localPosition.x, VisualsStartPosition + Mathf.Abs(VisualsDistance) * buildProgress / maxBuildAmount, Visuals.transform.localPosition.z);
    }

    public void Build(int buildingAmount, GameObject unit)
    {
        // Calls arriving after completion, from other builders or delayed strikes during the
        // one-second wait, are ignored, so the building is spawned once.
        if (buildProgress >= maxBuildAmount)
        {
            return;
        }

        if (VisualsDistance < 0)
        {
            // Each step moves by the amount's share of the distance: with buildingAmount 10 and
            // max 100, a tenth of it.
            Visuals.transform.localPosition = new Vector3(Visuals.transform.localPosition.x, Visuals.transform.localPosition.y + -VisualsDistance * buildingAmount / maxBuildAmount, Visuals.transform.localPosition.z);
        }
        else
        {
            Visuals.transform.localPosition = new Vector3(Visuals.transform.localPosition.x, Visuals.transform.localPosition.y + VisualsDistance * buildingAmount / maxBuildAmount, Visuals.transform.localPosition.z);
        }

        buildProgress += buildingAmount;
        if (buildProgress >= maxBuildAmount)
        {
            buildingCompletedAudio.Play();
            Instantiate(building, bpVisuals.transform.position, bpVisuals.transform.rotation);
            // Only the builder that supplied the final amount is released; it must carry Build and
            // Movement components.
            unit.GetComponent<Build>().SetTarget(null);
            unit.GetComponent<Movement>().SetTarget(null);
            StartCoroutine(DestroyObject());
        }
    }

    /// <summary>
    /// Fires every physics step while touching, so the flag returns to false on the next step if
    /// another layer-6 object still touches after one leaves.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        if(collision.gameObject.layer == 6)
        {
            isAllowedToBuild = false;
            Debug.Log(isAllowedToBuild);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.layer == 6)
        {
            isAllowedToBuild = true;
            Debug.Log(isAllowedToBuild);
        }
    }

    public bool GetIsAllowedToBuild()
    {
        return isAllowedToBuild;
    }

    public void UpdateYPosition()
    {
        if(VisualsStartPosition < 0)
        {
            // Traced: start -4 and distance 4 put bpVisuals at local height 0; start 2 and
            // distance 5 put it at 3.
            bpVisuals.transform.localPosition = new Vector3(bpVisuals.transform.localPosition.x, VisualsDistance + VisualsStartPosition, bpVisuals.transform.localPosition.z);
        }
        else
        {
            bpVisuals.transform.localPosition = new Vector3(bpVisuals.transform.localPosition.x, VisualsDistance - VisualsStartPosition, bpVisuals.transform.localPosition.z);
        }
    }

    public void RotateBPVisuals()
    {
        // Turns the whole site, not just bpVisuals, by 45 degrees about Y; eight presses make a
        // full turn.
        transform.Rotate(new Vector3(0, 45, 0));
    }

    private IEnumerator DestroyObject()
    {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
