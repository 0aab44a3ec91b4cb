using UnityEngine;

/// <summary>
/// Inv_cell subclass adding an artifact type, a base icon ID and a background sprite.
/// </summary>
public class inv_artifact : Inv_cell
{
    public ARTIFACT_TYPE artifactType;
    private string base_IconID;
    [SerializeField]
    private tk2dSprite bg_sprite;
}
