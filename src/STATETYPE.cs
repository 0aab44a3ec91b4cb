public enum STATETYPE
{
    /// <summary>
    /// none is 0, the default for a state that was never set.
    /// </summary>
    none,
    

    firstStrike,
    fullProtection,
    resurrection,      
    
    // item from orc boss
    corrosion,
    deathProtection,
    immuneSleep,
    cannibal,

    physImun,
    archer,//make range attack
    ambush, // first type of debuff monster. After dead it returns backpack

    //new
    slow,
    magicresist,        
    fighter,
    /// <summary>
    /// piercing (14) and pierceMode (18) are separate members with separate values.
    /// </summary>
    piercing,//armorPiercing
    magicAttacker,
    doubleFire,//monster make attack twice
    //new begin monsters
    invisible,
    /// <summary>
    /// pierceMode is 18 here and 8 in SPELL_TYPE, so a numeric cast between them lands on the wrong
    /// member.
    /// </summary>
    pierceMode,
    suddenAttack,//сторож трикстер
    splashHit,//opgre templar
    //Hero perks
    healPerLevel,
    manaPerLevel,  
    heartHealBonus,
    //hero race
    vampiricHero,//бонус кровь
    mazahizmHero,//бонус шанс
    bashHero,//бонус атака
    pikeArmorHero,//броня защита
    perk_spikes,//pickSkill
    perk_looter,//pickSkill
    perk_dualweapons,//pickSkill
    perk_eagleEye,//pickSkill
    h_spellExpert,//бонус для магического класса -- опыт за лвл выше
    //new states
    weaken,//монстры с отрицательным состоянием перса вешают дебафф
    evilMark,//метка зла при каждой атаке на перса перс теряет здоровье
    dodger,//противник с этим статусом атаку увернулся
    stuned,//заглушка на 1 атаку перса
    badArmor,//коэф психа - армор всегда добивает для обоих
    arrogance,//обназ цель
    /// <summary>
    /// alchemy is last at 39. Append new states after it so that earlier values stay put.
    /// </summary>
    alchemy//unlock rune for consum
}
