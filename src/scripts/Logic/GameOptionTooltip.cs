/*
 * Shows a localized tooltip for an option entry when clicked, placed just below the entry's
 * parent. Press, drag and scroll events are passed on to the parent so it still receives them.
 */
using UnityEngine;

public class GameOptionTooltip : MonoBehaviour
{
    public int index = 0;

    void Start()
    {

    }

    void OnClick()
    {
        // The parent's local position is expressed in the grandparent's space, which is why it is
        // converted with parent.parent at the TransformPoint step.
        Vector3 worldPos = transform.parent.localPosition;

        worldPos.y = worldPos.y - 10f;
        if (index == 7)
        {
            // For example, a local y of 100 becomes 90, or 125 when index is 7.
            worldPos.y = worldPos.y + 35f;
        }
        worldPos = transform.parent.parent.TransformPoint(worldPos);
        // The text key is "OPTION" followed by the index, for example OPTION7.
        TooltipUI.Show(Localization.Localize("OPTION" + index), string.Empty, worldPos.x, worldPos.y);
    }

    void OnPress(bool pressed)
    {
        transform.parent.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }

    void OnDrag(Vector2 delta)
    {
        transform.parent.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    void OnScroll(float delta)
    {
        transform.parent.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
    }
}
