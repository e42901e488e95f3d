/*
 * A poison pool that grows from radius 0.6 to about 2.0 over its first three seconds, then holds
 * its size, and removes itself after six seconds. IsInRange tests the player's distance to the
 * pool centre against the current radius.
 */
using UnityEngine;
using System.Collections;

public class PoisonPool : Gimmick
{
    public AudioSource audioSource_;
    private float remainTime;
    private float radius = 0.6f;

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

        gimmickObj_.transform.position = _data.pos;

        remainTime = 0;
    }
    void Update()
    {
        remainTime += Time.deltaTime;

        if (state == (int)GimmickState.enabled)
        {
            // After 3 seconds the state moves to operating, which stops the growth below.
            if (remainTime >= 3)
            {
                state = (int)GimmickState.operating;
            }

            // Linear growth, e.g. 1.5 s gives 0.6 + 0.5 × 1.4 = 1.3; the same value scales the
            // object on x and z.
            radius = 0.6f + (remainTime / 3.0f) * 1.4f;
            gimmickObj_.transform.localScale = new Vector3(radius, 1, radius);
        }

        if (state != (int)GimmickState.destroy)
        {
            // DestroyGimmick sets the destroy state before its first yield, so it is started only
            // once.
            if (remainTime > 6)
            {
                StartCoroutine("DestroyGimmick");
            }
        }
    }

    public override bool IsInRange()
    {
        if (state == (int)GimmickState.destroy)
        {
            return false;
        }

        AI ai = LevelManager.instance.GetMyPlayerAI();
        return (ai.GetPosition() - _data.pos).sqrMagnitude < (radius * radius);
    }

    IEnumerator DestroyGimmick()
    {
        remainTime = 0;
        GimmickManager.instance.DestroyGimmick(this);
        state = (int)GimmickState.destroy;
        yield return new WaitForSeconds(3.0f);
        Destroy(gameObject);
        yield break;
    }
}
