/*
 * Schedules, spawns and tracks hazard gimmicks, and applies their effects to the local player.
 * AddGimmickList starts AddGimmickRoutine, which after a delay either spawns a one-shot gimmick or
 * runs waves through CreateGimmicks. The waves continue until the player dies or the wave limit is
 * reached. CreateGimmick loads the prefab for the data's type, initializes it and lists it. Gift
 * and awake boxes are configured by message and count as finished at once. When finished non-loop
 * gimmicks reach the round's total, the list is cleared and LevelRoundData regenerates. Update
 * scans the list each frame to slow or damage the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GimmickManager : MonoBehaviour 
{
    public static GimmickManager instance;

    /// <summary>
    /// Live gimmicks that Update checks for range.
    /// </summary>
    private List<Gimmick> GimmickList_;
    public GimmickCreateRange gimmickRange_;
    /// <summary>
    /// Non-loop gimmicks finished since the last Reset.
    /// </summary>
    private int gimmickCnt_;

    /// <summary>
    /// Damage timers; they are not reset when the player leaves, so partial time carries to the
    /// next entry.
    /// </summary>
    private float poisonStayTime = 0;
    private float flameStayTime  = 0;
    
    void Awake()
    {
        instance = this;

        //À×Å©ÃÊ±âÈ­
        GimmickList_ = new List<Gimmick>();
        GimmickList_.Clear();

        // Overwrites any inspector values with a 40 by 40 square that Gimmick uses for random
        // placement and bounds checks.
        gimmickRange_.maxX = 20;
        gimmickRange_.maxZ = 20;
        gimmickRange_.minX = -20;
        gimmickRange_.minZ = -20;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Reset()
    {
        gimmickCnt_ = 0;
        GimmickList_.Clear();
    }
    public void DestroyGimmick(Gimmick gimmick)
    {
        // Unlisted gimmicks, including ones dropped by Reset, return early and are not counted
        // twice.
        if( !GimmickList_.Remove( gimmick ) ) {
            return;
        }
        DestroyGimmick( gimmick._data );
    }
    
    public void DestroyGimmick(GimmickRegenData data)
    {       
        if(!data.isLoop)
            gimmickCnt_++;

        // The check runs for loop gimmicks too. With a total of 3, the third finished non-loop
        // gimmick resets and regenerates.
        if(gimmickCnt_ >= LevelRoundData.instance.GetNonLoopGimmickCount())
        {
            // Reset also empties the list, so gimmicks still alive drop out of Update's checks.
            Reset();
            LevelRoundData.instance.RegenNonLoopGimmick();            
        }
    }
    
    IEnumerator CreateGimmicks(GimmickRegenData data)
    {
        Vector3 playerPos = LevelManager.instance.GetMyPlayerAI().GetPosition();
        
        if( data.endPoint != null && data.endPoint.Count > 0 )
        {
            // startPoint and endPoint are parallel lists; one index picks both ends, so endPoint
            // needs at least as many entries.
            int index = UnityEngine.Random.Range( 0, data.startPoint.Count );
            GameObject start    = LevelRoundData.instance.GetGimmickPoint( data.startPoint[ index ] );
            GameObject end      = LevelRoundData.instance.GetGimmickPoint( data.endPoint[ index ] );
            Vector3 startPos    = start.transform.position;
            Vector3 endPos      = end.transform.position;
            Vector3 currentPos  = startPos;
            Vector3 direction   = endPos - startPos;

            // Spawns along the segment every distance units. For length 10 and distance 3, spawns
            // happen at 0, 3, 6 and 9, since 81 < 100 and 144 does not qualify.
            while( direction.sqrMagnitude > ( currentPos - startPos ).sqrMagnitude )
            {
                // Each spawn gets its own copy, so setting pos leaves the template unchanged.
                GimmickRegenData newData    = (GimmickRegenData)data.Clone();
                newData.pos                 = currentPos;
                newData.pos.y               = playerPos.y;
                CreateGimmick( newData );

                currentPos += direction.normalized * newData.distance;
                yield return new WaitForSeconds( CommonUtil.GetRandomValue( newData.intervalTime ) );
            }
        }
        else if( data.maxCount >= 1 )
        {
            int count           = 0;
            GameObject point    = LevelRoundData.instance.GetGimmickPoint( data.startPoint );
            while( count < data.maxCount )
            {
                GimmickRegenData newData    = (GimmickRegenData)data.Clone();
                if( point != null )
                {
                    newData.pos         = point.transform.position;
                    newData.pos.y       = playerPos.y;
                    CreateGimmick( newData );
                }
                else
                {
                    CreateGimmick( newData );
                }

                ++count;
                // No wait follows the last spawn; maxCount 3 gives two waits.
                if( count < data.maxCount )
                {
					yield return new WaitForSeconds( CommonUtil.GetRandomValue( data.intervalTime ) );
                }
            }
        }
        else
        {
            // This branch writes pos into the caller's data itself rather than a clone.
            GameObject point        = LevelRoundData.instance.GetGimmickPoint( data.startPoint );
            if( point != null )
            {
                data.pos            = point.transform.position;
                data.pos.y          = playerPos.y;
            }
            CreateGimmick( data );
        }
	}

	public void CreateGimmick( GimmickRegenData data )
    {
        if (data.type == GimmickType.Meteor)
        {
            GameObject obj = AssetBundleLoader.Load("etc/Meteor.prefab", typeof(GameObject)) as GameObject;
			GameObject meteor = GameObject.Instantiate((Object)obj) as GameObject;
            Meteor meteorObj = meteor.GetComponent<Meteor>();
            meteorObj.Init(data);

            GimmickList_.Add(meteorObj);
        }
        else if (data.type == GimmickType.Waterspout)
        {
            GameObject obj = AssetBundleLoader.Load("etc/WaterSpout.prefab", typeof(GameObject)) as GameObject;
			GameObject waterspout = GameObject.Instantiate((Object)obj) as GameObject;
			Waterspout waterSpoutComp = waterspout.GetComponent<Waterspout>();
            waterSpoutComp.Init(data);

            GimmickList_.Add(waterSpoutComp);
        }
        else if (data.type == GimmickType.Slow)
        {
            GameObject obj = AssetBundleLoader.Load("etc/SlowPool.prefab", typeof(GameObject)) as GameObject;
			GameObject slowPool = GameObject.Instantiate((Object)obj) as GameObject;
			SlowPool slowPoolComp = slowPool.GetComponent<SlowPool>();
            slowPoolComp.Init(data);
            
            GimmickList_.Add(slowPoolComp);
        }
        else if (data.type == GimmickType.Poison)
        {
            GameObject obj = AssetBundleLoader.Load("etc/PoisonPool.prefab", typeof(GameObject)) as GameObject;
			GameObject pool = GameObject.Instantiate((Object)obj) as GameObject;
			PoisonPool poison = pool.GetComponent<PoisonPool>();            
            poison.Init(data);
            
            GimmickList_.Add(poison);
        }
        else if (data.type == GimmickType.Flame)
        {
            GameObject obj = AssetBundleLoader.Load("etc/Flame.prefab", typeof(GameObject)) as GameObject;
			GameObject flame = GameObject.Instantiate((Object)obj) as GameObject;
            Flame fireObj = flame.GetComponent<Flame>();
            fireObj.Init(data);

            GimmickList_.Add(fireObj);
        }
        else if (data.type == GimmickType.GiftBox)
        {
            GameObject obj      = AssetBundleLoader.Load("item/DroppedBox2.prefab", typeof(GameObject)) as GameObject;
            GameObject gObj     = GameObject.Instantiate((Object)obj) as GameObject;
            gObj.transform.position = data.pos;
            // SetStartPosition must come before SetDestination; with start equal to destination
            // the box hops in place.
            gObj.SendMessage("SetStartPosition"     , data.pos);
            gObj.SendMessage("SetDestination"       , data.pos);

            // Boxes are not listed, so they count as finished right away.
            DestroyGimmick(data);
        }
		else if (data.type == GimmickType.AwakeBox)
		{
			GameObject obj = AssetBundleLoader.Load("item/AwakeBox.prefab", typeof(GameObject)) as GameObject;
			GameObject gObj = GameObject.Instantiate((Object)obj) as GameObject;
			gObj.transform.position = data.pos;
			gObj.SendMessage("SetStartPosition", data.pos);
			gObj.SendMessage("SetDestination", data.pos);
            gObj.SendMessage("SetAwakeBox", true);
            DestroyGimmick(data);
		}
	}


	IEnumerator AddGimmickRoutine(GimmickRegenData data)
    {
        yield return new WaitForSeconds(CommonUtil.GetRandomValue( data.regenDelay ) );

        if(!data.isLoop)//ÇÑ¹ø¸¸ »ý¼ºµÇ´Â ±â¹Í
        {
            if( data.startPoint != null )
            {
                GameObject point= LevelRoundData.instance.GetGimmickPoint( data.startPoint );
                if( point != null )
                {
                    data.pos    = point.transform.position;
                }
            }

            CreateGimmick(data);
        }
        else//ÁÖ±âÀûÀ¸·Î »ý¼ºµÇ´Â ±â¹Í..
        {
            int waveCnt = 0;
            while( !LevelManager.instance.GetMyPlayerAI().IsDead() )
            {
                // Waits for the whole wave. The string form lets DestroyAllGimmick stop it by
                // name.
                yield return StartCoroutine( "CreateGimmicks", data );
                // waveCount 0 or less repeats until death; waveCount 2 stops after the second wave
                // and skips its cooldown.
                if( data.waveCount > 0 )
                {
                    if( ++waveCnt >= data.waveCount )
                    {
                        break;
                    }
                }
                yield return new WaitForSeconds(CommonUtil.GetRandomValue( data.waveCooltime ) );
            }
		}
    }

    public List<Gimmick> GetGimmickList()
    {
        return GimmickList_;
    }

    public void AddGimmickList(GimmickRegenData data)
    {
        // Started by name so StopCoroutine("AddGimmickRoutine") can end it; the string overload
        // carries one argument.
        StartCoroutine("AddGimmickRoutine", data);
    }

    /// <summary>
    /// Stops scheduling and empties the list, but gimmick objects already spawned are not destroyed
    /// here.
    /// </summary>
    public void DestroyAllGimmick()
    {
        Reset();
        StopCoroutine("AddGimmickRoutine");
        StopCoroutine("CreateGimmicks");
    }

    void Update()
    {
        bool isSlow         = false;
        bool isPoison       = false;
        bool isFlame        = false;        

        AI myAi = LevelManager.instance.GetMyPlayerAI();
        
        if(myAi == null)
            return;

        // While invincible nothing is applied, and move_speed keeps its last value.
        if(myAi._buffManager.IsExistInvincible())
            return;

        // Once a type's flag is set, later gimmicks of that type skip IsInRange.
        foreach(Gimmick g in GimmickList_)
        {
            if(g._data.type == GimmickType.Slow && !isSlow)
            {
                if(g.IsInRange() == true)
                    isSlow = true;

            }
            else if (g._data.type == GimmickType.Poison && !isPoison)
            {
                if(g.IsInRange() == true)
                    isPoison = true;

            }
            else if (g._data.type == GimmickType.Flame && !isFlame)
            {
                if(g.IsInRange() == true)
                    isFlame = true;

            }

        }
        if(isSlow)
        {
            // Written every frame the player is not invincible.
            myAi.status.move_speed = 0.6f;
        }
        else
        {
            myAi.status.move_speed = 1f;
        }
        myAi.ResetSpeed();

        
        if(isPoison)
        {
            // Ticks at 0.5 s and then every 0.5 s, so 1.2 s in poison costs about 3 HP, and the
            // same time in flame about 5.
            poisonStayTime += Time.deltaTime;
            if(poisonStayTime >= 0.5f)
            {
                myAi.AddHP(-1.5f, false);
                poisonStayTime = 0f;
            }
        }
        if(isFlame)
        {
            flameStayTime += Time.deltaTime;
            if(flameStayTime >= 0.5f)
            {
                myAi.AddHP(-2.5f, false);
                flameStayTime = 0f;
            }
        }
    }


} //class GimmickManager
