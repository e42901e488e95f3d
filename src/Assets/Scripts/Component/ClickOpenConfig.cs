/*
 * Opens the config screen through ConfigUI.instance whenever this object receives OnClick.
 */
using UnityEngine;

public class ClickOpenConfig : MonoBehaviour
{
    private void OnClick()
    {
        ConfigUI.instance.Show();
    }
}
