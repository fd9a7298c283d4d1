/*
 * Draws a "bests" panel with a brain picture in the middle, four names in the corners, hint text
 * and connector lines, all scaled from panelSize. It also places eight invisible buttons, one over
 * each corner and one over each quadrant of the brain. A click writes the matching name and
 * description into the static bestsPopUpTitle and bestsPopUpText and raises isBestsPopUpLaunched,
 * which turns the buttons off on later calls while that flag stays set. The GUI calls mean it must
 * run inside an OnGUI pass. Style alignments, GUI.matrix and GUI.color are changed for the drawing
 * and put back before it returns.
 */
using UnityEngine;

/// <summary>
/// Draws the graph in the test
/// </summary>
public partial class NewGraph_API : MonoBehaviour
{
    //Assets

    /// <summary>
    /// Draw the graph's elements
    /// </summary>
    /// <param name="panelSize">Size of the panel the screen items are drawn on</param>
    /// <param name="pivot">Pivot for the used values</param>
    public static void DrawBests(Rect panelSize, float pivot, string balanceName, string balanceDesc, string reactName, string reactDesc, string APSName, string APSDesc, string VPSName, string VPSDesc, NewInsightFeedback_Screen menuScreen)
    {
        // The matrix is saved so each rotated line below can be undone with GUI.matrix =
        // _original; RotateAroundPivot multiplies into the current matrix, so without the reset
        // the rotations would add up.
        Matrix4x4 _original = GUI.matrix;
        TextAnchor _oldSmallLabelLeftAlign = GUI.skin.GetStyle("SmallLabelLeft").alignment;
        // This alignment is written back at the end, after the hint labels have switched the style
        // between UpperLeft and UpperRight.
        TextAnchor smallLabelLeftAlign = GUI.skin.GetStyle("SmallLabelLeft").alignment;

        //Draw the base brain
        GUI.DrawTexture(new Rect(panelSize.width * 0.5f - (panelSize.width * 0.45f) / 2, panelSize.height * 0.5f - (panelSize.width * 0.385f) / 2, panelSize.width * 0.45f, panelSize.width * 0.385f), bestsBrain);

        // The buttons are only created when no popup is open and the tutorial is off, so clicks
        // cannot reach the panel under a popup.
        if (!popUpLaunched && !targetPopUpLaunched && !isBestsPopUpLaunched && !MCP.isTutorial)
        {
            //Buttons
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.025f, panelSize.height * 0.8f - GUI.skin.label.CalcHeight(new GUIContent(APSName), (panelSize.width * 0.2f)), panelSize.width * 0.2f, panelSize.height * 0.2f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                // Raising the flag keeps the button block from being created again until something
                // clears it, so only one popup shows at a time.
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = VPSName;
                bestsPopUpText = VPSDesc;
            }
            // The top-left corner area and the top-left brain quadrant both open the react text,
            // so the corner label and its quadrant give the same popup.
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.025f, panelSize.height * 0.03f, panelSize.width * 0.35f, panelSize.height * 0.2f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = reactName;
                bestsPopUpText = reactDesc;
            }
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.775f, panelSize.height * 0.03f, panelSize.width * 0.2f, panelSize.height * 0.2f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = balanceName;
                bestsPopUpText = balanceDesc;
            }
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.775f, panelSize.height * 0.8f - GUI.skin.label.CalcHeight(new GUIContent(VPSName), (panelSize.width * 0.2f)), panelSize.width * 0.2f, panelSize.height * 0.2f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = APSName;
                bestsPopUpText = APSDesc;
            }
            // The quadrant buttons are square, sized 0.15 of the width on both sides, and set at
            // 0.325 and 0.525 of the width. With a 1000 by 800 panel the top pair sits at y 180
            // and the bottom pair at y 460, each 150 by 150.
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.325f, panelSize.height * 0.225f, panelSize.width * 0.15f, panelSize.width * 0.15f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = reactName;
                bestsPopUpText = reactDesc;
            }
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.525f, panelSize.height * 0.225f, panelSize.width * 0.15f, panelSize.width * 0.15f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = balanceName;
                bestsPopUpText = balanceDesc;
            }
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.325f, panelSize.height * 0.575f, panelSize.width * 0.15f, panelSize.width * 0.15f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = VPSName;
                bestsPopUpText = VPSDesc;
            }
            if (menuScreen.DoButton(new Rect(panelSize.width * 0.525f, panelSize.height * 0.575f, panelSize.width * 0.15f, panelSize.width * 0.15f), string.Empty, "TransparentButton", true) && !MCP.isTutorial)
            {
                isBestsPopUpLaunched = true;
                bestsPopUpTitle = APSName;
                bestsPopUpText = APSDesc;
            }
        }

        //Names
        TextAnchor _oldMainLabelRightAlign = GUI.skin.GetStyle("MainLabelRight").alignment;
        TextAnchor _oldMainLabelLeftAlign = GUI.skin.GetStyle("MainLabelLeft").alignment;
        // Alignment is forced to the middle for these four labels, and the old values are written
        // back after them.
        GUI.skin.GetStyle("MainLabelRight").alignment = TextAnchor.MiddleRight;
        GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleLeft;
        // The bottom labels sit 0.73 of the height minus the wrapped text height, so longer names
        // grow upward. With h = 800 and a 40-pixel name, the rect starts at y 544.
        GUI.Label(new Rect(panelSize.width * 0.025f, panelSize.height * 0.73f - GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(VPSName), (panelSize.width * 0.2f)), panelSize.width * 0.2f, panelSize.height * 0.2f), VPSName, "MainLabelLeft");
        // A negative y together with middle alignment puts the top names at about 0.06 of the
        // height, above the line drawn at 0.1.
        GUI.Label(new Rect(panelSize.width * 0.025f, panelSize.height * -0.04f, panelSize.width * 0.35f, panelSize.height * 0.2f), reactName, "MainLabelLeft");
        GUI.Label(new Rect(panelSize.width * 0.775f, panelSize.height * -0.04f, panelSize.width * 0.2f, panelSize.height * 0.2f), balanceName, "MainLabelRight");
        GUI.Label(new Rect(panelSize.width * 0.775f, panelSize.height * 0.73f - GUI.skin.GetStyle("MainLabelRight").CalcHeight(new GUIContent(APSName), (panelSize.width * 0.2f)), panelSize.width * 0.2f, panelSize.height * 0.2f), APSName, "MainLabelRight");
        GUI.skin.GetStyle("MainLabelRight").alignment = _oldMainLabelRightAlign;
        GUI.skin.GetStyle("MainLabelLeft").alignment = _oldMainLabelLeftAlign;
        // The dark blue tint covers the hint text and all the lines until the colour is reset to
        // white at the end.
        GUI.color = darkBlue;
        TextAnchor _oldAlign = GUI.skin.GetStyle("SmallLabelLeft").alignment;
        GUI.skin.GetStyle("SmallLabelLeft").wordWrap = true;
        GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.UpperLeft;
        GUI.Label(new Rect(panelSize.width * 0.025f, panelSize.height * 0.115f, panelSize.width * 0.25f, panelSize.height * 0.2f), "Press for more information.", "SmallLabelLeft");
        GUI.Label(new Rect(panelSize.width * 0.025f, panelSize.height * 0.815f, panelSize.width * 0.35f, panelSize.height * 0.2f), "Press for more information.", "SmallLabelLeft");
        // The right-hand hints use the same style with right alignment, so they line up with the
        // right-hand names.
        GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.UpperRight;
        GUI.Label(new Rect(panelSize.width * 0.625f, panelSize.height * 0.115f, panelSize.width * 0.35f, panelSize.height * 0.2f), "Press for more information.", "SmallLabelLeft");
        GUI.Label(new Rect(panelSize.width * 0.625f, panelSize.height * 0.815f, panelSize.width * 0.35f, panelSize.height * 0.2f), "Press for more information.", "SmallLabelLeft");
        // Word wrap is set back to false rather than to the value it had before this method ran.
        GUI.skin.GetStyle("SmallLabelLeft").wordWrap = false;
        GUI.skin.GetStyle("SmallLabelLeft").alignment = smallLabelLeftAlign;

        //Lines
        if (!MenuScreen.isSideGizmoVisible)
        {
            // Each underline is 0.004 of the width thick. Thickness comes from the width so it
            // does not stretch with the panel height.
            GUI.DrawTexture(new Rect(panelSize.width * 0.025f, panelSize.height * 0.1f, panelSize.width * 0.275f, panelSize.width * 0.004f), labelLines);
            GUI.DrawTexture(new Rect(panelSize.width * 0.7f, panelSize.height * 0.1f, panelSize.width * 0.275f, panelSize.width * 0.004f), labelLines);
            GUI.DrawTexture(new Rect(panelSize.width * 0.025f, panelSize.height * 0.8f, panelSize.width * 0.225f, panelSize.width * 0.004f), labelLines);
            GUI.DrawTexture(new Rect(panelSize.width * 0.75f, panelSize.height * 0.8f, panelSize.width * 0.225f, panelSize.width * 0.004f), labelLines);
        }

        // The pivots are the inner ends of the underlines: 0.025 + 0.275 = 0.3 and 0.025 + 0.225 =
        // 0.25 on the left, with the matching points on the right. This lets each connector start
        // exactly where its underline stops.
        Vector2 _leftArrow = new Vector2(panelSize.width * 0.3f, panelSize.height * 0.1f);
        Vector2 _rightArrow = new Vector2(panelSize.width * 0.7f, panelSize.height * 0.1f);
        Vector2 _leftArrowBottom = new Vector2(panelSize.width * 0.25f, panelSize.height * 0.8f);
        Vector2 _rightArrowBottom = new Vector2(panelSize.width * 0.75f, panelSize.height * 0.8f);

        if (!MenuScreen.isSideGizmoVisible)
        {
            // In GUI space y points down, so a positive angle turns the segment clockwise. The
            // top-left connector therefore slopes down toward the brain from its pivot.
            GUIUtility.RotateAroundPivot(45, _leftArrow);
            GUI.DrawTexture(new Rect(panelSize.width * 0.3f, panelSize.height * 0.1f, panelSize.width * 0.15f, panelSize.width * 0.004f), labelLines);
            GUI.matrix = _original;
            // The right segment spans 0.55 to 0.7 of the width, so it ends on its pivot. Turning
            // it by -45 drops its left end toward the brain, mirroring the left side.
            GUIUtility.RotateAroundPivot(-45, _rightArrow);
            GUI.DrawTexture(new Rect(panelSize.width * 0.55f, panelSize.height * 0.1f - panelSize.width * 0.0005f, panelSize.width * 0.15f, panelSize.width * 0.004f), labelLines);
            GUI.matrix = _original;
            // The bottom connectors turn by 25 degrees so their free ends rise toward the brain.
            // The small 0.002-of-width shifts close the gap where the rotated bar meets the
            // underline.
            GUIUtility.RotateAroundPivot(-25, _leftArrowBottom);
            GUI.DrawTexture(new Rect(panelSize.width * 0.25f - panelSize.width * 0.002f, panelSize.height * 0.8f, panelSize.width * 0.15f, panelSize.width * 0.004f), labelLines);
            GUI.matrix = _original;
            GUIUtility.RotateAroundPivot(+25, _rightArrowBottom);
            GUI.DrawTexture(new Rect(panelSize.width * 0.6f + panelSize.width * 0.002f, panelSize.height * 0.8f, panelSize.width * 0.15f, panelSize.width * 0.004f), labelLines);
            GUI.matrix = _original;
        }
        // The colour is reset so later GUI drawing is not tinted dark blue.
        GUI.color = Color.white;
    }
}
