/*
 * Holds hand-placed level data for mobs: patrol routes, link groups and key monsters. Static
 * lookups read it through the single live instance and return null while no LevelData is loaded.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MobPatrolData
{
    public GameObject       mob;
    public Transform[]      positions;
}

[System.Serializable]
public class MobLinkData
{
    public GameObject       mob;
    public GameObject[]     linkedMobs;
    /// <summary>
    /// All links a mob to its owner and its siblings, and Single links only from the owner. Any
    /// other type links a listed mob back to the owner alone.
    /// </summary>
    public MobLinkType      linkType    = MobLinkType.All;
}

public class LevelData : MonoBehaviour
{
    public MobPatrolData[]      mobPatrolList;
    public MobLinkData[]        mobLinkList;

	public GameObject[]			keyMonsterList;

    private static LevelData instance;

	void Awake ()
    {
        instance = this;
	}

    void OnDestroy()
    {
        instance = null;
    }

    public static Transform[] GetPatrolData( GameObject mob )
    {
        if( null == instance )
            return null;

        // Returns the positions of the first entry whose mob matches; later entries for the same
        // mob are never reached.
        for( int i = 0; i < instance.mobPatrolList.Length; ++i )
        {
            if( instance.mobPatrolList[i].mob == mob )
                return instance.mobPatrolList[i].positions;
        }
        return null;
    }

    /// <summary>
    /// Collects, across all entries, every mob linked to the given one; the same mob may appear
    /// more than once. For example, with the entry {A, [B, C], All}, GetLinkData(A) gives [B, C]
    /// and GetLinkData(B) gives [A, C].
    /// </summary>
    public static GameObject[] GetLinkData( GameObject mob )
    {
        if( null == instance )
            return null;

        var arList          = new ArrayList();
        for( int i = 0; i < instance.mobLinkList.Length; ++i )
        {
            if( instance.mobLinkList[i].mob == mob )
            {
                arList.AddRange( instance.mobLinkList[i].linkedMobs );
            }
            else if( instance.mobLinkList[i].linkType != MobLinkType.Single )
            {
                // A mob that is not this entry's owner counts only if it appears in linkedMobs.
                int linkIndex   = System.Array.IndexOf( instance.mobLinkList[i].linkedMobs, mob );
                if( -1 == linkIndex )
                    continue;

                arList.Add( instance.mobLinkList[i].mob );

                if( instance.mobLinkList[i].linkType == MobLinkType.All )
                {
                    foreach( var e in instance.mobLinkList[i].linkedMobs )
                        if( e != mob )
                            arList.Add( e );
                }
            }
        }
        return arList.ToArray( typeof( GameObject ) ) as GameObject[];
    }

	public static GameObject[] GetKeyMonsterList( )
	{
		return instance.keyMonsterList;
	}
}
