/// <summary>
/// Five game states; menu is zero, so unset state reads menu.
/// </summary>
public enum GAMESTATE_ENUM
{
    menu,
    game,
    chooseHero,
    preparations,
    end
}
