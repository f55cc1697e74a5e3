/*
 * Keeps a persisted leaderboard of game results in two JSON arrays: "solo" holds every submitted
 * run, and "top" keeps one best run per named player, while runs named GUEST are always added.
 * LoadRankData must run first, because it creates or reads the arrays that every other method
 * uses. AddRank stamps each run with an increasing index and merges it into both arrays. SortRank
 * then reorders the arrays, saves them and, through CheckUserRank, pushes a display slice of each
 * array to the single registered callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorteRixEngine;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GameRankManager : Singleton<GameRankManager>
{
	/// <summary>
	/// Receives the board type (0 solo, 1 top), the user's 1-based position or -1, rows of seven
	/// strings (rank, name, time, hit, miss, penalty, bullet) and a background index.
	/// </summary>
	public delegate void OnRankDataChange(int type, int userRank, List<string[]> data, int bgIndex);

	private readonly string strPath = "Output/rank103";

	private JObject jObject;

	private JArray jArraySolo;

	private JArray jArrayTop;

	private int nDatabaseIndex;

	private int nUserDataIndex;

	private event OnRankDataChange OnRankDataChanged;

	/// <summary>
	/// Replaces any earlier handler rather than adding to it. CheckUserRank invokes it without a
	/// null check, so register a handler before AddRank or SortRank runs.
	/// </summary>
	public void OnCallbackRankDataChanged(OnRankDataChange OnRankDataChanged)
	{
		this.OnRankDataChanged = OnRankDataChanged;
	}

	public void AddRank(string json)
	{
		JObject jObjectRank = JObject.Parse(json);
		// The running index is the only way to find the latest run again after sorting;
		// CheckUserRank matches on nUserDataIndex.
		nDatabaseIndex++;
		jObjectRank.Add("index", nDatabaseIndex);
		nUserDataIndex = nDatabaseIndex;
		jArraySolo.Add(jObjectRank);
		bool bAddToTop = true;
		if (!jObjectRank["name"].ToString().Equals("GUEST"))
		{
			for (int i = 0; i < jArrayTop.Count; i++)
			{
				// Only the first top entry with the same name is compared. A slower run is
				// dropped, while an equal or faster run replaces the old entry.
				if (!jObjectRank["name"].ToString().Equals(jArrayTop[i]["name"].ToString()))
				{
					continue;
				}
				float fNewTime = (float)jObjectRank["time"];
				float fTopTime = (float)jArrayTop[i]["time"];
				if (fNewTime > fTopTime)
				{
					bAddToTop = false;
					break;
				}
				jArrayTop.RemoveAt(i);
				break;
			}
		}
		if (bAddToTop)
		{
			jArrayTop.Add(jObjectRank);
		}
		SortRank();
	}

	private void CheckUserRank(JArray jArray, int type)
	{
		int nUserIndex = -1;
		for (int i = 0; i < jArray.Count; i++)
		{
			if ((int)jArray[i]["index"] == nUserDataIndex)
			{
				nUserIndex = i;
				break;
			}
		}
		int nShowCount;
		// The display shows at most 15 rows.
		if (jArray.Count > 15)
		{
			nShowCount = 15;
		}
		else
		{
			nShowCount = jArray.Count;
		}
		List<string[]> list = new List<string[]>();
		if (GameDataPlayer.bIsFail)
		{
			for (int i = 0; i < nShowCount; i++)
			{
				string[] item = new string[7]
				{
					(i + 1).ToString(),
					jArray[i]["name"].ToString(),
					jArray[i]["time"].ToString(),
					jArray[i]["hit"].ToString(),
					jArray[i]["miss"].ToString(),
					jArray[i]["penalty"].ToString(),
					jArray[i]["bullet"].ToString()
				};
				list.Add(item);
			}
			this.OnRankDataChanged.Invoke(type, -1, list, 0);
		}
		else if (nUserIndex > 12)
		{
			for (int i = 0; i < 10; i++)
			{
				string[] item = new string[7]
				{
					(i + 1).ToString(),
					jArray[i]["name"].ToString(),
					jArray[i]["time"].ToString(),
					jArray[i]["hit"].ToString(),
					jArray[i]["miss"].ToString(),
					jArray[i]["penalty"].ToString(),
					jArray[i]["bullet"].ToString()
				};
				list.Add(item);
			}
			for (int i = nUserIndex - 2; i < nUserIndex + 1; i++)
			{
				string[] item = new string[7]
				{
					(i + 1).ToString(),
					jArray[i]["name"].ToString(),
					jArray[i]["time"].ToString(),
					jArray[i]["hit"].ToString(),
					jArray[i]["miss"].ToString(),
					jArray[i]["penalty"].ToString(),
					jArray[i]["bullet"].ToString()
				};
				list.Add(item);
			}
			int nAfterEnd = 1;
			// Counts how many following rows exist: 3 means two more rows and 2 means one more,
			// because the loop starts at 1.
			if (jArray.Count > nUserIndex + 2)
			{
				nAfterEnd = 3;
			}
			else if (jArray.Count > nUserIndex + 1)
			{
				nAfterEnd = 2;
			}
			try
			{
				for (int i = 1; i < nAfterEnd; i++)
				{
					int nRow = nUserIndex + i;
					string[] item = new string[7]
					{
						(nRow + 1).ToString(),
						jArray[nRow]["name"].ToString(),
						jArray[nRow]["time"].ToString(),
						jArray[nRow]["hit"].ToString(),
						jArray[nRow]["miss"].ToString(),
						jArray[nRow]["penalty"].ToString(),
						jArray[nRow]["bullet"].ToString()
					};
					list.Add(item);
				}
			}
			catch (Exception ex)
			{
				GameRankManager.print(ex);
				GameRankManager.print(nUserIndex);
				GameRankManager.print(nUserIndex + nAfterEnd);
			}
			this.OnRankDataChanged.Invoke(type, nUserIndex + 1, list, 1);
		}
		else
		{
			for (int i = 0; i < nShowCount; i++)
			{
				string[] item = new string[7]
				{
					(i + 1).ToString(),
					jArray[i]["name"].ToString(),
					jArray[i]["time"].ToString(),
					jArray[i]["hit"].ToString(),
					jArray[i]["miss"].ToString(),
					jArray[i]["penalty"].ToString(),
					jArray[i]["bullet"].ToString()
				};
				list.Add(item);
			}
			// If the run is not in this array, nUserIndex stays -1 and the reported rank becomes
			// 0.
			this.OnRankDataChanged.Invoke(type, nUserIndex + 1, list, 0);
		}
	}

	/// <summary>
	/// Reads the first five solo entries in their current order, which is ascending time only once
	/// SortRank has run.
	/// </summary>
	public List<string[]> GetTop5()
	{
		List<string[]> list = new List<string[]>();
		int nShowCount;
		if (jArraySolo.Count > 5)
		{
			nShowCount = 5;
		}
		else
		{
			nShowCount = jArraySolo.Count;
		}
		for (int i = 0; i < nShowCount; i++)
		{
			string[] item = new string[7]
			{
				(i + 1).ToString(),
				jArraySolo[i]["name"].ToString(),
				jArraySolo[i]["time"].ToString(),
				jArraySolo[i]["hit"].ToString(),
				jArraySolo[i]["miss"].ToString(),
				jArraySolo[i]["penalty"].ToString(),
				jArraySolo[i]["bullet"].ToString()
			};
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// This does not notify the callback and leaves nUserDataIndex unchanged.
	/// </summary>
	public void ResetRank()
	{
		jArraySolo.Clear();
		jArrayTop.Clear();
		nDatabaseIndex = 0;
		SaveRankData();
	}

	public void SortRank()
	{
		// Sorts ascending by time, then by bullet. Both values are parsed as integers.
		IOrderedEnumerable<JToken> orderedEnumerable = from jToken in jArraySolo.ToList()
			orderby int.Parse(jToken["time"].ToString()), int.Parse(jToken["bullet"].ToString())
			select jToken;
		jArraySolo = new JArray(orderedEnumerable);
		// Only one entry is removed, so this caps the array at 10000 when a single run is added at
		// a time.
		if (jArraySolo.Count > 10000)
		{
			jArraySolo.RemoveAt(10000);
		}
		orderedEnumerable = from jToken in jArrayTop.ToList()
			orderby int.Parse(jToken["time"].ToString()), int.Parse(jToken["bullet"].ToString())
			select jToken;
		jArrayTop = new JArray(orderedEnumerable);
		if (jArrayTop.Count > 10000)
		{
			jArrayTop.RemoveAt(10000);
		}
		SaveRankData();
		CheckUserRank(jArraySolo, 0);
		CheckUserRank(jArrayTop, 1);
	}

	public void LoadRankData()
	{
		// Clearing the fields first means a failed read never leaves old arrays in place.
		jObject = null;
		jArraySolo = null;
		jArrayTop = null;
		try
		{
			if (File.Exists(MHFileManager.PathForDocumentsFile(strPath)))
			{
				jObject = JObject.Parse(Singleton<LibAES256>.Instance.Read(MHFileManager.PathForDocumentsFile(strPath)));
			}
			else
			{
				jArraySolo = new JArray();
				jArrayTop = new JArray();
				jObject = new JObject
				{
					{
						"idx",
						0
					},
					{
						"solo",
						jArraySolo
					},
					{
						"top",
						jArrayTop
					}
				};
			}
		}
		catch (Exception ex)
		{
			jArraySolo = new JArray();
			jArrayTop = new JArray();
			jObject = new JObject
			{
				{
					"idx",
					0
				},
				{
					"solo",
					jArraySolo
				},
				{
					"top",
					jArrayTop
				}
			};
			Debug.LogError(ex);
		}
		// The fields are read back from jObject in every branch, so a loaded file and a fresh
		// structure are handled the same way.
		nDatabaseIndex = (int)jObject["idx"];
		jArraySolo = jObject["solo"] as JArray;
		jArrayTop = jObject["top"] as JArray;
	}

	private void SaveRankData()
	{
		jObject["idx"] = nDatabaseIndex;
		// SortRank builds new JArray instances, so they must be written back into jObject before
		// it is serialized.
		jObject["solo"] = jArraySolo;
		jObject["top"] = jArrayTop;
		try
		{
			MHFileManager.CreateDirectory("Output");
			Singleton<LibAES256>.Instance.Write(MHFileManager.PathForDocumentsFile(strPath), jObject.ToString());
		}
		catch (Exception ex)
		{
			// A failed write is only logged, and the data stays in memory.
			Debug.Log(ex);
			Debug.Log("File Write Fall");
		}
	}
}
