/// <summary>
/// Five craft lines, valued zero to four in declaration order.
/// </summary>
public enum CRAFTLINES
{
    inhibitor,
    component1,
    component2,
    component3,
    gold
}
