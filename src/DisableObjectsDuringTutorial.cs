/*
 * When Setup is called and the save data marks a first-time open, deactivates every object in
 * disableList; otherwise it leaves them unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableObjectsDuringTutorial : MonoBehaviour
{
    public List<GameObject> disableList;

    public void Setup()
    {
        if (SaveManager.instance.saveData.firstTimeOpen)
        {
            for (int i = 0; i < disableList.Count; i++)
            {
                disableList[i].SetActive(false);
            }
        }
    }
}
