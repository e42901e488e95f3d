/*
 * Bobs this transform vertically about its parent with a sine wave whose height fades to zero over
 * _length seconds after DoShake.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    bool _doUpdate = false;
    float _elpasedTime = 0;

    public float _freqency = 50;
    public float _amplify = 1f;
    public float _length = 1f;

    void Update()
    {
        if (!_doUpdate)
            return;

        _elpasedTime += Time.deltaTime;

        // Lerp clamps, so amp falls linearly to 0 at _length; with _length 1, amp is 0.5 after 0.5
        // s.
        float amp = Mathf.Lerp(1, 0, _elpasedTime * (1 / _length));

        float y = Mathf.Sin(_elpasedTime * _freqency) * (_amplify * amp);

        transform.position = transform.parent.position + new Vector3(0, y, 0);


        if (y == 0)
            _doUpdate = false;
    }

    public void DoShake()
    {
        _doUpdate = true;
        _elpasedTime = 0;
    }
}
