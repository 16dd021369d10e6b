/*
 * Holds a font and a bold flag as static fields, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class FontReSetter : MonoBehaviour {

	public static Font myFont;
	public static bool IsBold;
}
