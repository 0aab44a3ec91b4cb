/// <summary>
/// Parameterless void delegate; any such method can be attached.
/// </summary>
public delegate void NOTIFICATORDELEGATE();
