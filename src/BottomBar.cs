/*
 * Holds the bottom bar's select button object and text label, which menu screens rewire as they
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomBar : MonoBehaviour {
    public GameObject select;									
    public Text bottomBarText;
}
