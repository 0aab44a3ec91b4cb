/// <summary>
/// Two sides, left and right; left is the zero default.
/// </summary>
public enum BUTTONSKILLSIDE
{
    left,
    right
}
