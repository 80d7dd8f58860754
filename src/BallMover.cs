/*
 * Rolls a rigidbody ball using the Horizontal and Vertical input axes, with that input turned 45
 * degrees about the Y axis.
 */
using ZSerializer;
using UnityEngine;

public class BallMover : PersistentMonoBehaviour
{
    internal Rigidbody rb;
    Vector3 movement;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        movement = Quaternion.Euler(0, 45, 0) * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        // A ball that falls below y = -10 is put back at the origin with no velocity.
        if (transform.position.y < -10)
        {
            rb.velocity = Vector3.zero;
            transform.position = Vector3.zero;
        }
    }

    private void FixedUpdate()
    {
        // Normalizing gives a push of fixed size 5, so analog input changes only direction; zero
        // input gives no force.
        rb.AddForce(movement.normalized*5f);
    }
}
