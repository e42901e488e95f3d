/*
 * Review request popup, shown at most once per day until the player picks Review or No. Either
 * choice sets the "REVIEW" flag and stops the popup for good, while Later only closes it. The day
 * it was last shown is stored as DateTime ticks under "ReviewDate".
 */
using UnityEngine;
using System;

public class ReviewPopupUI : AbstractPopupUI<ReviewPopupUI>
{
    public ReviewPopupUI()
    {
    }

    public static void Show()
    {
        if(PlayerPrefs.GetInt("REVIEW",0) == 0 && IsOpenable())
        {
            AbstractPopupUI<ReviewPopupUI>.instance.OnShow();
            PlayerPrefs.SetString("ReviewDate", DateTime.Today.Ticks.ToString());
        }
    }

    private static bool IsOpenable()
    {
        // No stored day means the popup has never been shown.
        if (!PlayerPrefs.HasKey("ReviewDate")) return true;

        long binaryDate = long.Parse(PlayerPrefs.GetString("ReviewDate"));
        DateTime saveDate = new DateTime(binaryDate);
        // If the stored ticks fall on the same year, month and day as today, the popup is blocked
        // for the rest of the day.
        if (DateTime.Today.Year == saveDate.Year)
        {
            if (DateTime.Today.Month == saveDate.Month)
            {
                if (DateTime.Today.Day == saveDate.Day)
                {
                    return false;
                }
            }
        }
        
        return true;
    }

    void OnShow()
    {
        base.OnShow(null, string.Empty);
    }
    void OnClickReview()
    { 
        Plugins.common.OpenWeb(ServerInfo.review_url);
        OnClose();
        PlayerPrefs.SetInt("REVIEW",1);
    }

    void OnClickNo()
    {
        OnClose();
        PlayerPrefs.SetInt("REVIEW", 1);
    }

    void OnClickLater()
    {
        OnClose();
    }
}
