/*
 * Acts as a touch target over a character slot, placed at a given position and forwarding press
 * and drag messages to that slot.
 */
using UnityEngine;

public class CharacterDragUI : MonoBehaviour {
    
    CharacterSlotBase targetSlot = null;

    public void SetDragSlot(CharacterSlotBase slot, Vector3 pos)
    {
        targetSlot = slot;
        gameObject.SetActive(true);
        transform.position = pos;
        // The world position is set first, then z is moved 2 local units in local space.
        Vector3 localPos = transform.localPosition;
        localPos.z -= 2;
        transform.localPosition = localPos;
    }

    void OnPress(bool pressed)
    {
        // Relies on SetDragSlot having run first, since targetSlot starts as null.
        targetSlot.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }

    void OnDrag(Vector2 delta)
    {
        targetSlot.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }
}
