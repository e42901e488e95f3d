/*
 * Splits a dead monster's coin reward into at most five dropped coin objects scattered around it,
 * and does nothing when there is no monster, no reward or no prefab.
 */
using UnityEngine;

// 몬스터가 죽을 때 골드(DroppedObject) 를 주변에 떨어뜨린다. 플레이어가 주우면 획득.
public class DropManager
{
	private const string COIN_PREFAB = "item/DroppedCoin.prefab";
	private const int MAX_DROP_COUNT = 5;
	private const float DROP_RADIUS = 1.5f;

	public static void DropItems(AI ai)
	{
		if (null == ai || ai.isNoReward)
			return;

		int totalCoin = ai.data.coin;
		if (totalCoin <= 0)
			return;

		GameObject prefab = AssetBundleLoader.Load(COIN_PREFAB, typeof(GameObject)) as GameObject;
		if (null == prefab)
			return;

		// 골드를 여러 개로 나눠서 떨어뜨린다 (나머지는 첫번째에)
		int count = Mathf.Min(totalCoin, MAX_DROP_COUNT);
		// count is at least 1 here because coin is above 0. Example: 13 coin gives 5 items of 2
		// each, and the remainder of 3 goes to the first item, for 5+2+2+2+2 = 13.
		int coinPerItem = totalCoin / count;
		int remain = totalCoin - coinPerItem * count;

		Vector3 startPosition = ai.GetPosition();
		for (int i = 0; i < count; ++i)
		{
			Vector2 offset = Random.insideUnitCircle * DROP_RADIUS;
			// The offset is on the ground plane, within 1.5 m, at the monster's height.
			Vector3 destPosition = new Vector3(startPosition.x + offset.x, startPosition.y, startPosition.z + offset.y);

			GameObject item = Object.Instantiate(prefab, startPosition, Quaternion.identity) as GameObject;
			if (null == item.GetComponent<DroppedObject>())
				item.AddComponent<DroppedObject>();

			item.SendMessage("SetStartPosition", startPosition);
			item.SendMessage("SetDestination", destPosition);
			item.SendMessage("SetCoin", coinPerItem + (i == 0 ? remain : 0));
		}
	}
}
