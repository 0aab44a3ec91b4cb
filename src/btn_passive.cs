/*
 * The component holds nothing but a nested enum of four button states.
 */
using UnityEngine;

public class btn_passive : MonoBehaviour {

    public enum BUTTONSTATUS
    {
        hide,
        learn,
        idle,
        selected
    }
}
