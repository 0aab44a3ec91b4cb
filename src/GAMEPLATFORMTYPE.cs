/// <summary>
/// Four platform kinds; pc is zero, the default for unset fields.
/// </summary>
public enum GAMEPLATFORMTYPE
{
    pc,mobile,local,custom
}
