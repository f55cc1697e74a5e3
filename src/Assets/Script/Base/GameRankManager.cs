using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorteRixEngine;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GameRankManager : Singleton<GameRankManager>
{
	public delegate void OnRankDataChange(int type, int userRank, List<string[]> data, int bgIndex);

	private readonly string strPath = "Output/rank103";

	private JObject jObject;

	private JArray jArraySolo;

	private JArray jArrayTop;

	private int nDatabaseIndex;

	private int nUserDataIndex;

	private event OnRankDataChange OnRankDataChanged;

	public void OnCallbackRankDataChanged(OnRankDataChange OnRankDataChanged)
	{
		this.OnRankDataChanged = OnRankDataChanged;
	}

	public void AddRank(string json)
	{
		JObject jObjectRank = JObject.Parse(json);
		nDatabaseIndex++;
		jObjectRank.Add("index", nDatabaseIndex);
		nUserDataIndex = nDatabaseIndex;
		jArraySolo.Add(jObjectRank);
		bool bAddToTop = true;
		if (!jObjectRank["name"].ToString().Equals("GUEST"))
		{
			for (int i = 0; i < jArrayTop.Count; i++)
			{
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
			for (int j = 0; j < nShowCount; j++)
			{
				string[] item = new string[7]
				{
					(j + 1).ToString(),
					jArray[j]["name"].ToString(),
					jArray[j]["time"].ToString(),
					jArray[j]["hit"].ToString(),
					jArray[j]["miss"].ToString(),
					jArray[j]["penalty"].ToString(),
					jArray[j]["bullet"].ToString()
				};
				list.Add(item);
			}
			this.OnRankDataChanged.Invoke(type, -1, list, 0);
		}
		else if (nUserIndex > 12)
		{
			for (int k = 0; k < 10; k++)
			{
				string[] item2 = new string[7]
				{
					(k + 1).ToString(),
					jArray[k]["name"].ToString(),
					jArray[k]["time"].ToString(),
					jArray[k]["hit"].ToString(),
					jArray[k]["miss"].ToString(),
					jArray[k]["penalty"].ToString(),
					jArray[k]["bullet"].ToString()
				};
				list.Add(item2);
			}
			for (int l = nUserIndex - 2; l < nUserIndex + 1; l++)
			{
				string[] item3 = new string[7]
				{
					(l + 1).ToString(),
					jArray[l]["name"].ToString(),
					jArray[l]["time"].ToString(),
					jArray[l]["hit"].ToString(),
					jArray[l]["miss"].ToString(),
					jArray[l]["penalty"].ToString(),
					jArray[l]["bullet"].ToString()
				};
				list.Add(item3);
			}
			int nAfterEnd = 1;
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
				for (int m = 1; m < nAfterEnd; m++)
				{
					int nRow = nUserIndex + m;
					string[] item4 = new string[7]
					{
						(nRow + 1).ToString(),
						jArray[nRow]["name"].ToString(),
						jArray[nRow]["time"].ToString(),
						jArray[nRow]["hit"].ToString(),
						jArray[nRow]["miss"].ToString(),
						jArray[nRow]["penalty"].ToString(),
						jArray[nRow]["bullet"].ToString()
					};
					list.Add(item4);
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
			for (int n = 0; n < nShowCount; n++)
			{
				string[] item5 = new string[7]
				{
					(n + 1).ToString(),
					jArray[n]["name"].ToString(),
					jArray[n]["time"].ToString(),
					jArray[n]["hit"].ToString(),
					jArray[n]["miss"].ToString(),
					jArray[n]["penalty"].ToString(),
					jArray[n]["bullet"].ToString()
				};
				list.Add(item5);
			}
			this.OnRankDataChanged.Invoke(type, nUserIndex + 1, list, 0);
		}
	}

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

	public void ResetRank()
	{
		jArraySolo.Clear();
		jArrayTop.Clear();
		nDatabaseIndex = 0;
		SaveRankData();
	}

	public void SortRank()
	{
		IOrderedEnumerable<JToken> orderedEnumerable = from jToken in jArraySolo.ToList()
			orderby int.Parse(jToken["time"].ToString()), int.Parse(jToken["bullet"].ToString())
			select jToken;
		jArraySolo = new JArray(orderedEnumerable);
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
		nDatabaseIndex = (int)jObject["idx"];
		jArraySolo = jObject["solo"] as JArray;
		jArrayTop = jObject["top"] as JArray;
	}

	private void SaveRankData()
	{
		jObject["idx"] = nDatabaseIndex;
		jObject["solo"] = jArraySolo;
		jObject["top"] = jArrayTop;
		try
		{
			MHFileManager.CreateDirectory("Output");
			Singleton<LibAES256>.Instance.Write(MHFileManager.PathForDocumentsFile(strPath), jObject.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
			Debug.Log("File Write Fall");
		}
	}
}
