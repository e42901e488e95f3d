/*
 * Base class for hazards spawned by GimmickManager. Init stores the regen data, runs the subclass
 * CreateGimmick hook, then sets state to 0. GetGimmickRegenPoint gives subclasses a spawn position
 * at the local player's height: either the fixed start position or a random NavMesh point away
 * from edges. IsInRange defaults to true, so a subclass that does not override it always counts as
 * in range.
 */
using UnityEngine;

public class Gimmick : MonoBehaviour
{
    public virtual void Init( GimmickRegenData data )
    {
        _data   = data;
        CreateGimmick();
        state = 0;
    }

    public virtual void CreateGimmick()
    {   
    }

    //°¡Á¦·Î µýÁ¤µÊ. ³ªÁß¿¡ ÇÃ·¹ÀÌ¾î À§Ä¡ ÃÊ±âÈ­ ½ÃÁ¡, ÇÃ·¹ÀÌ¾î ½ÇÁ¦ À§Ä¡Á¤º¸·Î ºÒ·¯¿Í¾ß ÇÑ´Ù.
    protected Vector3 GetGimmickRegenPoint()
    {
        GameObject player       = LevelManager.instance.GetMyPlayer();

        Vector3 headPos         = player.transform.position;
        Vector3 startPos;
        // Without a start point the search centers on the player; otherwise on _data.pos lifted to
        // the player's height.
        if( _data.startPoint == null )
        {
            startPos            = headPos;
        }
        else
        {
            startPos            = _data.pos;
            startPos.y          = headPos.y;
        }
        Vector3 pos             = new Vector3();

        if(_data.isRandom)
        {
            NavMeshHit nmhit;
            int count = 0;
            float regionDistance = 1.5f;

            // Slow and poison pools want 3 units of clearance from a NavMesh edge, others 1.5.
            if (_data.type == GimmickType.Slow || _data.type == GimmickType.Poison)
                regionDistance = 3.0f;

            bool isNearEdge = true;

            do
            {   
                // Distance 0 samples the whole gimmickRange_ rectangle; otherwise a disc of that
                // radius around startPos.
                if(_data.distance == 0)
                    pos = GetRandomPosition();
                else
                    pos = GetRandomPosition(startPos,_data.distance);
                    
                pos.y = headPos.y;

                count++;

                if (NavMesh.FindClosestEdge(pos, out nmhit, NavMesh.AllAreas))
                {
                    if ((pos - nmhit.position).sqrMagnitude > regionDistance * regionDistance)
                        isNearEdge = false;
                    else
                        isNearEdge = true;
                }
                
                // Clearance shrinks 0.1 per try, capping attempts near 15 (30 for pools) and
                // easing the edge rule; if it reaches zero, the start position is used.
                regionDistance -= 0.1f;
            }
            while (regionDistance > 0 && (!IsInMapSize(pos) || !NavMesh.SamplePosition(pos, out nmhit, 0, 1) || isNearEdge));

            if (regionDistance <= 0)
            {   
                pos = startPos;
            }
        }
        else
        {
            pos     = startPos;
        }

        return pos;
    }

    private Vector3 GetRandomPosition()
    {
        GimmickCreateRange range    = GimmickManager.instance.gimmickRange_;
        Vector3 pos                 = new Vector3();
    
        float randX = UnityEngine.Random.Range(range.minX, range.maxX); 
        float randZ = UnityEngine.Random.Range(range.minZ, range.maxZ); 

        pos = new Vector3(randX, 0f, randZ);

        return pos;
    }

    private Vector3 GetRandomPosition(Vector3 pos_,float dist_)
    {
        Vector2 randVec = UnityEngine.Random.insideUnitCircle;
        Vector3 pos = new Vector3(randVec.x,0,randVec.y);
       
        return pos_ + (pos * dist_);
    }

    private bool IsInMapSize(Vector3 pos)
    {
        GimmickCreateRange range = GimmickManager.instance.gimmickRange_;

        // All four bounds are inclusive.
        return pos.x >= range.minX && pos.x <= range.maxX && pos.z >= range.minZ && pos.z <= range.maxZ;
    }
    protected bool isAudioPlayed_    = false;
	
    public GimmickRegenData _data;

    /// <summary>
    /// 0 after Init; subclasses assign their own values, such as Flame's 1 and 3.
    /// </summary>
    protected int state;
    public GameObject gimmickObj_;

    public virtual bool IsInRange()
    {
        return true;
    }
}
