/// <summary>
/// Four quest kinds; the trailing comma after the last is legal.
/// </summary>
public enum QUEST_TYPE {
    kill,killAll,killBoss,CollectReagents,
}
