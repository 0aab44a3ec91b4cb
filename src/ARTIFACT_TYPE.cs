/// <summary>
/// Four artifact kinds; weapon is zero, the default for unset fields.
/// </summary>
public enum ARTIFACT_TYPE
{
    weapon,
    armor,
    misc,
    shield
}
