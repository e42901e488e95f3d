/*
 * Shows the key count and the recharge countdown in the top bar, refreshing once a second while
 * the bar is enabled.
 */
using System.Collections;
using UnityEngine;

public class TopBarItemKey : MonoBehaviour
{
	public UILabel timeLabel;

	public UILabel keyLabel;

	public UILabel maxLabel;

	private void OnEnable()
	{
		// Started by name so that StopCoroutine with the same string can stop it.
		StartCoroutine("UpdateTime");
	}

	private void OnDisable()
	{
		StopCoroutine("UpdateTime");
	}

	private IEnumerator UpdateTime()
	{
		while (true)
		{
			int remain = TimerManager.instance.UpdateLifeChargeTimer();
			// A nonzero remain shows the countdown. Zero shows the over text when life is at or
			// above max_life, and the max text otherwise.
			if (remain != 0)
			{
				timeLabel.text = TimerManager.GetTimeString(remain);
				maxLabel.text = string.Empty;
			}
			else
			{
				timeLabel.text = string.Empty;
				if (FriendManager.myData.life >= FriendManager.myData.max_life)
				{
					maxLabel.text = Localization.Localize("PRIVETOR_COMMON_KEY_OVER");
				}
				else
				{
					maxLabel.text = Localization.Localize("PRIVETOR_COMMON_KEY_MAX");
				}
			}
			keyLabel.text = FriendManager.myData.life + "/" + TimerManager.instance.max_life;
			yield return new WaitForSeconds(1f);
		}
	}
}
