/// <summary>
/// Two item sizes; normal is zero, the default for unset fields.
/// </summary>
public enum ITEMSIZE{
    normal,
    big
}
