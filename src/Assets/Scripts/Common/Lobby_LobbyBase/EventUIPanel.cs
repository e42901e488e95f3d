/*
 * Hides every object in halloweenObject once, when the component starts.
 */
using UnityEngine;

public class EventUIPanel : MonoBehaviour
{
    public GameObject[] halloweenObject;

    void Start()
    {
        for (int i = 0; i < halloweenObject.Length; i++)
        {
            halloweenObject[i].SetActive(false);
        }
    }
}
