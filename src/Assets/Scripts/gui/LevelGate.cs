/*
 * Opens a gate by playing its optional open animation and removing its navmesh obstacle. Unlike
 * LevelDoor, it has no trigger, effect or sound.
 */
using UnityEngine;

public class LevelGate : MonoBehaviour
{
    private Animation   animation_;
    private NavMeshObstacle obstacle_;

    void Awake()
    {
        animation_          = GetComponentInChildren<Animation>();
        obstacle_           = GetComponentInChildren<NavMeshObstacle>();
    }

    void OpenGate()
    {
        if( null != animation_ && null != animation_["open"] )
            animation_.Play( "open" );
        
        // Deactivating the obstacle lets navmesh agents path through the gate.
        obstacle_.gameObject.SetActive( false );
    }
}
