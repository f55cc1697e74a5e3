/*
 * Maps an average to a level from 1 to 30 via ascending thresholds, returning the first matching
 * index plus one.
 */
using UnityEngine;

public class Game04DataLevel
{

	public static int LevelResult(float calcAverage)
	{
		int nLevelResult = -1;
		for (int i = 0; i < 30; i++)
		{
			if (i == 0 && calcAverage < 8000)
			{
				nLevelResult = i;
				break;
			}
			if (i == 1 && calcAverage < 8500)
			{
				nLevelResult = i;
				break;
			}
			if (i == 2 && calcAverage < 9000)
			{
				nLevelResult = i;
				break;
			}
			if (i == 3 && calcAverage <= 9490)
			{
				nLevelResult = i;
				break;
			}
			if (i == 4 && calcAverage <= 9500)
			{
				nLevelResult = i;
				break;
			}
			// From index 5 the bound grows 500 per step from 10000: 10200 first matches index 6,
			// giving level 7.
			if (calcAverage <= ((i - 5) * 500) + 10000)
			{
				nLevelResult = i;
				break;
			}

		}

		//30단계 추가
		if (nLevelResult == -1)
		{
			nLevelResult = 30;
		}
		else
		{
			nLevelResult = nLevelResult + 1;
		}


		return nLevelResult;
	}
}
