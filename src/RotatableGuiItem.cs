using UnityEngine;

/// <summary>
/// Draws a texture turned by angle degrees about its centre, such as the speed meter's needle. The
/// rect is in the 291x485 reference units that Globals.scaleRect stretches.
/// </summary>
public class RotatableGuiItem : MonoBehaviour {

    public Texture2D texture;
    public Rect rect;
    public float angle;

    void OnGUI ()
    {
        Rect scaled = Globals.scaleRect(rect);
        GUIUtility.RotateAroundPivot(angle, scaled.center);
        GUI.DrawTexture(scaled, texture);
        GUIUtility.RotateAroundPivot(-angle, scaled.center);
    }
}
