/*
 * Shows `unlockObj` when `setLock` gets true, and `lockObj` when it gets false.
 */
using UnityEngine;

public class AnimalDepotLevelItem : MonoBehaviour {

    public int levelID;

    public GameObject unlockObj;
    public GameObject lockObj;

    public void setLock(bool isLock)
    {
        unlockObj.SetActive(isLock);
        lockObj.SetActive(!isLock);
    }

}
