/*
 * Shows one atlas sprite through a UITexture. spriteName is a format string filled with the grade,
 * so a pattern such as "fx_{0}" with grade 3 selects "fx_3". The atlas texture is assigned, and
 * uvRect is set to that sprite's outer rectangle converted to 0-to-1 texture coordinates.
 */
using UnityEngine;

public class LobbyCharacterBackgroundFX : MonoBehaviour
{
    public UIAtlas atlas;
    public string spriteName;
    private UITexture texture_;

    public void Show(int grade)
    {
        if (null == texture_)
        {
            // The UITexture is looked up on the first Show and cached for later calls.
            texture_ = GetComponent<UITexture>();
        }

        int height = atlas.texture.height;
        int width = atlas.texture.width;
        UIAtlas.Sprite sprite = atlas.GetSprite(string.Format(spriteName, grade));
        texture_.mainTexture = atlas.texture;
        texture_.uvRect = NGUIMath.ConvertToTexCoords(sprite.outer, width, height);
    }
}
