/// <summary>
/// Twelve rate kinds follow none, which holds zero and is the default.
/// </summary>
public enum Rate_TYPE
{
    none,
    accuracy,
    luck,
    durability,
    armor,
    dodgeChance,
    criticalChance,
    criticalRate,
    protectionRate,
    attack_rate,
    magicalProtectionRate,
    armorDurability,
    piercing
}
