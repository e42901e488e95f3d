/*
 * Forwards a child button's click to its parent cell, and its press, drag and scroll to the object
 * three levels up. A missing receiver is ignored.
 */
using UnityEngine;

public class HistoryMonsterSlotButton : MonoBehaviour
{
    void OnClick()
    {
        transform.parent.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
    void OnPress(bool pressed)
    {
        transform.parent.parent.parent.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }
    void OnDrag(Vector2 delta)
    {
        transform.parent.parent.parent.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }
    void OnScroll(float delta)
    {
        transform.parent.parent.parent.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
    }
}
