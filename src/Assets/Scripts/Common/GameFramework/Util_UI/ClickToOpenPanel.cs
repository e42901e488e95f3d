/*
 * Shows one set of GameObjects and hides another. Run hides every non-null entry of
 * closeObjectList and then shows each entry of openObjectList, and RunReverse does the same with
 * the two lists swapped. A click calls Run only when the object has no checkbox component; a
 * checkbox triggers it through OnActivate(true) instead.
 */
using UnityEngine;

public class ClickToOpenPanel : MonoBehaviour
{
    public GameObject[] openObjectList;
    public GameObject[] closeObjectList;
    public bool lockOnGuestMode;

    void OnClick()
    {
        // With either checkbox component present, clicks are ignored here, so the panel opens only
        // when the checkbox reports itself active.
        if (null == GetComponent<UICheckbox>() && null == GetComponent<UICustomCheckbox>())
        {
            Run();
        }
    }

    void OnActivate(bool isActive)
    {
        if (isActive)
        {
            Run();
        }
    }

    public void Run(object param = null)
    {
        // Closing runs before opening, so an object listed in both arrays ends up active.
        foreach (GameObject closeObject in closeObjectList)
        {
            if (null == closeObject) continue;

            closeObject.SetActive(false);
        }

        foreach (GameObject openObject in openObjectList)
        {
            if (null == openObject) continue;
            
            openObject.SetActive(true);
            
            // OnVisible is sent only when param is non-null and its ToString() is non-empty;
            // objects without a receiver ignore it.
            if (param != null && string.Empty != param.ToString())
            {
                openObject.SendMessage("OnVisible", param, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void RunReverse(object param = null)
    {
        foreach (GameObject openObject in openObjectList)
        {
            if (null == openObject) continue;

            openObject.SetActive(false);
        }

        foreach (GameObject closeObject in closeObjectList)
        {
            if (null == closeObject) continue;

            closeObject.SetActive(true);

            if (param != null && string.Empty != param.ToString())
            {
                closeObject.SendMessage("OnVisible", param, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
