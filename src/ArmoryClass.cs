/*
 * Runs the artifact screen. Enabling it subscribes to the "CraftArtifact" and "ArmoryExit"
 * Messenger events, raises the shared gameState.Instance.gameLayer counter, refreshes each slot
 * with Check and shows the localized tip panel. Disabling it unsubscribes and re-enables the
 * forward button. Each frame, a mouse press and release that lie close together inside a vertical
 * band, while gameLayer equals 1, click the slot nearest the release point. RenderInfo fills the
 * detail panel from the static selectedArtifactButton, which INI clears, so a fresh open starts on
 * the tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmoryClass : MonoBehaviour
{
    public static ArmoryClass Instance;
    [SerializeField]
    private tk2dUIScrollableArea scrollArea;
    public List<Button_artifactItem> invButtons = new List<Button_artifactItem>();
    [SerializeField]
    private tk2dTextMesh tMesh_ArtifactName;
    [SerializeField]
    private textHandler tMesh_ArtifactDescr;
    [SerializeField]
    private textHandler tMesh_ArtifactTip;
    [SerializeField]
    private tk2dBaseSprite spr_indicator;
    [SerializeField]
    private tk2dTextMesh tMesh_ArtifactVal;
    [SerializeField]
    private GameObject obj_Artifactlevel;
    [SerializeField]
    private tk2dTextMesh tMesh_artifactLevel;
    [SerializeField]
    private GameObject craftObj;
    [SerializeField]
    private Transform itemsParent;
    [SerializeField]
    private LayerMask mask;
    private Vector2 posTap_down=new Vector2(0,0);
    /// <summary>
    /// Static and public. RenderInfo(false) shows details only while it is non-null, and INI resets
    /// it to null on each enable.
    /// </summary>
    public static Button_artifactItem selectedArtifactButton;
    [SerializeField]
    private GameObject bg;
    [SerializeField]
    private button_sprite btnForward;
    void OnEnable()
    {
        obj_Artifactlevel.SetActiveRecursively(false);
        Messenger.AddListener("CraftArtifact", CraftArtifact);
        Messenger.AddListener("ArmoryExit", ArmoryExit);
        // OnEnable increments this counter, and checkPress handles taps only while it is exactly
        // 1.
        gameState.Instance.gameLayer++;
        INI();
    }
    void OnDisable()
    {
        Messenger.RemoveListener("CraftArtifact", CraftArtifact);
        Messenger.RemoveListener("ArmoryExit", ArmoryExit);
        btnForward.inactive = false;
    }
    void CraftArtifact()
    {
        craftObj.SetActiveRecursively(true);
    }
    void ArmoryExit()
    {
        globalVals.notAllowedToTapGlobal = true;
        // notAllowedToTapGlobal is raised before the 0.2 s fade of bg from alpha 0 to 1. The scene
        // loads only in the tween's completion callback, ArmoryExit_routine.
        Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0, 1, 0.2f, ArmoryExit_routine, EasingType.Quadratic, Easing.EaseIn);
    }
    void ArmoryExit_routine()
    {
        Application.LoadLevel("game");
    }
    void Awake()
    {
        Instance = this;
        // The scene's slots show the artifacts in the order the data lists them.
        for (int i = 0; i < invButtons.Count; i++)
        {
            // Slot i takes entry i, so ArtifactsInStack needs at least invButtons.Count entries or
            // the indexer throws.
            invButtons[i].INI(Artifact.ArtifactsInStack[i]);
        }
    }
    void Start()
    {
        cameraScript.Instance.AddBlack(0, 0.3f);
    }
    void INI()
    {
        foreach(Button_artifactItem btn in invButtons)
        {
            btn.Check();
        }
        selectedArtifactButton = null;
        craftObj.SetActiveRecursively(false);
        RenderInfo(true);
    }
    /// <summary>
    /// Set for 0.05 s after a slot is clicked, so a second release in that window is ignored.
    /// </summary>
    bool pressHolder=false;
    void Update()
    {
        checkPress();
    }
    void checkPress()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The press point is converted to world coordinates, so the drag test and the band
            // test below both use world units.
            posTap_down = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButtonUp(0))
        {
            Vector2 posTap_up = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A squared distance under 200 means the pointer moved less than about 14.1 units. For
            // example, down at (100,400) and up at (110,405) gives 100+25=125, which counts as a
            // tap. A straight 15-unit move gives 225 and is ignored.
            if (Vector2.SqrMagnitude(posTap_down - posTap_up) < 200)
            {
                      if (gameState.Instance.gameLayer == 1 && !pressHolder)
                        {
                            // Only releases strictly between y 319 and 770 pick a slot.
                            if (posTap_up.y > 319 && posTap_up.y < 770)
                            {
                                HitNearest(posTap_down, posTap_up);
                            }
                        }
            }
        }
    }
    /// <summary>
    /// Linearly scans invButtons and keeps the slot whose transform is closest to p. The strict
    /// &lt; keeps the earlier slot on ties, and an empty list leaves closestCell null, so nothing
    /// is clicked. p arrives with z 0, so a slot's z offset adds to its distance.
    /// </summary>
    void HitNearest(Vector3 posTap_down, Vector3 p)
    {
        Button_artifactItem closestCell = null;
        var dist = float.PositiveInfinity;
        for (int i = 0; i < invButtons.Count; i++)
        {
            Button_artifactItem _cell = invButtons[i];
            Vector3 cellPos = _cell.transform.position;
            var curDist = Vector3.Distance(cellPos, p);
            if (curDist < dist)
            {
                closestCell = _cell;
                dist = curDist;
            }
        }
        if (closestCell != null)
        {
            closestCell.click();
            pressHolder = true;
            // Invoke by name runs UnHoldPress after 0.05 s, which clears the hold.
            Invoke("UnHoldPress", 0.05f);
        }
    }
    void UnHoldPress()
    {
        pressHolder = false;
    }
    /// <summary>
    /// With isTip set, hides description, indicator and level, shows the tip and makes the forward
    /// button inactive. Otherwise shows the selected artifact's name, type icon, level, current
    /// value and info. With isTip false and no selection, nothing changes.
    /// </summary>
    public void RenderInfo(bool isTip=false)
    {
        if(isTip)
        {
            tMesh_ArtifactDescr.gameObject.SetActiveRecursively(false);
            spr_indicator.gameObject.SetActiveRecursively(false);
            tMesh_artifactLevel.gameObject.SetActiveRecursively(false);

            tMesh_ArtifactName.text = res.localization["armoryMenu"]["tip"];
            // maxChars is set to the string length so the mesh holds the whole text.
            tMesh_ArtifactName.maxChars = tMesh_ArtifactName.text.Length;
            tMesh_ArtifactName.Commit();

            tMesh_ArtifactTip.SetText(res.localization["armoryMenu"]["tipDescr"]);
            tMesh_ArtifactTip.gameObject.SetActiveRecursively(true);

            btnForward.inactive = true;

        }
        else if (selectedArtifactButton!=null)
        {
            tMesh_ArtifactTip.gameObject.SetActiveRecursively(false);

            tMesh_ArtifactName.text = selectedArtifactButton.item.lootName;
            tMesh_ArtifactName.maxChars = tMesh_ArtifactName.text.Length;
            tMesh_ArtifactName.Commit();

            // Only weapon, armor and shield set an icon; any other type keeps whichever sprite was
            // set last.
            switch (selectedArtifactButton.item.artifact_type)
            {
                case ARTIFACT_TYPE.weapon:
                    spr_indicator.SetSprite("icon_sword");
                    break;
                case ARTIFACT_TYPE.armor:
                    spr_indicator.SetSprite("icon_heart");
                    break;
                case ARTIFACT_TYPE.shield:
                    spr_indicator.SetSprite("iconGUI_shield");
                    break;
            }
            tMesh_artifactLevel.text = selectedArtifactButton.item.artifactProgressLevel.ToString();
            tMesh_artifactLevel.Commit();
            tMesh_ArtifactVal.text = selectedArtifactButton.item.artifactValue.curVal.ToString();
            tMesh_ArtifactVal.Commit();

            tMesh_ArtifactDescr.gameObject.SetActiveRecursively(true);
            tMesh_ArtifactDescr.SetText(selectedArtifactButton.item.GetArtifactInfo());

            spr_indicator.gameObject.SetActiveRecursively(true);
            tMesh_artifactLevel.gameObject.SetActiveRecursively(true);

            btnForward.inactive = false;
        }
      
    }
}
