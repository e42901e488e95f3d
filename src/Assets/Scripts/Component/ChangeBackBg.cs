/*
 * On enable, moves the texture under this object and shows the dungeon world map for the theme of
 * the player's current stage. The theme is clamped to the 1 to 6 range, and the texture is loaded
 * only when its name differs from the previous one.
 */
using UnityEngine;

public class ChangeBackBg : MonoBehaviour
{
    public UITexture _tex;
    private string _texName = string.Empty;

    private void OnEnable()
    {
        if (_tex == null)
        {
            Debug.LogError("ChangeBackBg::OnEnable()__tex = null");
            return;
        }

        _tex.transform.parent = transform;

        // Example: a theme of 8 becomes map_6, and a theme of 0 or below becomes map_1.
        int theme = (int)CommonUtil.GetStageTheme(FriendManager.myData.stage);
        if (theme > 6)
        {
            theme = Mathf.Min(theme, 6);
        }
        else if (theme <= 0)
        {
            theme = Mathf.Max(theme, 1);
        }

        string texName = string.Format("downloadUI/dungeonworld/map_{0}.png", theme);
        // The cached name skips reloading when the theme has not changed between enables.
        if (!string.Equals(_texName, texName))
        {
            _texName = texName;
            Texture texture = AssetBundleLoader.Load<Texture>(texName);
            _tex.mainTexture = texture;
        }
    }
}
