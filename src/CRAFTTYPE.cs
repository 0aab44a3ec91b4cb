/// <summary>
/// Three craft kinds; consumables is zero, the default for unset fields.
/// </summary>
public enum CRAFTTYPE {consumables,mechanics,foodmaking}
