/// <summary>
/// Three button skill states: locked (the zero default), opened, selected.
/// </summary>
public enum BUTTONSKILLSTATUS
{
    locked,
    opened,
    selected
}
