/// <summary>
/// Two versions; demo is zero, the default for an unset field.
/// </summary>
public enum GAMEVER
{
    demo,full
}
