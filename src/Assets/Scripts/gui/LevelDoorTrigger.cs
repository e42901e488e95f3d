/*
 * Advances to the next level once, when the local player touches this trigger after the door has
 * enabled it.
 */
using UnityEngine;

public class LevelDoorTrigger : MonoBehaviour
{
    private bool    isEnabled_;

    void OnTriggerEnter( Collider other )
    {
        if( isEnabled_ && other.gameObject == LevelManager.instance.GetMyPlayer() )
        {
            // Cleared before NextLevel so repeated trigger calls cannot advance twice.
            isEnabled_              = false;
            LevelManager.instance.NextLevel();
        }
    }

    /// <summary>
    /// Also fires for a player who is already inside the trigger when Enable arrives.
    /// </summary>
    void OnTriggerStay( Collider other )
    {
        OnTriggerEnter( other );
    }

    void Enable()
    {
        isEnabled_  = true;
    }
}
