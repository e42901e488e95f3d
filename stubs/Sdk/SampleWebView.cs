// Stand-in for the web view plugin's SampleWebView component: keeps its state, loads nothing.
using UnityEngine;

public class SampleWebView : MonoBehaviour
{
    bool loaded;

    public bool IsLoaded()
    {
        return loaded;
    }

    public void Hide()
    {
        loaded = false;
        Debug.Log("[WebView] hide");
    }
}
