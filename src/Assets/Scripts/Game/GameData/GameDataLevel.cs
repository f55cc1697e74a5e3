public class GameDataLevel
{
    public static int LevelResult(float a)
    {
        int i = -1;

        for (int c = 0; c < 30; ++c)
        {
            if (c == 0 && a < 8000)
            {
                i = c;
                break;
            }
            else if (c == 1 && a < 8500)
            {
                i = c;
                break;
            }
            else if (c == 2 && a < 9000)
            {
                i = c;
                break;
            }
            else if (c == 3 && a <= 9490)
            {
                i = c;
                break;
            }
            else if (c == 4 && a <= 9500)
            {
                i = c;
                break;
            }
            else if (a <= (c - 5) * 500 + 10000)
            {
                i = c;
                break;
            }
        }

        if (i == -1)
            i = 30;
        else
            ++i;

        return i;
    }

}
