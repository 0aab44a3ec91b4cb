/// <summary>
/// Three game-over modes; normal is zero, the default for unset fields.
/// </summary>
public enum GAMEOVERTYPE
{
    normal,infinite,quest
}
