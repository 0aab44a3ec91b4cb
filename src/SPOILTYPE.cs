/// <summary>
/// Three spoil kinds; alchemy is zero, the default for unset fields.
/// </summary>
public enum SPOILTYPE
{
	alchemy,food,tech
}
