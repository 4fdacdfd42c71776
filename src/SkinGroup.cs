/*
 * Builds one page of car items from a SkinTable and runs a roulette that unlocks a random locked
 * item. Prepare spawns one CarItem per skin and gives each the selection callback. Every other
 * method reads carItemList, so Prepare must run first. RandomUnlock flashes the selection across
 * the shuffled locked items with growing delays, then unlocks the item it stops on and reports it
 * through onSuccess.
 */
using Dralavel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinGroup : MonoBehaviour
{
	[SerializeField] private Spawner spawner;

	protected List<CarItem> carItemList;

	public virtual void Prepare(SkinTable table, System.Action<CarItem> onSelect)
	{
		carItemList = new List<CarItem>();

		// Resets the z of the anchored position so the spawned group sits flat in its parent.
		var pos = GetComponent<RectTransform>().anchoredPosition3D; pos.z = 0f;
		GetComponent<RectTransform>().anchoredPosition3D = pos;

		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;

		var max = table.SkinCount;

		for (int i = 0; i < max; i++)
		{
			var item = spawner.Spawn().GetComponent<CarItem>();
			var skinInfo = table.skinList[i];

			item.Prepare(skinInfo, table.groupType, onSelect);

			carItemList.Add(item);
		}
	}

	public IEnumerator RandomUnlock(System.Action<CarItem> onSuccess)
	{
		var lockSkinList = carItemList.Where(n => !n.IsUnlocked).ToList();
		var max = lockSkinList.Count;

		if (max == 0)
		{
			yield break;
		}

		// Gives 18 to 20 flashes, because integer Random.Range excludes its upper bound.
		int frashCount = Random.Range(18, 21);

		yield return null;

		lockSkinList = lockSkinList.OrderBy(a => System.Guid.NewGuid()).ToList();

		CarItem prevItem = null;
		int index = 0;

		for (int i = 0; i < frashCount; i++)
		{
			if (prevItem != null)
			{
				prevItem.OnCancel();
			}

			// Cycles through the shuffled list, and every return to index 0 after the first
			// reshuffles it for the next round.
			index = i % max;

			lockSkinList[index].OnSelect();

			prevItem = lockSkinList[index];

			if (i > 0 && index == 0)
			{
				lockSkinList = lockSkinList.OrderBy(a => System.Guid.NewGuid()).ToList();
			}

			// Frames waited per flash grow with progress. Example with 20 flashes: i 0–7 wait 4,
			// 8–11 wait 5, 12–15 wait 6, and 16–19 wait 9.
			var rate = i / (float)frashCount;

			if (rate < 0.4f)
			{
				for (int j = 0; j < 4; j++)
				{
					yield return null;
				}

				continue;
			}

			if (rate < 0.6f)
			{
				for (int j = 0; j < 5; j++)
				{
					yield return null;
				}

				continue;
			}

			if (rate < 0.8f)
			{
				for (int j = 0; j < 6; j++)
				{
					yield return null;
				}

				continue;
			}

			for (int j = 0; j < 9; j++)
			{
				yield return null;
			}
		}

		prevItem.OnCancel();
		// The landing item is frashCount % max in the list as last shuffled; with one locked item
		// it is always that item.
		index = frashCount % max;
		lockSkinList[index].OnSelect();
		prevItem = lockSkinList[index];

		// If Unlock returns false, onSuccess is not called.
		if (!lockSkinList[index].Unlock())
		{
			yield break;
		}

		onSuccess(lockSkinList[index]);
	}

	public bool CanRandomUnlock()
	{
		// True while at least one item is still locked.
		var lockedItem = carItemList.FirstOrDefault(n => !n.IsUnlocked);

		return lockedItem != null;
	}

	public int GetTotalUnlockedAmount()
	{
		var count = 0;

		foreach (var item in carItemList)
		{
			if (item.IsUnlocked)
			{
				count += 1;
			}
		}

		return count;
	}

	public int GetTotalItemAmount()
	{
		return carItemList.Count;
	}

	public CarItem GetCarItem(int skinId)
	{
		return carItemList.FirstOrDefault(n => n.MySkinInfo.id == skinId);
	}
}
