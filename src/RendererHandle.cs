/*
 * At start, applies the chosen sorting layer and order to this object's Renderer.
 */
using UnityEngine;

public class RendererHandle : MonoBehaviour
{
	public int order;

	public string layerName;

	// Use this for initialization
	void Start ()
	{
		GetComponent<Renderer>().sortingLayerName = layerName;
		GetComponent<Renderer>().sortingOrder = order;
	}
}
