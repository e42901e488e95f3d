/*
 * Flame hazard that burns the local player standing near it. ReadyGimmick sets state 1 after 0.5 s
 * and, at 6 s, hides the visual, unregisters from GimmickManager and sets state 3. The object is
 * then destroyed 3 s later. GimmickManager.Update polls IsInRange to apply flame damage.
 */
using UnityEngine;
using System.Collections;


public class Flame : Gimmick
{
    public AudioSource audioSource_;

    private GameObject CreateObject( GameObject prefab )
    {
        GameObject go       = Spawner.Spawn( prefab, Vector3.zero, Quaternion.identity );
        go.transform.parent = this.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = prefab.transform.rotation;
        go.transform.localScale    = prefab.transform.localScale;

        return go;
    }

    public override void CreateGimmick()
    {
        _data.pos               = GetGimmickRegenPoint();


		gimmickObj_.transform.position = _data.pos;
        StartCoroutine("ReadyGimmick");
    }

    IEnumerator ReadyGimmick()
    {
        yield return new WaitForSeconds(0.5f);
        state = 1;
        yield return new WaitForSeconds(5.5f);
        StartCoroutine(DestroyGimmick());
    }

    public override bool IsInRange()
    {
        if(state == 3)
        {
            return false;
        }

        AI player    = LevelManager.instance.GetMyPlayerAI();
        // A squared distance under 2 means within about 1.41 units; states 0 and 1 both count.
        return (player.GetPosition() - _data.pos).sqrMagnitude < 2;
    }

    IEnumerator DestroyGimmick()
    {
        gimmickObj_.SetActive(false);
        
        GimmickManager.instance.DestroyGimmick(this);

        state = 3;


        yield return new WaitForSeconds(3);

        Destroy(gameObject);
    }
}
