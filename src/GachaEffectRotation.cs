using UnityEngine;

public class GachaEffectRotation : MonoBehaviour
{

	public Vector3 speed;


	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// speed is degrees per second on each axis, independent of frame rate.
		gameObject.transform.Rotate(speed * Time.deltaTime);
	}
}
