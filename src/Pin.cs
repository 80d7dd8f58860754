/*
 * Counts collisions and flashes the pin cyan on each one. The colour fades back toward the
 * material colour over 120 frames through a per-renderer property block.
 */
using System.Collections;
using System.Collections.Generic;
using ZSerializer;
using UnityEngine;

public class Pin : PersistentMonoBehaviour
{
    Renderer _renderer;
    MaterialPropertyBlock _propBlock;

    public int hits;

    void Awake()
    {
        _propBlock = new MaterialPropertyBlock();
        _renderer = GetComponent<Renderer>();
        
    }

    void OnCollisionEnter(Collision other)
    {
        // Stopping the running fade first restarts the flash on every hit, so two fades never
        // write the colour at once.
        StopAllCoroutines();
        StartCoroutine(PingColor());
        hits++;
    }

    /// <summary>
    /// The fade is counted in frames, not seconds, so it runs longer at lower frame rates. The last
    /// step uses t = 119/120.
    /// </summary>
    IEnumerator PingColor()
    {
        var initialColor = _renderer.sharedMaterial.color;
        
        for (var i = 0; i < 120; i++)
        {
            var t = i / 120f;
            // A property block changes only this renderer, so the shared material and other pins
            // keep their colour.
            _renderer.GetPropertyBlock(_propBlock);
            // Assign our new value.
            _propBlock.SetColor("_Color", Color.Lerp(Color.cyan, initialColor, t ));
            // Apply the edited values to the renderer.
            _renderer.SetPropertyBlock(_propBlock);
            // wait next frame
            yield return null;
        }
    }
}
