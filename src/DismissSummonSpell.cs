/// <summary>
/// Delegate taking an int by ref, so handlers can alter it.
/// </summary>
public delegate void MENUSCROLLSPELLS_DELEGATE(ref int val);
