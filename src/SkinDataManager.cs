/*
 * Persists the player's selected skin and each skin's color unlocks in encrypted PlayerPrefs. The
 * selection (group, skin, color) is stored under "Skin", and each skin's color flags under "Skin_"
 * plus the skin id. Awake calls Load, which fills both and creates defaults when they are absent.
 * CurrentSkinSaveData tracks the selected skin's flags and is replaced whenever LoadSkinSaveData
 * or UnlockNewColor handles a record with that skin id. Whole-skin unlocks are separate encrypted
 * bools under caller-supplied keys, and names listed in DefaultUnlockSkinKeys count as unlocked.
 */
using System.Collections.Generic;
using HyperCasual;
using HyperCasual.Ads;
using Dralavel;
using UnityEngine;
using HyperCasual.User;
using System.Linq;

/// <summary>
/// Serialized selection record; the parameterless constructor gives the Skin group, skin 0, color
/// 0.
/// </summary>
[System.Serializable]
public class SkinData
{
	public GroupType groupType;
	public int skinId;
	public int colorId;

	public SkinData()
	{
		groupType = GroupType.Skin;
		skinId = 0;
		colorId = 0;
	}

	public SkinData(GroupType type, int id, int cId = 0)
	{
		groupType = type;
		skinId = id;
		colorId = cId;
	}
}

public class SkinDataManager : SingletonMonoBehaviour<SkinDataManager>
{
	[SerializeField] private List<SkinTable> skinTableList;

	private const string PlayerSkinKey = "PlayerSkin";

	private const string SkinKey = "Skin";

	public List<SkinTable> MySkinTableList => skinTableList;

	public SkinData CurrentSkinData { get; private set; }

	public SkinSaveData CurrentSkinSaveData { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		SetParent(GameStructure.Type.Manager);

		Load();
	}

	void Load()
	{
		// Load runs its body once; the later calls from GetCurrentSkinInfo and GetCurrentSkin
		// return early once CurrentSkinData is set.
		if (CurrentSkinData != null) { return; }

		CurrentSkinData = IOUtility.PlayerPrefs.LoadEncryptedObject<SkinData>(SkinKey);

		if (CurrentSkinData == null)
		{
			CurrentSkinData = new SkinData();
			IOUtility.PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);
		}

		// Example: skinId 3 is read from and written to the key Skin_3.
		CurrentSkinSaveData = IOUtility.PlayerPrefs.LoadEncryptedObject<SkinSaveData>($"{SkinKey}_{CurrentSkinData.skinId}");
 
