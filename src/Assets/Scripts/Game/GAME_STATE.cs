// GameMainScript와 그 페이지들의 상태
public enum GAME_STATE
{
    NONE = 0,
    PORTOPEN,
    SHOOTER,
    START,
    RESULT,
    NOTICE,
    END,
    WAITING
}
