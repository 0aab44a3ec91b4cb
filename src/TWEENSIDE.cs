/// <summary>
/// Two tween directions; HOR is zero, the default for unset fields.
/// </summary>
public enum TWEENSIDE
{
    HOR, VERT
}
