/*
 * Controls a level exit door. It starts with its trigger collider off, and OpenDoor later enables
 * the child triggers, plays the open animation and effect, and removes the navmesh obstacle.
 * SetAsEntrance instead shows the door already open without enabling anything.
 */
using UnityEngine;

public class LevelDoor : MonoBehaviour
{
    private BoxCollider         collider_;
    private CustomEffectComponent effect_;
    private Animation           animation_;
    private NavMeshObstacle     obstacle_;

    void Awake()
    {
        collider_                       = GetComponentInChildren<BoxCollider>();
        // The collider stays off until OpenDoor, so the door cannot be used early.
        collider_.enabled               = false;

        effect_                         = GetComponentInChildren<CustomEffectComponent>();
        var pos                         = effect_.transform.localPosition;
        pos.y                           = 0.2f;
        effect_.transform.localPosition = pos;
        animation_                      = GetComponentInChildren<Animation>();
        obstacle_                       = GetComponentInChildren<NavMeshObstacle>();
    }

    void OpenDoor()
    {
        // This reaches Enable on child components such as LevelDoorTrigger, which arms the level
        // change.
        BroadcastMessage( "Enable" );
        AudioManager.PlaySFX( "entrance" );
        
        collider_.enabled       = true;
        if( null != animation_ && null != animation_["open"] )
            animation_.Play( "open" );
        
        // Deactivating the obstacle lets navmesh agents walk through the open doorway.
        obstacle_.gameObject.SetActive( false );
        effect_.Play();
    }

    void SetAsEntrance()
    {
        if( null != animation_ )
        {
            var animState   = animation_["open"];
            if( null != animState )
            {
                animation_.Play( "open" );
                // Moving the time to the clip's length shows the final open pose at once. Next,
                // the default clip is also set to its end.
                animState.time  = animState.length;
            }

            animState       = animation_[animation_.clip.name];
            animState.time  = animState.length;
        }
    }
}
