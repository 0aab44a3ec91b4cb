/*
 * Shows one armory artifact slot. INI finds the current hero's artifact of this button's type,
 * draws its icon and greys and locks it when blocked. A click plays a press pulse and broadcasts
 * this button for selection.
 */
using UnityEngine;

public class ButtonArtifact : MonoBehaviour
{
    public ARTIFACT_TYPE artifactType;
    [SerializeField] tk2dSprite sprite_icon;
    [SerializeField] tk2dSprite sprite_border;
    [SerializeField] GameObject obj_lock;
    [SerializeField] tk2dUIItem uiItem;

    public Artifact itemArtifact;

    private void Awake()
    {
    }

    void Start()
    {
    }

    void OnEnable()
    {
        uiItem.OnClickUIItem += Clicked;
    }

    void OnDisable()
    {
        uiItem.OnClickUIItem -= Clicked;
    }

    public void INI()
    {
        // Matches on both the current hero's ID and artifactType; the lines below read the result,
        // so such an entry must exist.
        itemArtifact = Artifact.ArtifactsInStack.Find(item => item.heroID == globalVals.heroData.HEROID && artifactType == item.artifact_type);

        sprite_icon.SetSprite(itemArtifact.artifactSpriteID);
        if (itemArtifact.isBlocked)
        {
            sprite_icon.color = new Color(0.5f, 0.5f, 0.5f, 1);
            sprite_border.SetSprite("icon_borderGrey");
            obj_lock.SetActive(true);
        }
        else
        {
            sprite_icon.color = new Color(1, 1, 1, 1);
            sprite_border.SetSprite("icon_border");
            obj_lock.SetActive(false);
        }
    }

    void Clicked(tk2dUIItem uiItem)
    {
        Tween.Scale<GameObject>(gameObject, 1f, 0.9f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
        Messenger.Broadcast("prepMenu_Armory_SelectItem", this);
    }
}
