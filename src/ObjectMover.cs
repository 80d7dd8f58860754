/*
 * Drags rigidbodies on the mask layers with the mouse. A press selects the body under the cursor
 * and turns off its gravity. Each physics step then pulls it toward the cursor's ray hit point,
 * and releasing the button restores its gravity.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour
{
    public Camera cam;
    public Rigidbody movingRb;
    public LayerMask mask;
    Vector3 rhit;
    private void Start()
    {
        cam = Camera.main;
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, mask))
            {
                Rigidbody selectedRigidbody = hit.transform.GetComponent<Rigidbody>();
                if (selectedRigidbody)
                {
                    // Making the body non-kinematic lets FixedUpdate drive it by velocity, and
                    // turning off gravity stops it from sagging while it is held.
                    selectedRigidbody.isKinematic = false;
                    selectedRigidbody.useGravity = false;
                    movingRb = selectedRigidbody;

                }
            }
        }
        // On release, gravity comes back but isKinematic stays false.
        if (Input.GetMouseButtonUp(0))
        {
            if (movingRb)
            {
                movingRb.useGravity = true;
                movingRb = null;
            }
        }
    }

    private void FixedUpdate()
    {
        if (movingRb)
        {
            RaycastHit hit;
            Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, mask);
            // If the ray misses, hit is left at its default and hit.transform is null, so the body
            // keeps its previous velocity.
            if (hit.transform)
            {
                rhit = hit.point;
                // The velocity equals the offset, so the body moves faster the farther it is from
                // the target. For example, a target 2 units away gives 2 units per second, easing
                // in as it closes.
                movingRb.velocity = (hit.point - movingRb.transform.position) ;
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (movingRb)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(rhit, 0.1f);
        }
    }
}
