/*
 * Horizontal row of icon sprites, such as grade marks, built from this object's child UISprites.
 * Collect gathers the children once, sorted by name. SetCount shows the first count of them in a
 * row with the chosen alignment and can add background copies behind them. SetCharacter and
 * SetQuestionCharacter set each sprite's name from character grade data, then call SetCount with a
 * maximum grade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIImageGauge : MonoBehaviour
{
    public string frontSpriteName = "ico_6";
    public string backSpriteName = "ico_6gray";
    /// <summary>
    /// Fixed names: constSpriteName marks grades of characters that cannot evolve, and
    /// questionSpriteName fills the slots beyond grade+1 in question mode.
    /// </summary>
    private string constSpriteName = "ico_6";
    private string questionSpriteName = "ico_6gray2";

    /// <summary>
    /// When true, SetCount draws a backSpriteName copy one depth below each shown icon. The copies
    /// are destroyed and rebuilt on every SetCount call.
    /// </summary>
    public bool copyBgRender;

    /// <summary>
    /// Only the first true flag in the order center, right, left applies. If none is set, the row
    /// starts at the full row width.
    /// </summary>
    public bool rightAlign;
    public bool centerAlign;
    public bool leftAlign;

    /// <summary>
    /// Gap added after each icon's width.
    /// </summary>
    public float offset;

    protected List<UISprite> enabledList_ = new List<UISprite>();
    protected List<UISprite> disabledList_;

    void Awake()
    {
        Collect();
    }

    /// <summary>
    /// Runs once: it returns as soon as enabledList_ has entries. Inactive children are included.
    /// Sorting uses string CompareTo, so "s10" comes before "s2".
    /// </summary>
    protected void Collect()
    {
        if (enabledList_.Count > 0)
        {
            return;
        }

        UISprite[] list = GetComponentsInChildren<UISprite>(true);
        Array.Sort(list, (UISprite spr1, UISprite spr2)=> 
    {
        return spr1.name.CompareTo(spr2.name);
    });
        for (int i = 0; i < list.Length; i++)
        {
            enabledList_.Add(list[i]);
        }
    }

    public void SetCount( int count )
    {
        Collect();

        // Uses the first sprite's localScale.x as the icon width, so at least one child sprite is
        // required.
        float width = enabledList_[0].gameObject.transform.localScale.x;

        float startPosX = 0;

        // Row width is min(count, sprite count) × (width + offset). For example, width 20, offset
        // 0 and count 3 give 60.
        for (int i = 0; i < enabledList_.Count; i++)
        {
            if(i< count)
            {
                startPosX += width + offset;
            }
        }

        // With the numbers above: center gives 60/-2 + 10 = -20, so the icons sit at -20, 0 and
        // 20. Right gives -60, so they sit at -60, -40 and -20. Left starts at 0.
        if (centerAlign)
        {
            startPosX = (startPosX / -2) + width / 2;
        }
        else if (rightAlign)
        {
            startPosX = -startPosX;
        }
        else if (leftAlign)
        {
            startPosX = 0;
        }

        if( copyBgRender )
        {
            if (disabledList_ == null)
            {
                disabledList_ = new List<UISprite>();
            }
            else
            {
                for (int i = 0; i < disabledList_.Count; i++)
                {
                    NGUITools.Destroy(disabledList_[i].gameObject);
                }
                disabledList_.Clear();
            }
        }

        // X advances for every sprite, but only shown ones are moved; hidden ones keep their old
        // position.
        for (int i = 0; i < enabledList_.Count; i++)
        {
            if (i < count)
            {
                enabledList_[i].gameObject.SetActive(true);
                enabledList_[i].gameObject.transform.localPosition = new Vector3(startPosX, 0, 0);

                // No copy is made when the icon already shows the back sprite. The copy takes the
                // icon's atlas, scale and position, and its depth is one lower so it draws behind.
                if( copyBgRender && enabledList_[i].spriteName != backSpriteName )
                {
                    UISprite disableBgObj = NGUITools.AddWidget<UISprite>(gameObject);
                    disableBgObj.name                               = enabledList_[i].name + "_";
                    disableBgObj.atlas                              = enabledList_[i].atlas;
                    disableBgObj.depth                              = enabledList_[i].depth - 1;
                    disableBgObj.spriteName                         = backSpriteName;
                    disableBgObj.transform.localScale               = enabledList_[i].transform.localScale;
                    disableBgObj.transform.localPosition            = enabledList_[i].transform.localPosition;

                    disabledList_.Add(disableBgObj);
                }
            }
            else
            {
              
                enabledList_[i].gameObject.SetActive(false);
            }

            startPosX += width + offset;
        }

    }

    /// <summary>
    /// Character 0 hides every icon. Otherwise the first grade slots get constSpriteName or
    /// frontSpriteName and the rest get backSpriteName, and only the max grade count is shown. For
    /// example, grade 2 of max 4 shows filled, filled, back, back.
    /// </summary>
    public void SetCharacter( int character )
    {
        Collect();

        if( character == 0 )
        {
            SetCount(0);
            return;
        }

        int nGrade = CharacterDataManager.GetCharacterGrade(character);
        int nMaxGrade = CharacterDataManager.GetCharacterMaxGrade(character);
        bool bConstGrade = CharacterDataManager.GetCharacterEvolveImpossible(character);
        for (int i = 0; i < enabledList_.Count; ++i)
        {
            UISprite obj = enabledList_[i];
            if (i < nGrade)
            {
                if (bConstGrade)
                {
                    obj.spriteName = constSpriteName;
                }
                else
                {
                    obj.spriteName = frontSpriteName;
                }
               
            }
            else
            {
                obj.spriteName = backSpriteName;
            }
        }

        SetCount(nMaxGrade);
    }

    /// <summary>
    /// Shows grade+1 filled icons followed by question icons, up to MAX_GRADE. For example, grade 2
    /// gives three filled icons.
    /// </summary>
    public void SetQuestionCharacter( int character )
    {
        Collect();

        if( character == 0 )
        {
            SetCount(0);
            return;
        }

        int nGrade = CharacterDataManager.GetCharacterGrade(character);
        int nMaxGrade = CharacterDataManager.MAX_GRADE;
        nGrade += 1;

        for (int i = 0; i < enabledList_.Count; ++i)
        {
            UISprite obj = enabledList_[i];
            if ( i < nGrade )
            {
                obj.spriteName = frontSpriteName;
            }
            else
            {
                obj.spriteName = questionSpriteName;
            }
        }

        SetCount(nMaxGrade);
    }

    /// <summary>
    /// Skips Collect, so nothing changes if enabledList_ is still empty.
    /// </summary>
    public void SetSprite(string spriteName)
    {
        foreach (UISprite obj in enabledList_)
        {
            CommonUtil.SetSprite(obj, spriteName, 1f, true);
        }
    }
}
