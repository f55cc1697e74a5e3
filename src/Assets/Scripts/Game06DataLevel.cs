/*
 * Maps a float score to a level from 1 to 30 by testing rising thresholds. The loop index is the
 * zero-based level, and one is added on return; a score above every threshold also returns 30.
 */
using UnityEngine;

public class Game06DataLevel {

    public static int LevelResult(float score)
    {
        int level = -1;
        for(int i=0;i < 30; i++)
        {
            if (i == 0 && score < 8000)
            {
                level = i;
                break;
            }
            if (i == 1 && score < 8500)
            {
                level = i;
                break;
            }
            if (i == 2 && score < 9000)
            {
                level = i;
                break;
            }
            if (i == 3 && score <= 9490)
            {
                level = i;
                break;
            }
            if (i == 4 && score <= 9500)
            {
                level = i;
                break;
            }
            // From index 5 each step adds 500. A score of 10700 fails 10500 at i=6 and passes
            // 11000 at i=7, so the method returns 8.
            if (score <= (10000 + ((i - 5) * 500)))
            {
                level = i;
                break;
            }
        }

        if(level == -1)
        {
            level = 30;
        }
        else
        {
            level = level + 1;
        }
        return level;
    }
}
