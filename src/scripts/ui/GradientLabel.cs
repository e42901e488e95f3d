using UnityEngine;

// 위아래 색이 다른 제목 글자: 색이 다른 라벨들을 겹쳐 그리므로 모든 라벨에 같은 글을 넣는다.
public class GradientLabel : MonoBehaviour
{
	public void SetText(string text)
	{
		UILabel[] labels = GetComponentsInChildren<UILabel>(true);
		foreach (UILabel label in labels)
		{
			label.text = text;
		}
	}
}
