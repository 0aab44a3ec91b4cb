/// <summary>
/// Parameterless void delegate for quest actions, returning no value.
/// </summary>
public delegate void QUEST_CLASS_ACTIONSDELEGATE();
