/*
 * Loads game tables from CSV files and keeps the player's progress in Unity PlayerPrefs. AppData
 * is a singleton that turns each CSV into a dictionary of row lists grouped by one key column, and
 * it creates one SaveData. Each SaveData property is stored under the name of a PrefKey member.
 * Scalar properties read PlayerPrefs on every get and write on every set. Collection properties
 * decode a stored string once, cache it, and re-encode it on set. They walk an AppData dictionary,
 * so the table must enumerate in the same order at save and at load time.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

public class AppData : SingletonMonoBehaviour<AppData>
{

	public bool prefabFirst;

	public SaveData SaveData { get; private set; }

	/// <summary>
	/// Each table is null until its Load method runs; a Load call replaces the whole dictionary,
	/// and SaveData getters call some of them on demand.
	/// </summary>
	public Dictionary<int, List<StoryText>> StoryDatas { get; set; }
	public Dictionary<int, List<AreaText>> AreaDatas { get; set; }
	public Dictionary<int, List<LandInfo>> LandDatas { get; set; }
	public Dictionary<int, List<BossInfo>> BossDatas { get; set; }
	public Dictionary<int, List<ItemInfo>> ItemDatas { get; set; }
	public Dictionary<int, List<ListInfo>> ListDatas { get; set; }

	protected override void Initialize()
	{
		base.Initialize();
		// AppData.Instance.SaveData stays null until Initialize has run.
		SaveData = new SaveData();
	}

	/// <summary>
	/// CSVファイルを元に、Story用のデータリストを作成
	/// </summary>
	public void LoadStoryData()
	{
		StoryDatas = new Dictionary<int, List<StoryText>>();

		// Rows that share an EventId go into one list in the order the CSV yields them, so a key
		// with three rows maps to a three-element list.
		List<List<string>> storys = CSVUtil.LoadCSVData("csv/Story", true, true);
		foreach (List<string> adata in storys)
		{
			StoryText info = new StoryText(adata);
			// First sight of a key creates its list, so each key has at least one row.
			if (!StoryDatas.ContainsKey(info.EventId))
			{
				StoryDatas.Add(info.EventId, new List<StoryText>());
			}
			StoryDatas[info.EventId].Add(info);
		}
	}

	/// <summary>
	/// CSVファイルを元に、Area用のデータリストを作成
	/// </summary>
	public void LoadAreaData()
	{
		AreaDatas = new Dictionary<int, List<AreaText>>();

		List<List<string>> areas = CSVUtil.LoadCSVData("csv/Area", true, true);
		foreach (List<string> adata in areas)
		{
			AreaText info = new AreaText(adata);
			if (!AreaDatas.ContainsKey(info.MapId))
			{
				AreaDatas.Add(info.MapId, new List<AreaText>());
			}
			AreaDatas[info.MapId].Add(info);
		}
	}

	/// <summary>
	/// CSVファイルを元に、土地用のデータリストを作成
	/// </summary>
	public void LoadLandInfoData()
	{
		LandDatas = new Dictionary<int, List<LandInfo>>();

		List<List<string>> LandInfos = CSVUtil.LoadCSVData("csv/LandInfo", true, true);
		foreach (List<string> adata in LandInfos)
		{
			LandInfo info = new LandInfo(adata);
			if (!LandDatas.ContainsKey(info.PowerID))
			{
				LandDatas.Add(info.PowerID, new List<LandInfo>());
			}
			LandDatas[info.PowerID].Add(info);
		}
	}

	/// <summary>
	/// CSVファイルを元に、Boss用のデータリストを作成
	/// </summary>
	public void LoadBossData()
	{
		BossDatas = new Dictionary<int, List<BossInfo>>();

		List<List<string>> boss = CSVUtil.LoadCSVData("csv/Boss", true, true);
		foreach (List<string> adata in boss)
		{
			BossInfo info = new BossInfo(adata);
			if (!BossDatas.ContainsKey(info.MapId))
			{
				BossDatas.Add(info.MapId, new List<BossInfo>());
			}
			BossDatas[info.MapId].Add(info);
		}
	}

	/// <summary>
	/// CSVファイルを元に、アイテム用のデータリストを作成
	/// </summary>
	public void LoadItemData()
	{
		ItemDatas = new Dictionary<int, List<ItemInfo>>();

		List<List<string>> items = CSVUtil.LoadCSVData("csv/Item", true, true);
		foreach (List<string> adata in items)
		{
			ItemInfo info = new ItemInfo(adata);
			if (!ItemDatas.ContainsKey(info.ItemId))
			{
				ItemDatas.Add(info.ItemId, new List<ItemInfo>());
			}
			ItemDatas[info.ItemId].Add(info);
		}
	}

	/// <summary>
	/// CSVファイルを元に、List用のデータリストを作成
	/// </summary>
	public void LoadListData()
	{
		ListDatas = new Dictionary<int, List<ListInfo>>();

		List<List<string>> lists = CSVUtil.LoadCSVData("csv/List", true, true);
		foreach (List<string> adata in lists)
		{
			ListInfo info = new ListInfo(adata);
			if (!ListDatas.ContainsKey(info.SerialId))
			{
				ListDatas.Add(info.SerialId, new List<ListInfo>());
			}
			ListDatas[info.SerialId].Add(info);
		}
	}
}

/// <summary>
/// Every key string comes from PrefKey.ToString(), so renaming an enum member reads from a new key
/// and drops what was saved under the old name.
/// </summary>
public class SaveData
{
	public enum PrefKey
	{
		FirstPlay,
		PopLastTime,
		PopLastTime2,
		IsPop,
			Moneykey,
		SaveSuppression,
		ItemLevel,
		FeverTime,
		MapPos,
		CharaRelease,
		ArchiveRelease,
		LandData,
		FeverStartTime,
		SEPlay,
		BannerCount,
		IsCharge,
		PopItem,
	}

	private int firstplay;
	private System.DateTime popLastTime;
	private System.DateTime[] popLastTime2;
	private bool[] isPop;
	private int money;
	private Dictionary<int, bool[]> suppression;
	private Dictionary<int, int> itemLevel;
	private System.DateTime feverTime;
	private Dictionary<int, int> mapPos;
	private Dictionary<int, bool> charaRelease;
	private Dictionary<int, bool> archiveRelease;
	private Dictionary<int, int> landData;
	private System.DateTime? feverStartTime;
	private bool sEPlay;
	private int bannerCount;
	private bool isCharge;
	private int[] popItem;
	public int FirstPlay
	{
		get
		{
			// PlayerPrefs returns 0 when the key has never been written.
			firstplay = PlayerPrefs.GetInt(PrefKey.FirstPlay.ToString());
			return firstplay;
		}

		set
		{
			PlayerPrefs.SetInt(PrefKey.FirstPlay.ToString(), value);
			firstplay = value;
		}
	}

	public System.DateTime PopLastTime
	{
		get
		{
			// A missing key parses as DateTime.MinValue; the value is stored with
			// DateTime.ToString() and read back with DateTime.Parse, both using the current
			// culture.
			popLastTime = System.DateTime.Parse(PlayerPrefs.GetString(PrefKey.PopLastTime.ToString(), System.DateTime.MinValue.ToString()));
			return popLastTime;
		}

		set
		{
			PlayerPrefs.SetString(PrefKey.PopLastTime.ToString(), value.ToString());
			popLastTime = value;
		}
	}

	public bool[] IsPop
	{
		get
		{
			// The stored string is decoded only on the first get and the array is then cached, so
			// changes to the returned array are written back only when it is assigned again.
			if (isPop == null)
			{
				string str = PlayerPrefs.GetString(PrefKey.IsPop.ToString());

				isPop = new bool[20];
				// With nothing saved, all 20 slots start as true.
				if (string.IsNullOrEmpty(str))
				{
					for (int i = 0; i < isPop.Length; i++)
					{
						isPop[i] = true;
					}
				}
			else 
				{
					for (int i = 0; i < isPop.Length; i++)
					{
						// Each slot is one character, "1" for true and any other character for
						// false.
						isPop[i] = str.Substring(i, 1).Equals("1");
					}
				}
			}

			return isPop;
		}

		set
		{
		// A null assignment writes nothing but clears the cache, so the next get decodes the
		// stored string again.
		if(value != null)
		{
				StringBuilder strb = new StringBuilder();
				for (int i = 0; i < value.Length; i++)
				{
					if(value[i])
					{
						strb.Append("1");
					}
					else
					{
						strb.Append("0");
					}
				}
				PlayerPrefs.SetString(PrefKey.IsPop.ToString(), strb.ToString());
			}

			isPop = value;
		}
	}

		public int Moneykey
		{
			get
			{
				// An unset balance starts at 100.
				money = PlayerPrefs.GetInt(PrefKey.Moneykey.ToString(), 100);
				return money;
			}

			set
			{
				PlayerPrefs.SetInt(PrefKey.Moneykey.ToString(), value);
				money = value;
			}
		}

	public Dictionary<int, bool[]> SaveSuppression
	{
			get
			{
			if (suppression == null)
			{
				// The area table sets how many flags each map has, so it must be loaded before
				// decoding.
				if (AppData.Instance.AreaDatas == null)
				{
					AppData.Instance.LoadAreaData();
				}
				string str = PlayerPrefs.GetString(PrefKey.SaveSuppression.ToString());
				suppression = new Dictionary<int, bool[]>();
				// All maps share one flat string, and count is the read position carried across
				// maps.
				int count = 0;
				foreach (KeyValuePair<int, List<AreaText>> pair in AppData.Instance.AreaDatas)
				{
					suppression.Add(pair.Key, new bool[pair.Value.Count]);

					if (string.IsNullOrEmpty(str))
					{
						for (int j = 0; j < pair.Value.Count; j++)
						{
							suppression[pair.Key][j] = false;
						}
					}
					else
					{
						for (int j = 0; j < pair.Value.Count; j++)
						{
							// Areas {1: three rows, 2: two rows} with "10100" give 1 → [T, F, T]
							// and 2 → [F, F]; positions past the end of a shorter string become
							// false.
							suppression[pair.Key][j] = count < str.Length && str.Substring(count, 1).Equals("1");
							count++;
						}
					}
				}
			}
				return suppression;
			}

			set
			{
			if (value != null)
			{
				StringBuilder strb = new StringBuilder();
				// Encoding walks the same table in the same order as decoding and writes one digit
				// per area row, so the value must hold an array for every map key that is at least
				// as long as that map's row list.
				foreach (KeyValuePair<int, List<AreaText>> pair in AppData.Instance.AreaDatas)
				{
					for (int j = 0; j < AppData.Instance.AreaDatas[pair.Key].Count; j++)
					{
						strb.Append(value[pair.Key][j] ? 1 : 0);
					}
				}
				PlayerPrefs.SetString(PrefKey.SaveSuppression.ToString(), strb.ToString());
			}

			suppression = value;
			}
		}

	public Dictionary<int, int> ItemLevel
	{
			get
			{
			if (itemLevel == null)
			{
				if (AppData.Instance.ItemDatas == null)
				{
					AppData.Instance.LoadItemData();
				}
				int count = 0;
				string str = PlayerPrefs.GetString(PrefKey.ItemLevel.ToString());

				itemLevel = new Dictionary<int, int>();

			
					foreach (KeyValuePair<int, List<ItemInfo>> pair in AppData.Instance.ItemDatas)
					{
					itemLevel.Add(pair.Key, 0);
					// Each item uses two characters; with items 1 and 2 and "0312", item 1 gets 3
					// and item 2 gets 12, while items beyond the string default to level 1.
					if (str.Length < count + 2)
					{
						itemLevel[pair.Key] = 1;
					}
					else
					{
						itemLevel[pair.Key] = int.Parse(str.Substring(count, 2));
						count += 2;
					}
				}
			}
				return itemLevel;
			}

			set
			{
			if (value != null)
			{
				StringBuilder strb = new StringBuilder();
				foreach (KeyValuePair<int, List<ItemInfo>> pair in AppData.Instance.ItemDatas)
				{
					// D2 pads to two digits (3 → "03") so the fixed-width decoding above lines up.
					strb.Append(value[pair.Key].ToString("D2"));
				}
				PlayerPrefs.SetString(PrefKey.ItemLevel.ToString(), strb.ToString());
			}

			itemLevel = value;
			}
		}

		public System.DateTime FeverTime
		{
			get
			{
				// When no fever time is saved, the default is the current time at the moment of
				// reading.
				feverTime = System.DateTime.Parse(PlayerPrefs.GetString(PrefKey.FeverTime.ToString(), System.DateTime.Now.ToString()));
				return feverTime;
			}

			set
			{
				PlayerPrefs.SetString(PrefKey.FeverTime.ToString(), value.ToString());
				feverTime = value;
			}
		}

	public Dictionary<int, int> MapPos
	{
			get
			{
			if (mapPos == null)
			{
				int count = 0;
				string str = PlayerPrefs.GetString(PrefKey.MapPos.ToString());

				mapPos = new Dictionary<int, int>();

				
					// This getter does not load AreaDatas itself, so the area table must already
					// be loaded, for example by LoadAreaData or the SaveSuppression getter.
					foreach (KeyValuePair<int, List<AreaText>> pair in AppData.Instance.AreaDatas)
					{
						mapPos.Add(pair.Key, 0);
					// Maps with no stored digit default to 0 for key 1 and to 1 for every other
					// key.
					if (str.Length <= count)
					{
						if (pair.Key == 1)
						{
							mapPos[pair.Key] = 0;
						}
						else
						{
							mapPos[pair.Key] = 1;
						}
					}
					else
					{
						// One character per map, so each stored position must be a single digit
						// 0–9.
						mapPos[pair.Key] = int.Parse(str.Substring(count, 1));
						count++;
					}
				}
			}
				return mapPos;
			}

			set
			{
			if (value != null)
			{
				StringBuilder strb = new StringBuilder();
				foreach (KeyValuePair<int, List<AreaText>> pair in AppData.Instance.AreaDatas)
				{
					strb.Append(value[pair.Key].ToString());
				}
				PlayerPrefs.SetString(PrefKey.MapPos.ToString(), strb.ToString());
			}

			mapPos = value;
			}
		}

	public Dictionary<int, bool> CharaRelease
	{
			get
			{
			if (charaRelease == null)
			{
				if (AppData.Instance.ListDatas == null)
				{
					AppData.Instance.LoadListData();
				}
				int count = 0;
				string str = PlayerPrefs.GetString(PrefKey.CharaRelease.ToString());
				charaRelease = new Dictionary<int, bool>();
				foreach (KeyValuePair<int, List<ListInfo>> pair in AppData.Instance.ListDatas)
				{
					charaRelease.Add(pair.Key, false);
					// Characters with no stored flag start released only for key 1.
					if (str.Length <= count)
					{
						if (pair.Key == 1)
						{
							charaRelease[pair.Key] = true;
						}
						else
						{
							charaRelease[pair.Key] = false;
						}
					}
					else
					{
						charaRelease[pair.Key] = str.Substring(count, 1).Equals("1");
						count++;
					}
				}
			}

				return charaRelease;
			}

			set
			{
			if (value != null)
			{
				StringBuilder strb = new StringBuilder();
				foreach (KeyValuePair<int, List<ListInfo>> pair in AppData.Instance.ListDatas)
				{
					strb.Append(value[pair.Key] ? 1 : 0);
				}
				PlayerPrefs.SetString(PrefKey.CharaRelease.ToString(), strb.ToString());
			}

			charaRelease = value;
			}
		}

	public Dictionary<int, bool> ArchiveRelease
	{
			get
			{
			if (archiveRelease == null)
			{
				if (AppData.Instance.StoryDatas == null)
				{
					AppData.Instance.LoadStoryData();
				}
				int count = 0;
				string str = PlayerPrefs.GetString(PrefKey.ArchiveRelease.ToString());

				archiveRelease = new Dictionary<int, bool>();
				
					foreach (KeyValuePair<int, List<StoryText>> pair in AppData.Instance.StoryDatas)
					{
					archiveRelease.Add(pair.Key, false);
					// Story events with no stored flag start released only for event 0.
					if (str.Length <= count)
					{
						if (pair.Key == 0)
						{
							archiveRelease[pair.Key] = true;
						}
						else
						{
							archiveRelease[pair.Key] = false;
						}
					}
					else
					{
						archiveRelease[pair.Key] = str.Substring(count, 1).Equals("1");
						count++;
					}
				}
			}

				return archiveRelease;
			}

			set
			{
			if (value != null)
			{
				StringBuilder strb = new StringBuilder();
				foreach (KeyValuePair<int, List<StoryText>> pair in AppData.Instance.StoryDatas)
				{
					strb.Append(value[pair.Key] ? 1: 0);
				}
				PlayerPrefs.SetString(PrefKey.ArchiveRelease.ToString(), strb.ToString());
			}

			archiveRelease = value;
			}
		}

	public Dictionary<int, int> LandData
	{
			get
			{
			if (landData == null)
			{
				int count = 0;
				string str = PlayerPrefs.GetString(PrefKey.LandData.ToString());

				landData = new Dictionary<int, int>();

					
					// The land table must already be loaded, because this getter does not call
					// LoadLandInfoData.
					foreach (KeyValuePair<int, List<LandInfo>> pair in AppData.Instance.LandDatas)
					{
					landData.Add(pair.Key, 0);
					// Two characters per land entry, as in ItemLevel, but missing entries default
					// to 0 instead of 1.
					if (str.Length < count + 2)
					{
						landData[pair.Key] = 0;
					}
					else
					{
						landData[pair.Key] = int.Parse(str.Substring(count, 2));
						count += 2;
					}
				}
			}
				return landData;
			}

			set
			{
			if (value != null)
			{
				StringBuilder strb = new StringBuilder();
				foreach (KeyValuePair<int, List<LandInfo>> pair in AppData.Instance.LandDatas)
				{
					strb.Append(value[pair.Key].ToString("D2"));
				}
				PlayerPrefs.SetString(PrefKey.LandData.ToString(), strb.ToString());
			}

			landData = value;
			}
		}

		public System.DateTime? FeverStartTime
		{
			get
			{
				feverStartTime = System.DateTime.Parse(PlayerPrefs.GetString(PrefKey.FeverStartTime.ToString(), System.DateTime.MinValue.ToString()));

				// DateTime.MinValue stands for "no fever started", so both a missing key and a
				// stored MinValue read back as null.
				if (feverStartTime.Value == System.DateTime.MinValue)
				{
					feverStartTime = null;
				}

				return feverStartTime;
			}

			set
			{
				// Null is stored as the MinValue string, which the getter turns back into null.
				PlayerPrefs.SetString(PrefKey.FeverStartTime.ToString(), (value ?? System.DateTime.MinValue).ToString());
				feverStartTime = value;
			}
		}

		public bool SEPlay
		{
			get
			{
				// Sound effects default to on; any stored value other than 0 counts as true.
				int num = PlayerPrefs.GetInt(PrefKey.SEPlay.ToString(), 1);
				if(num == 0)
				{
					sEPlay = false;
				}
				else
				{
					sEPlay = true;
				}


				return sEPlay;
			}

			set
			{
			if (value)
			{
				PlayerPrefs.SetInt(PrefKey.SEPlay.ToString(), 1);
			}
			else
			{
				PlayerPrefs.SetInt(PrefKey.SEPlay.ToString(), 0);
			}

				sEPlay = value;
			}
		}

		public int BannerCount
	{
			get
			{
				// An unset counter reads as 1.
				bannerCount = PlayerPrefs.GetInt(PrefKey.BannerCount.ToString(), 1);
				return bannerCount;
			}

			set
			{
				PlayerPrefs.SetInt(PrefKey.BannerCount.ToString(), value);
				bannerCount = value;
			}
		}
	public bool IsCharge
	{
		get
		{
			// An unset key reads as false.
			int num = PlayerPrefs.GetInt(PrefKey.IsCharge.ToString(), 0);
			if (num == 0)
			{
				isCharge = false;
			}
			else
			{
				isCharge = true;
			}

			return isCharge;
		}

		set
		{
			if (value)
			{
				PlayerPrefs.SetInt(PrefKey.IsCharge.ToString(), 1);
			}
			else
			{
				PlayerPrefs.SetInt(PrefKey.IsCharge.ToString(), 0);
			}

			isCharge = value;
		}
	}

	public int[] PopItem
	{
		get
		{
			if (popItem == null)
			{
				string str = PlayerPrefs.GetString(PrefKey.PopItem.ToString());

				popItem = new int[20];
				// With nothing saved, all 20 slots start at 3.
				if (string.IsNullOrEmpty(str))
				{
					for (int i = 0; i < popItem.Length; i++)
					{
						popItem[i] = 3;
					}
				}
				else
				{
					for (int i = 0; i < popItem.Length; i++)
					{
						// Each slot is read from one character, so the stored string must be
						// digits.
						popItem[i] = int.Parse(str.Substring(i, 1));
					}
				}
			}

			return popItem;
		}

		set
		{
			if (value != null)
			{
				StringBuilder strb = new StringBuilder();
				for (int i = 0; i < value.Length; i++)
				{
					// Append writes each int in decimal, and the getter reads one character per
					// slot, so only values 0–9 keep their slot positions when read back.
					strb.Append(value[i]);
				}

				PlayerPrefs.SetString(PrefKey.PopItem.ToString(), strb.ToString());
			}

			popItem = value;
		}
	}
}
