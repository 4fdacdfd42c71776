/*
 * Manages the pages of skin groups on the skin screen, one per SkinTable, and keeps the scroll
 * snap, tab dots and random-unlock button matched to the visible page. Prepare builds the pages,
 * reusing the placed special group and spawning the rest, and subscribes to snap events. Show, on
 * its first call only, jumps to the current skin's page. currentGroupType is set by Show and
 * OnFinishSnap and decides which page RandomUnlock and CanRandomUnlock act on. Page indexes and
 * group types convert through GroupType2Index and Index2GroupType, which swap the slots of Skin4
 * and Special.
 */
using Dralavel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinGroupList : MonoBehaviour
{
	[SerializeField] private SkinList skinList;

	[SerializeField] private Spawner spawner;

	[SerializeField] private ScrollSnap scrollSnap;

	[SerializeField] private TabDot tabDot;

	[SerializeField] private ImageParts tapGuardWindow;

	[SerializeField] private UnlockRandomButton unlockRandomButton;

	[SerializeField] private SkinGroup specialSkinGroup;

	private List<SkinGroup> groupList;

	[SerializeField, ReadOnly] private GroupType currentGroupType;

	public void Prepare(SkinInfo info)
	{
		groupList = new List<SkinGroup>();

		var tables = SkinDataManager.Instance.MySkinTableList;
		var amount = tables.Count;

		for (int i = 0; i < amount; i++)
		{
			if (tables[i].groupType == GroupType.Special)
			{
				specialSkinGroup.gameObject.SetActive(true);
				specialSkinGroup.Prepare(tables[i], OnSelect);
				specialSkinGroup.transform.SetParent(transform);
				// groupList follows the table list order, which the page indexes from
				// GroupType2Index assume.
				groupList.Add(specialSkinGroup);
			}
			else
			{
				var group = spawner.Spawn().GetComponent<SkinGroup>();
				group.Prepare(tables[i], OnSelect);
				groupList.Add(group);
			}
		}

		scrollSnap.InitPages(amount);
		scrollSnap.OnFinishSnap += OnFinishSnap;
		scrollSnap.OnStartDrag += OnStartDrag;

		// Starts on the Skin group at page 0; Show later moves to the saved group.
		currentGroupType = GroupType.Skin;
		tabDot.Prepare(amount);
		tabDot.UpdateState(0);
	}

	private void OnSelect(CarItem item)
	{
		skinList.OnSelect(item);
	}

	bool isShowFirst = true;

	public void Show()
	{
		// Later calls keep whatever page the player last snapped to.
		if (!isShowFirst)
		{
			return;
		}

		isShowFirst = false;

		var currentSkinData = SkinDataManager.Instance.CurrentSkinData;

		scrollSnap.SetPagePosition(GroupType2Index(currentSkinData.groupType));
		tabDot.UpdateState(GroupType2Index(currentSkinData.groupType));

		currentGroupType = currentSkinData.groupType;

		if (!unlockRandomButton.IsActive)
		{
			unlockRandomButton.Activate();
		}

		unlockRandomButton.UpdatePrice(currentGroupType);
	}

	private void OnStartDrag()
	{
	}

	private void OnFinishSnap(int idx)
	{
		currentGroupType = Index2GroupType(idx);

		tabDot.UpdateState(idx);

		unlockRandomButton.UpdatePrice(currentGroupType);
	}

	public void StartRandomUnlock()
	{
		StartCoroutine(RandomUnlock());
	}

	private IEnumerator RandomUnlock()
	{
		// Taps stay blocked for the whole roulette.
		tapGuardWindow.Activate();

		skinList.CancelCurrentItem();

		// Yielding the nested coroutine waits for the roulette to finish.
		yield return groupList[GroupType2Index(currentGroupType)].RandomUnlock((item) =>
		{
			skinList.UpdateCurrentSkin(item);
			skinList.ShowNewSkin(item.MySkinInfo);
		});

		tapGuardWindow.Deactivate();

		// Runs once the roulette ends, whether or not onSuccess was called.
		unlockRandomButton.OnPaid();

		unlockRandomButton.UpdatePrice(currentGroupType);
	}

	public bool CanRandomUnlock() => groupList[GroupType2Index(currentGroupType)].CanRandomUnlock();

	public int GetTotalUnlockedAmount()
	{
		var total = 0;

		foreach (var group in groupList)
		{
			total += group.GetTotalUnlockedAmount();
		}

		return total;
	}

	public int GetTotalItemAmount()
	{
		var total = 0;

		foreach (var group in groupList)
		{
			total += group.GetTotalItemAmount();
		}

		return total;
	}

	/// <summary>
	/// Passes the current skin's item, from every group holding that skin id, to the skin list's
	/// OnSelect.
	/// </summary>
	public void UnlockNewColorByAds()
	{
		var saveData = SkinDataManager.Instance.CurrentSkinSaveData;

		for (int i = 0; i < groupList.Count; i++)
		{
			var skinItem = groupList[i].GetCarItem(saveData.skinId);

			if (skinItem != null)
			{
				OnSelect(skinItem);
			}
		}
	}

	/// <summary>
	/// Example: index 3 gives Skin4 and 4 gives Special; other indexes cast directly to GroupType.
	/// </summary>
	public static GroupType Index2GroupType(int index)
	{
		switch (index)
		{
			case 3:
				return GroupType.Skin4;
			case 4:
				return GroupType.Special;
		}

		return (GroupType)index;
	}

	/// <summary>
	/// Special maps to 4 and Skin4 to 3; other types use their numeric value.
	/// </summary>
	public static int GroupType2Index(GroupType type)
	{
		switch (type)
		{
			case GroupType.Special:
				return 4;
			case GroupType.Skin4:
				return 3;
		}

		return (int)type;
	}
}
