/*
 * Drops a meteor on a point the gimmick picks: CreateGimmick moves the warning effect there and
 * starts ReadyMeteor, which after warningTime shows the meteor 10 units above the point and sets
 * state 1. Update then drives the stages through state: 1 falls each frame, 2 shows the impact
 * once, and 3 waits to be destroyed. A hit is decided when the meteor reaches the player's current
 * height, by its distance from the player rather than from the target point.
 */
using UnityEngine;
using System.Collections;

public class Meteor : Gimmick
{
	public GameObject hitObj_;
    public GameObject warningEffect_;
    public AudioSource audioSource_;

    GameObject CreateObject(GameObject prefab)
    {
        GameObject obj = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
        obj.transform.parent = this.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = prefab.transform.rotation;
        obj.transform.localScale = prefab.transform.localScale;
        return obj;
    }

    public override void CreateGimmick()
    {
        _data.pos = GetGimmickRegenPoint();
        warningEffect_.transform.position = _data.pos;
        StartCoroutine("ReadyMeteor");
    }

    IEnumerator ReadyMeteor()
    {
        yield return new WaitForSeconds(_data.warningTime);
        FallingMeteor();
        yield break;
    }

    void FallingMeteor()
    {
        gimmickObj_.SetActive(true);
        Vector3 p = _data.pos;
        p.y += 10.0f;
        gimmickObj_.transform.position = p;
        // State 1 makes Update start moving the meteor down.
        state = 1;
    }

    void Update()
    {
        switch (state)
        {
            case 0:
                break;

            case 1:
                UpdatePosition();
                break;

            case 2:
                UpdateHit();
                break;

            default:
                break;
        }
    }

    void UpdatePosition()
    {
        GameObject player = LevelManager.instance.GetMyPlayer();
        
        Vector3 pos = gimmickObj_.transform.position;
        float h;
        Vector3 pos2 = gimmickObj_.transform.position;
        h = pos2.y - player.transform.position.y;
        // Height is measured against the player's y on this frame, so the meteor lands at the
        // player's level.
        if (h <= 0)
        {
            // A squared distance below 2.9 (about 1.7 units) counts as hitting the player; either
            // branch sets state 2.
            if ((gimmickObj_.transform.position - player.transform.position).sqrMagnitude < 2.9f)
            {
                OnHitPlayer();
            }
            else
            {
                OnHitTerrain();
            }
        }
        else
        {
            // The falling sound plays once, when the meteor is within 7.5 units above the player.
            if (isAudioPlayed_ == false && h <= 7.5f)
            {
                isAudioPlayed_ = true;
                AudioManager.PlaySFX(audioSource_);
            }

            // Falls 0.25 units per frame at 60 fps, 15 units per second at any frame rate, so the
            // 10-unit drop takes about 0.67 s.
            pos.y -= 0.25f * Time.deltaTime * 60.0f;

            gimmickObj_.transform.position = pos;
            gimmickObj_.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0.2f, 0));
        }



    }

    void UpdateHit()
    {
        gimmickObj_.SetActive(false);
        NgObject.RemoveAllChildObject(warningEffect_, true);
        hitObj_.SetActive(true);

        Vector3 po = _data.pos;

        hitObj_.transform.position = po;

        // StartCoroutine runs DestroyGimmick up to its first yield at once, setting state 3 before
        // the next Update, so this method runs only once.
        StartCoroutine("DestroyGimmick");
    }

    IEnumerator DestroyGimmick()
    {
        GimmickManager.instance.DestroyGimmick(this);
        state = 3;
        yield return new WaitForSeconds(3.0f);
        Destroy(gameObject);
        yield break;
    }

    void OnHitPlayer()
    {
        state = 2;

        AI ai = LevelManager.instance.GetMyPlayerAI();


        // An invincible player still ends the fall (state is already 2) but takes no hit.
        if (ai._buffManager.IsExistInvincible())
            return;

        ai.HitMeteor();
    }

    void OnHitTerrain()
    {
        state = 2;
    }

}
