public class SurvivorRankList : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject prefab;
	public UnityEngine.GameObject main;
	
	private UIPanel panel_;
	private float initialY_;

	/// <summary>
	/// Rows visible at once. The bottom is reached when the last five rows are shown.
	/// </summary>
	private const int visibleItemCount = 5;

	private UICustomGrid grid_;

	private void Awake()
	{
		this.grid_ = GetComponent<UICustomGrid>();
	}

	private void Start()
	{
		this.panel_ = NGUITools.FindInParents<UIPanel>(gameObject);
		this.initialY_ = this.panel_.transform.localPosition.y;
	}

	private void Update()
	{
		// grid rendering이 아직 끝나지 않음.
		if (null == this.grid_)
		{ return; }
		
		int itemCount = this.grid_.GetItemCount();

		// grid rendering이 아직 시작되지 않음.
		if (0 == itemCount)
		{ return; }

		// 다음 페이지 처리		
		if (this.grid_.firstIndex == itemCount - SurvivorRankList.visibleItemCount && this.grid_.lastIndex == itemCount) // list position is down
		{
			// 아직 50등 스탭퍼가 나타나지 않음.
			if (itemCount < 50)
			{ return; }

			// Sent every frame that the list stays at the bottom with 50 or more rows.
			this.main.SendMessage("SendRequestNextPage", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
		// 이전 페이지 처리
		else if (this.grid_.firstIndex == 0) // 1등이 보이면
		{
			// 일련의 과정으로 해당 가이드 라인 이상 당겨오면.
			if (this.initialY_ - this.panel_.transform.localPosition.y > 40f) // list position is upper
			{
				this.main.SendMessage("SendRequestPrevPage", UnityEngine.SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void UpdateList(System.Collections.Generic.List<object> rankList)
	{
		// An empty page leaves the current rows in place.
		if (rankList.Count == 0)
		{ return; }

		this.grid_.SetDataList(prefab, rankList);
		this.grid_.repositionNow = true;
	}

	private void ScrollTo(float delta)
	{
		this.grid_.ScrollTo(delta);
	}

	private void ClearList()
	{
		this.grid_.Clear();
	}
}
