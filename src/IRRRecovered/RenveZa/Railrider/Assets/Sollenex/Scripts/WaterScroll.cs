/*
 * Scrolls the first material's main texture offset with elapsed time, at fUSpeed and fVSpeed units
 * per second along U and V.
 */
using UnityEngine;

public class WaterScroll : MonoBehaviour
{
    private Material waterMat;
    public float fUSpeed = 1.0f;
    public float fVSpeed = 1.0f;
    Vector2 vTexOffset = Vector2.zero;

    void Awake()
	{
    }

    void Start()
    {

    }

    void Update()
    {
        waterMat = gameObject.renderer.materials[0];
        vTexOffset.x = Time.time * fUSpeed;
        vTexOffset.y = Time.time * fVSpeed;
        waterMat.mainTextureOffset = vTexOffset;
    }
}
