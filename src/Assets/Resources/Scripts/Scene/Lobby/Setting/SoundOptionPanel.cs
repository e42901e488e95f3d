/*
 * Links the BGM and SFX checkboxes to ConfigUI.bgm and ConfigUI.sfx; each stored value is a
 * checkbox index, and selection callbacks pass it one higher.
 */
using UnityEngine;

public class SoundOptionPanel : MonoBehaviour
{
	[SerializeField]
	public UICheckbox[] bgmBoxes;

	[SerializeField]
	public UICheckbox[] sfxBoxes;

	private void Start()
	{
		bgmBoxes[ConfigUI.bgm].isChecked = true;
		sfxBoxes[ConfigUI.sfx].isChecked = true;
	}

	private void OnSelectBGM(int idx)
	{
		ConfigUI.bgm = idx - 1;
	}

	private void OnSelectSFX(int idx)
	{
		ConfigUI.sfx = idx - 1;
	}
}
