/*
 * Every frame, feeds a fresh random value and the clamped distortion into this sprite's own
 * material copy, and destroys that copy with the object.
 */
using UnityEngine;


public class SpriteNoise : MonoBehaviour
{
    private Material _material;

    public float randomValue = 0.1f;
    public float distortion = 0.0f;

    void Start()
    {
        _material = GetComponent<SpriteRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // Distortion set in the Inspector is pulled back into -1 to 1 before the material sees it.
        distortion = Mathf.Clamp(distortion, -1.0f, 1.0f);
        randomValue = Random.Range(-1.0f, 1.0f);
        _material.SetFloat("_RandomValue", randomValue);
        _material.SetFloat("_Distortion", distortion);
    }

    // The material is this object's own copy, made by reading .material in Start.
    void OnDestroy()
    {
        Destroy(_material);
    }
}
