/*
 * Fills an idol notification with the idol's sprite and a localized title and description from the
 * IDOLS table, chosen by idol type.
 */
using UnityEngine;

public class NotifyTotem : MonoBehaviour {
    [SerializeField]
    private textHandler tMesh_leib;
    [SerializeField]
    private textHandler tMesh_text;
    [SerializeField]
    private tk2dSprite sprite_idol;

    [SerializeField]
    private idol _idol;

    public void INI(idol _idol) {
        this._idol = _idol; 
        // Only the sprite id is taken from the idol's own sprite.
        sprite_idol.SetSprite(_idol.selfSprite.spriteId);
 
        // Each case uses the key "<type>_name" for the title and the bare type key for the
        // description. An idol type with no case here leaves both texts unchanged.
        switch (_idol.idolType) {
            case idol.IDOLTYPE.heal:
                tMesh_leib.SetText("IDOLS", "heal_name");
                tMesh_text.SetText("IDOLS", "heal");
                break;
            case idol.IDOLTYPE.randomTrap:
                tMesh_leib.SetText("IDOLS", "randomTrap_name");
                tMesh_text.SetText("IDOLS", "randomTrap");
                break;
            case idol.IDOLTYPE.shield:
                tMesh_leib.SetText("IDOLS", "shield_name");
                tMesh_text.SetText("IDOLS", "shield");
                break;
            case idol.IDOLTYPE.attack:
                tMesh_leib.SetText("IDOLS", "attack_name");
                tMesh_text.SetText("IDOLS", "attack");
                break;
        }
    }
}
