/*
 * Drives the closing part of an enchant effect. Enabling the object shows the left and right
 * effects and rewinds their tweens. onFinishEnchantingEffect spawns the finish effect under the
 * anchor, notifies the receiver, then runs a one-second sequence that hides the side effects,
 * deactivates this object and sends the final message. Both messages go through SendMessage by
 * configured method name and are skipped when that name is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnchantEffectEventReceiver : MonoBehaviour
{
    public Object _prefabFinishEffect;

    public GameObject _effectAnchor;

    public GameObject _finishEventReciver;

    public string _eventMethodName;

    public GameObject _leftEffect;

    public GameObject _rightEffect;

    /// <summary>
    /// Fraction of the one-second sequence that passes before the side effects hide; the
    /// inspector's 0–1 range keeps the second wait non-negative.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float _leftRightDisappear = 0.3f;

    public string _methodWhenFinishEffectShot;

    private void OnEnable()
    {
        if (_leftEffect != null)
        {
            _leftEffect.SetActive(true);
        }
        if (_rightEffect != null)
        {
            _rightEffect.SetActive(true);
        }
        this.ResetTween();
    }

    private void ResetTween()
    {
        TweenPosition[] left = _leftEffect.GetComponentsInChildren<TweenPosition>(true);
        TweenPosition[] right = _rightEffect.GetComponentsInChildren<TweenPosition>(true);
        CommonUtil.ResetTweens(left, true);
        CommonUtil.ResetTweens(right, true);
    }

    private void onFinishEnchantingEffect()
    {
        // The finish effect is spawned at scale 1.3 on the "2D Effect 1" layer, centered on the
        // anchor.
        var effectObj = Instantiate(_prefabFinishEffect) as GameObject;
        effectObj.layer = LayerMask.NameToLayer("2D Effect 1");
        effectObj.transform.parent = _effectAnchor.transform;

        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localRotation = Quaternion.identity;
        effectObj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

        if (!string.IsNullOrEmpty(_methodWhenFinishEffectShot))
        {
            _finishEventReciver.SendMessage(_methodWhenFinishEffectShot, SendMessageOptions.DontRequireReceiver);
        }

        StartCoroutine(coroutineRunEnchant());
    }

    private IEnumerator coroutineRunEnchant()
    {
        yield return new WaitForSeconds(_leftRightDisappear);
        if (_leftEffect!=null)
        {
            _leftEffect.SetActive(false);
        }
        if (_rightEffect != null)
        {
            _rightEffect.SetActive(false);
        }
        // Waits out the remainder so the whole sequence lasts one second. With 0.3, the side
        // effects hide at 0.3 s and the object deactivates at 1.0 s.
        yield return new WaitForSeconds(1f - _leftRightDisappear);
        gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(_eventMethodName))
        {
            _finishEventReciver.SendMessage(_eventMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
