/// <summary>
/// Turns a score into a level from 1 to 30 by testing thresholds in order and returning the first
/// matching bracket index plus one. Below 8000 gives 1 and up to 9500 gives 5. After that the steps
/// are 500 wide starting at 10000, so 10700 gives 8, and any score above 21500 gives 30.
/// </summary>
public class GameDataLevel
{
    public static int LevelResult(float score)
    {
        int level = -1;

        for (int c = 0; c < 30; ++c)
        {
            if (c == 0 && score < 8000)
            {
                level = c;
                break;
            }
            else if (c == 1 && score < 8500)
            {
                level = c;
                break;
            }
            else if (c == 2 && score < 9000)
            {
                level = c;
                break;
            }
            else if (c == 3 && score <= 9490)
            {
                level = c;
                break;
            }
            else if (c == 4 && score <= 9500)
            {
                level = c;
                break;
            }
            else if (score <= (c - 5) * 500 + 10000)
            {
                level = c;
                break;
            }
        }

        if (level == -1)
            level = 30;
        else
            ++level;

        return level;
    }

}
