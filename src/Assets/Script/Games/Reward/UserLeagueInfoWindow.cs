/*
 * Holds Inspector references to the labels and sprites of a league info window and has no
 * behaviour of its own.
 */
using UnityEngine;

public class UserLeagueInfoWindow : MonoBehaviour {
    public UILabel gradeLabel;
    public UISprite gradeSpr;
    public UILabel rankLabel;
    public UILabel rankStaticLabel;
    public UILabel leaguePromoteLabel;
    public UISprite promoteSpr;
    public UISprite rankReward;
    public UISprite playCountReward;
    public UILabel rankRewardLabel;
    public UILabel participationRewardLabel;
}