		if (CurrentSkinSaveData == null)
		{
			var info = GetCurrentSkinInfo();

			// A fresh record has one flag per color of the current skin, unlocked only at index 0
			// unless the skin's name is a default unlock.
			CurrentSkinSaveData = new SkinSaveData(CurrentSkinData.skinId, info.skins.Count, IsDefaultUnlock(info.name));
			IOUtility.PlayerPrefs.SaveEncryptedObject($"{SkinKey}_{CurrentSkinData.skinId}", CurrentSkinSaveData);
		}
	}

	[System.Serializable]
	public class SkinSaveData
	{
		public int skinId;
		public List<bool> unlockList;

		public SkinSaveData()
		{
			skinId = 0;
			unlockList = new List<bool>();
		}

		/// <summary>
		/// colorCount must be at least 1, because index 0 is set unconditionally. Example:
		/// colorCount 3 without isUnlockAll gives [true, false, false].
		/// </summary>
		public SkinSaveData(int id, int colorCount, bool isUnlockAll = false)
		{
			skinId = id;
			unlockList = new List<bool>();

			for (int i = 0; i < colorCount; i++)
			{
				unlockList.Add(false);
			}

			unlockList[0] = true;

			if (isUnlockAll)
			{
				for (int i = 0; i < colorCount; i++)
				{
					unlockList[i] = true;
				}
			}
		}
	}

	private readonly string[] DefaultUnlockSkinKeys = { "DefaultCar" };

	/// <summary>
	/// Uses the first table whose group type matches, and returns null if none does.
	/// </summary>
	public SkinInfo GetInfo(GroupType type, int skinId)
	{
		for (int i = 0; i < skinTableList.Count; i++)
		{
			if (skinTableList[i].groupType == type)
			{
				return skinTableList[i].GetInfo(skinId);
			}
		}

		return null;
	}

	public SkinInfo GetCurrentSkinInfo()
	{
		if (CurrentSkinData == null) { Load(); }

		for (int i = 0; i < skinTableList.Count; i++)
		{
			if (skinTableList[i].groupType == CurrentSkinData.groupType)
			{
				return skinTableList[i].GetInfo(CurrentSkinData.skinId);
			}
		}

		return null;
	}

	public GameObject GetCurrentSkin()
	{
		if (CurrentSkinData == null) { Load(); }

		for (int i = 0; i < skinTableList.Count; i++)
		{
			if (skinTableList[i].groupType == CurrentSkinData.groupType)
			{
				return skinTableList[i].GetSkin(CurrentSkinData.skinId, CurrentSkinData.colorId);
			}
		}

		return null;
	}

	public bool UpdateCurrentSkin(SkinData data)
	{
		// Returns false without saving when group, skin and color are all unchanged.
		if (CurrentSkinData.groupType == data.groupType &&
			CurrentSkinData.skinId == data.skinId &&
			CurrentSkinData.colorId == data.colorId)
		{
			return false;
		}

		CurrentSkinData.groupType = data.groupType;
		CurrentSkinData.skinId = data.skinId;
		CurrentSkinData.colorId = data.colorId;

		IOUtility.PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);
		// The skin must exist in the tables, since its name is read from GetInfo's result to
		// refresh CurrentSkinSaveData.
		LoadSkinSaveData(data.groupType, data.skinId, null, GetInfo(data.groupType, data.skinId).name);

		return true;
	}

	public bool Unlock(string key, string skinName)
	{
		if (IsUnlocked(key, skinName))
		{
			// A skin that is already unlocked, default skins included, returns false without
			// saving or logging.
			return false;
		}

		IOUtility.PlayerPrefs.SaveEncryptedBool(key, true);
		InGameItemLogger.Instance.GetSkin(key);

		return true;
	}

	public SkinSaveData LoadSkinSaveData(GroupType type, int skinId, string key, string skinName)
	{
		var saveData = IOUtility.PlayerPrefs.LoadEncryptedObject<SkinSaveData>($"{SkinKey}_{skinId}");

		if (saveData == null)
		{
			// This path indexes skinTableList by GroupType2Index, so it relies on the table list
			// following that order.
			var info = skinTableList[SkinGroupList.GroupType2Index(type)].GetInfo(skinId);

			if (info == null) { return null; }

			// The newly built record is returned but not saved here.
			var newSaveData = new SkinSaveData(skinId, info.skins.Count, IsDefaultUnlock(skinName));

			if (skinId == CurrentSkinData.skinId) CurrentSkinSaveData = newSaveData;

			return newSaveData;
		}

		var skinInfo = GetInfo(type, skinId);

		// Pads older records after a skin gains colors. Example: 2 saved flags and 4 colors
		// appends two false flags and saves again.
		if (saveData.unlockList.Count < skinInfo.skins.Count)
		{
			var diff = skinInfo.skins.Count - saveData.unlockList.Count;

			for (int i = 0; i < diff; i++) { saveData.unlockList.Add(false); }

			IOUtility.PlayerPrefs.SaveEncryptedObject($"{SkinKey}_{skinId}", saveData);
		}

		// Matching is by skinId alone; group type is not compared.
		if (skinId == CurrentSkinData.skinId) CurrentSkinSaveData = saveData;

		return saveData;
	}

	public SkinSaveData UnlockNewColor(GroupType type, int skinId, string skinName, int colorId = 0)
	{
		var saveData = IOUtility.PlayerPrefs.LoadEncryptedObject<SkinSaveData>($"{SkinKey}_{skinId}");

		if (saveData == null)
		{
			var info = GetInfo(type, skinId);

			if (info == null) { return null; }

			saveData = new SkinSaveData(skinId, info.skins.Count, IsDefaultUnlock(skinName));
		}

		// Grows the list to cover colorId. Example: a count of 2 and colorId 4 adds 3 flags.
		if (saveData.unlockList.Count <= colorId)
		{
			var diff = colorId - saveData.unlockList.Count + 1;

			for (int i = 0; i < diff; i++) { saveData.unlockList.Add(false); }
		}

		// An already-unlocked color returns null, the same result as an unknown skin.
		if (saveData.unlockList[colorId])
		{
			return null;
		}

		saveData.unlockList[colorId] = true;
		IOUtility.PlayerPrefs.SaveEncryptedObject($"{SkinKey}_{skinId}", saveData);
		// Logs the unlock under NewColor_{skinId}_{colorId}.
		InGameItemLogger.Instance.GetSkin($"NewColor_{skinId}_{colorId}");

		if (skinId == CurrentSkinData.skinId) CurrentSkinSaveData = saveData;

		return saveData;
	}

	/// <summary>
	/// Returns true when any color flag of CurrentSkinSaveData is still false.
	/// </summary>
	public bool HasLookingColor()
	{
		var unlockList = CurrentSkinSaveData.unlockList;

		for (int i = 0; i < unlockList.Count; i++)
		{
			if (!unlockList[i])
			{
				return true;
			}
		}

		return false;
	}

	public bool IsUnlocked(string key, string skinName)
	{
		bool defaultValue = false;

		if (IsDefaultUnlock(skinName))
		{
			defaultValue = true;
		}

		// defaultValue is passed to the encrypted load and is true only for names in
		// DefaultUnlockSkinKeys.
		return IOUtility.PlayerPrefs.LoadEncryptedBool(key, defaultValue);

	}

	/// <summary>
	/// Uses an exact, case-sensitive string match against the list.
	/// </summary>
	private bool IsDefaultUnlock(string uniqueKey)
	{
		for (int i = 0; i < DefaultUnlockSkinKeys.Length; i++)
		{
			if (DefaultUnlockSkinKeys[i] == uniqueKey)
			{
				return true;
			}
		}

		return false;
	}
}
