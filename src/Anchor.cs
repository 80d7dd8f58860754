/*
 * Each frame, while nodeTransform is set, moves this object to that node's position plus its right
 * axis times its x scale.
 */
using UnityEngine;
using ZSerializer;

public class Anchor : PersistentMonoBehaviour
{
    [SerializeField]
    Vector3 position;

    public Transform nodeTransform;

    private void Update()
    {
        if (nodeTransform!=null)
        {
            position = nodeTransform.position + (nodeTransform.right)* nodeTransform.localScale.x;
            transform.position = position;

        }
    }
}
