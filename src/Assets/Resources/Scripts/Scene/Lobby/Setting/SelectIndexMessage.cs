using UnityEngine;

// 옵션 체크박스(라디오 버튼)에 붙어서, 체크되면 target 에 functionName(index) 를 보낸다.
// (SettingMain.OnSelectTab, GameOptionPanel.OnSelectBGM, PushtOptionPanel.OnStaminaEnable ... 이 번호를 받는다)
public class SelectIndexMessage : MonoBehaviour
{
	public GameObject target;

	public string functionName = string.Empty;

	public int index;

	private void OnActivate(bool isChecked)
	{
		if (isChecked && null != target)
		{
			target.SendMessage(functionName, index, SendMessageOptions.DontRequireReceiver);
		}
	}
}
