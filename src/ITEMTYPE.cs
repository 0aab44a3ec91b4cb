/// <summary>
/// Six item kinds; buffItem is zero, the default for unset fields.
/// </summary>
public enum ITEMTYPE
{
    buffItem,artifactItem,inhibitor,misc,weapon,shield
}
