// MHUtils의 개발 모드
public enum ENUM_DEV_MODE
{
    Debug = 0
}
