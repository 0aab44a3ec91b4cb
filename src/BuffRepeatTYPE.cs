/// <summary>
/// Two repeat modes; once is zero, so unset values mean once.
/// </summary>
public enum BuffRepeatTYPE
{
    once,
    repeatable
}
