/*
 * Each time this component is enabled, it hides every object in the four mode arrays and then
 * shows only the array that matches SharedData.GetGameMode(). Hell mode shares the stage objects.
 */
using UnityEngine;

public class ActivateByGameMode : MonoBehaviour
{
    public GameObject[] stageModeObject;
    public GameObject[] survivorModeObject;
    public GameObject[] pvpModeObject;
    public GameObject[] BossModeObject;	

    void OnEnable()
    {
        InactiveAll();

        // The switch has no default branch, so any other mode leaves every listed object hidden.
        switch (SharedData.GetGameMode())
        {
            case GameMode.Stage:
            case GameMode.Hell:
                {
                    // No entry is null-checked here or in InactiveAll, so every slot of every
                    // array must be assigned.
                    for (int i = 0; i < stageModeObject.Length; i++)
                    {
                        stageModeObject[i].SetActive(true);
                    }

                    break;
                }
            case GameMode.Survivor:
                {
                    for (int i = 0; i < survivorModeObject.Length; i++)
                    {
                        survivorModeObject[i].SetActive(true);
                    }

                    break;
                }
            case GameMode.PvP:
                {
                    for (int i = 0; i < pvpModeObject.Length; i++)
                    {
                        pvpModeObject[i].SetActive(true);
                    }

                    break;
                }
            case GameMode.Boss:
                {
                    for (int i = 0; i < BossModeObject.Length; i++)
                    {
                        BossModeObject[i].SetActive(true);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Runs first on every enable, so objects shown for an earlier mode are hidden before the new
    /// mode's set is turned on.
    /// </summary>
    void InactiveAll()
    {
        for (int i = 0; i < stageModeObject.Length; i++)
        {
            stageModeObject[i].SetActive(false);
        }

        for (int i = 0; i < survivorModeObject.Length; i++)
        {
            survivorModeObject[i].SetActive(false);
        }

        for (int i = 0; i < pvpModeObject.Length; i++)
        {
            pvpModeObject[i].SetActive(false);
        }

        for (int i = 0; i < BossModeObject.Length; i++)
        {
            BossModeObject[i].SetActive(false);
        }
    }
}
