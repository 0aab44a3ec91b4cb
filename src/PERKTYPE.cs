/// <summary>
/// Three perk kinds; skill is zero, the default for unset fields.
/// </summary>
public enum PERKTYPE
{
    skill,
    spell,
    flaw
}
