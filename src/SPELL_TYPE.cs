public enum SPELL_TYPE
{
	none,
	fortification, // гекс1
    //person debuffs
	card_heroPoison, // гекскард1
    card_corrosion, // гекскард3 + гекс2
    card_horrendous, // гекскард4
	sleep, // гекс0

    //monster debuffs
    monsterPoisoned,//заклинание рунный самострел
    blinded,//заклинание магический заряд
    /// <summary>
    /// pierceMode is 8 here but 18 in STATETYPE, so casting between the two enums by number
    /// mismatches them.
    /// </summary>
    pierceMode,//заклинание гекс3 + гекскард2

}
