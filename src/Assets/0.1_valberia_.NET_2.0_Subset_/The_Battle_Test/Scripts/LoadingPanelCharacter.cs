/*
 * A character loading panel. On enable it turns the camera background black. It then picks a
 * random entry from loadingData.txt and fills in that character's name, max-level stats, grade,
 * description text and artwork. Nothing is filled in if no entry matches the chosen index.
 */
using UnityEngine;

public class LoadingPanelCharacter : LoadingPanelBase
{
    public class loadingData
    {
        public int type;
        public string desc = string.Empty;
    }

    public UITexture uiTextureLoadingBg;
    public UIImageGauge grade;
    public UITexture characterTexture;
    public UILabel characterType;
    public UILabel getTypeLabel;
    public UILabel characterDesc;
    public MyCharacterSkillIcons skills;
    public UILabel nameFront;
    public UILabel nameBack;
    public UILabel hpLabel;
    public UILabel atkLabel;
    public UILabel defLabel;

    private void OnEnable()
    {
        camera_.backgroundColor = Color.black;
        ReadCharacter();
    }

    /// <summary>
    /// The JSON is streamed rather than mapped. A "size" property picks an index in [0, size), for
    /// example 0 to 3 for size 4. Each "id" is then compared with that index. Because of this,
    /// "size" must come before the entries, or the index stays 0.
    /// </summary>
    private void ReadCharacter()
    {
        // The desc and bio values in the data are keys, which this dictionary turns into display
        // text.
        StringDictionary strings = new StringDictionary("loadingData.txt");
        TextAsset textAsset = AssetBundleLoader.Load("text/data/loadingData.txt", typeof(TextAsset)) as TextAsset;
        LitJson.JsonReader reader = new LitJson.JsonReader(textAsset.text);
        int selectedIndex = 0;

        while (reader.Read())
        {
            if (!JsonUtil.IsPropertyToken(reader))
            {
                continue;
            }

            if (JsonUtil.IsPropertyName(reader, "size"))
            {
                int size = JsonUtil.GetValueInt(reader);
                selectedIndex = Random.Range(0, size);
            }
            else if (JsonUtil.IsPropertyName(reader, "id"))
            {
                int characterId = 0;
                string desc = string.Empty;
                string bio = string.Empty;

                if (selectedIndex == JsonUtil.GetValueInt(reader))
                {
                    // The inner loop reads the rest of the matched object up to its end.
                    // Properties placed before "id" in that object have already been passed and
                    // are not read.
                    while (reader.Read())
                    {
                        if (JsonUtil.IsObjectEndToken(reader))
                        {
                            break;
                        }
                        if (JsonUtil.IsPropertyName(reader, "character"))
                        {
                            characterId = JsonUtil.GetValueInt(reader);
                        }
                        else if (JsonUtil.IsPropertyName(reader, "desc"))
                        {
                            desc = strings.Get(JsonUtil.GetValue(reader));
                        }
                        else if (JsonUtil.IsPropertyName(reader, "bio"))
                        {
                            bio = strings.Get(JsonUtil.GetValue(reader));
                        }
                    }

                    nameFront.text = CharacterDataManager.GetCharacterName(characterId);
                    nameBack.text = CharacterDataManager.GetCharacterName(characterId);

                    // Stats are taken at the character's maximum level as a Player.
                    sStatusData status = CharacterDataManager.GetStatusData(-1, characterId, CharacterDataManager.GetMaxLevel(characterId), CharacterType.Player, false);
                    hpLabel.text = status.hp.ToString();
                    atkLabel.text = status.atk.ToString();
                    defLabel.text = status.def.ToString();

                    grade.SetCharacter(characterId);
                    // Each showing picks the bio or the short description with equal odds.
                    characterDesc.text = Random.Range(0, 2) != 0 ? bio : desc;

                    // The colour image and its alpha image come from two files named after the
                    // character id.
                    CommonUtil.SetExtendTexture(characterTexture,
                        LoadingMain.LoadTexture("ui/loading/character/" + characterId + ".png"),
                        LoadingMain.LoadTexture("ui/loading/character/" + characterId + "_alpha.png"));
                    characterTexture.MakePixelPerfect();
                    CommonUtil.SetTexture(uiTextureLoadingBg, LoadingMain.LoadTexture("ui/loading/loading_bg.png"));
                    // Returning stops parsing after the first matching entry.
                    return;
                }
            }
        }
    }
}
