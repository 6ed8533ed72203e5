/*
 * Hides its GameObject at start when the setup quality value is at or below activeQulity.
 */
using UnityEngine;

namespace NORDEREN
{
public class ActiveByQuality : MonoBehaviour
{
    public int activeQulity = 1;

	// Use this for initialization
	void Start ()
    {
        if (PersistentSingleton<GameManager>.Instance.setup.quality <= activeQulity)
        {
            gameObject.SetActive(false);
        }
    }
}
}
