/*
 * Turns on shadow casting and shadow receiving for the Renderer on this GameObject when it starts.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EnableCastShadow : MonoBehaviour {
    private void Start()
    {
        GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.On;
        GetComponent<Renderer>().receiveShadows = true;
    }
}
