/*
 * A comic-style loading panel. On enable it sets a dark brown camera background and tiles copies
 * of the background prefab. It then shows the two images of a random set from A to D, and swaps in
 * a waiting text sprite for PvP unless the next level is lobby_main.
 */
using UnityEngine;

public class LoadingPanelToon : LoadingPanelBase
{
    public GameObject prefabToonBG;
    public UITexture textureToon1;
    public UITexture textureToon2;

    private void OnEnable()
    {
        camera_.backgroundColor = new Color(0.106f, 0.051f, 0.012f);
        CreateBG();

        // Random.Range(1, 5) yields 1 to 4, which gives offsets 0 to 3 and letters A to D. For
        // example, 3 gives 'C', so C_01.png and C_02.png are loaded.
        char toonSet = (char)('A' + (Random.Range(1, 5) - 1));
        CommonUtil.SetTexture(textureToon1, LoadingMain.LoadTexture("ui/loading/" + toonSet + "_01.png"));
        CommonUtil.SetTexture(textureToon2, LoadingMain.LoadTexture("ui/loading/" + toonSet + "_02.png"));

        if (SharedData.GetGameMode() == GameMode.PvP && _nextLevelName != "lobby_main")
        {
            CommonUtil.SetSprite(textSprite_Waiting, "loding_text_03", 1f, true);
        }
    }

    private void CreateBG()
    {
        // The count is the number of 85-unit rows that fit the screen height, plus two. For
        // example, a height of 1080 gives 12 + 2 = 14 copies.
        int count = Screen.height / 85 + 2;
        for (int i = 0; i < count; i++)
        {
            float x = 23.5f;
            if (i != 0)
            {
                // Copies after the first form pairs, one above and one below centre. Pairs
                // alternate sides: i 1 and 2 use -23.5, i 3 and 4 use 23.5, and so on.
                x = (i - 1) / 2 % 2 == 1 ? 23.5f : -23.5f;
            }

            float y = 0f;
            if (i != 0)
            {
                // Odd i is mirrored downward. For example, i 1 is at y -85, i 2 at 85, i 3 at -170
                // and i 4 at 170, while i 0 sits at the centre.
                y = ((i - 1) / 2 + 1) * 85f;
            }
            if (i % 2 == 1)
            {
                y = -y;
            }

            GameObject bg = Instantiate(prefabToonBG) as GameObject;
            bg.transform.parent = transform;
            bg.transform.localPosition = new Vector3(x, y, 0f);
            bg.transform.localScale = Vector3.one;
        }
    }
}
