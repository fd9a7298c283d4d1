/*
 * Draws a panel of four gauge dials with Unity's immediate-mode GUI and animates their needles and
 * numeric readouts frame by frame. AnimateDials is called once per GUI pass: it turns each input
 * value into a needle angle clamped to 45–315 degrees, then uses MenuScreen's side-gizmo flags to
 * hide the needles or restart the sweep, and finally draws according to dialState. The angles,
 * timers, pivots and flags it reads and writes belong to the partial class and must be static,
 * since the method is static, so they carry over between calls. The readout values are locals
 * rebuilt on every call. The sounds rise and clack are swapped through MenuScreen.sndManager when
 * a sweep starts and when it settles.
 */
using UnityEngine;

public partial class NewGraph_API : MonoBehaviour
{
    /// <summary>
    /// Phases of the dial animation, chosen by the switch in AnimateDials through the static
    /// dialState field.
    /// </summary>
    public enum DialStates
    {
        /// <summary>
        /// Static dials with unrotated needles; once drawTotalsTimer reaches 2 seconds it starts a
        /// sweep in StartDials.
        /// </summary>
        Idle,
        /// <summary>
        /// Charge sweep: all four needles swing together on rotAngleBotLeft up to about 53 degrees,
        /// then settle back to 45 before StartDials.
        /// </summary>
        Init,
        /// <summary>
        /// Each needle eases from 45 degrees to its own target while the readouts count up toward
        /// the input values.
        /// </summary>
        StartDials
    }

    /// <summary>
    /// Draws one frame of the dial panel; progress depends on Time.deltaTime and on static fields
    /// that persist, so it must run every frame to animate. All geometry is relative to
    /// dialPanelRect: dials sit at 0.615 and 1.0 of its width and at 0.25 and 0.625 of its height,
    /// so the right column reaches 1.325 widths past the rect's x. Each min/max pair must differ,
    /// or the normalization divides by zero in float.
    /// </summary>
    public static void AnimateDials(Rect rightDialPanelRect, Rect screenSize, Rect dialPanelRect, float reactionSpeed, float reactionSpeedMax, float reactionSpeedMin, float balance, float balanceMin, float balanceMax, float APS, float APSMin, float APSMax, float VPS, float VPSMin, float VPSMax)
    {
        // Saved so every RotateAroundPivot below can be undone; each needle restores it right
        // after drawing, so rotations never stack onto the next needle or onto the labels.
        Matrix4x4 originalGUIMatrix = GUI.matrix;

        // Sets an untinted draw color so the dial textures appear in their own colors.
        GUI.color = Color.white;
        // The label blocks enlarge GUI.skin.label.fontSize; this saved value restores it
        // afterwards so other GUI code keeps its size.
        int originalFontSizeMain = GUI.skin.label.fontSize;

        // Span of the needle scale in degrees: a normalized 0–100 value becomes 0–315 degrees,
        // 3.15 per point, before the offset and clamps below.
        float ReactNeedleRotMaxMin = 315;
        // Inverted mapping: reactionSpeed at its min gives 100 and at its max gives 0, so a lower
        // value swings the needle further. Example: min 0.2, max 0.6, value 0.3 gives 100 - 25 =
        // 75, then 3.15 × 75 = 236.25 degrees.
        float ReactNeedleRotNormalized = 100 - ((reactionSpeed - reactionSpeedMin) / (reactionSpeedMax - reactionSpeedMin)) * 100;
        float ReactNeedleRotValue = ReactNeedleRotMaxMin / 100 * ReactNeedleRotNormalized;
        // Readout for the top-left dial; it and the other three readout locals start at 0 on every
        // call, so a label shows a non-zero value only when the active case assigns one during
        // this same call.
        float ReactionSpeed = 0;

        float BalanceNeedleRotMaxMin = 315;
        // Balance is not inverted: balanceMin maps to 0 and balanceMax to 100. This percentage,
        // not the raw balance, is also what the top-right label shows.
        float BalanceNormalized = (((balance - balanceMin) / (balanceMax - balanceMin)) * 100);
        float BalanceNeedleRotValue = BalanceNeedleRotMaxMin / 100 * BalanceNormalized;
        float Balance = 0;

        float APSNeedleRotMaxMin = 315;
        // APS uses the same inverted mapping as reaction speed, so APSMin gives the widest swing.
        float APSNormalized = 100 - ((APS - APSMin) / (APSMax - APSMin)) * 100;
        float APSNeedleRotValue = APSNeedleRotMaxMin / 100 * APSNormalized;
        float APSValue = 0;

        float VPSNeedleRotMaxMin = 315;
        // VPS is mapped the same way, inverted against VPSMin and VPSMax.
        float VPSNormalized = 100 - ((VPS - VPSMin) / (VPSMax - VPSMin)) * 100;
        float VPSNeedleRotValue = VPSNeedleRotMaxMin / 100 * VPSNormalized;
        float VPSValue = 0;

        //Offset needle values by 22.5 degrees
        ReactNeedleRotValue += 22.5f;
        BalanceNeedleRotValue += 22.5f;
        APSNeedleRotValue += 22.5f;
        VPSNeedleRotValue += 22.5f;

        // Clamp to the dial's 45–315 degree arc. With the 22.5 offset, normalized values below
        // about 7.14 pin to 45 and above about 92.86 pin to 315; the earlier example, 236.25 +
        // 22.5 = 258.75, stays inside the arc unchanged.
        ReactNeedleRotValue = ReactNeedleRotValue >= 315 ? 315 : ReactNeedleRotValue;
        BalanceNeedleRotValue = BalanceNeedleRotValue >= 315 ? 315 : BalanceNeedleRotValue;
        APSNeedleRotValue = APSNeedleRotValue >= 315 ? 315 : APSNeedleRotValue;
        VPSNeedleRotValue = VPSNeedleRotValue >= 315 ? 315 : VPSNeedleRotValue;

        // The lower clamp also catches inputs outside their min–max range, which would otherwise
        // give angles below the arc; an inverted dial with its value above max lands here at 45.
        ReactNeedleRotValue = ReactNeedleRotValue <= 45 ? 45 : ReactNeedleRotValue;
        BalanceNeedleRotValue = BalanceNeedleRotValue <= 45 ? 45 : BalanceNeedleRotValue;
        APSNeedleRotValue = APSNeedleRotValue <= 45 ? 45 : APSNeedleRotValue;
        VPSNeedleRotValue = VPSNeedleRotValue <= 45 ? 45 : VPSNeedleRotValue;

        // While the side gizmo is shown, needles are drawn without rotation and GizmoTimer is
        // zeroed, which arms the one-shot restart in the branch below for when the gizmo hides
        // again.
        if (MenuScreen.isSideGizmoVisible == true)
        {
            drawDialNeedles = false;
            GizmoTimer = 0f;

            // Pivots are the dial centers: the dial texture's corner plus half of its square side
            // of 0.325 × panel width. They must match the dial rects drawn in the switch, or
            // needles orbit off-center.
            pivotPointTopLeft = new Vector2(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.325f) / 2);
            pivotPointTopRight = new Vector2(dialPanelRect.x + dialPanelRect.width * 1f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.325f) / 2);
            pivotPointBotLeft = new Vector2(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.325f) / 2);
            pivotPointBotRight = new Vector2(dialPanelRect.x + dialPanelRect.width * 1f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.325f) / 2);
        }
        else if (MenuScreen.isSideGizmoVisible == false)
        {
            // GizmoTimer works as a one-shot latch: the first call after the gizmo hides finds it
            // below 2.5, sets it to 2.5 and restarts the sweep; later calls take the else branch
            // until the gizmo shows again and zeroes it.
            if (GizmoTimer < 2.5f)
            {
                GizmoTimer = 2.5f;

                drawDialNeedles = true;
                // Only the four angles return to 45; the per-dial lerp timers keep their values,
                // so StartDials recomputes each angle from whatever its timer already holds.
                rotAngleBotLeft = 45;
                rotAngleBotRight = 45;
                rotAngleTopLeft = 45;
                rotAngleTopRight = 45;
                dialState = DialStates.StartDials;

                /// Audio
                if (MenuScreen.sndManager != null)
                {
                    MenuScreen.sndManager.StopSound(rise);
                    MenuScreen.sndManager.PlaySound(rise, false);
                }
            }
            else
            {
                drawDialNeedles = true;
                // restartDials is raised below when the gizmo has just hidden; the StartDials and
                // Init cases clear it later in the same call, so it reaches this check on a later
                // call only if dialState was Idle.
                if (restartDials == true)
                {
                    rotAngleBotLeft = 45;
                    rotAngleBotRight = 45;
                    rotAngleTopLeft = 45;
                    rotAngleTopRight = 45;
                    dialState = DialStates.StartDials;

                    /// Audio
                    if (MenuScreen.sndManager != null)
                    {
                        MenuScreen.sndManager.StopSound(rise);
                        MenuScreen.sndManager.PlaySound(rise, false);
                    }
                }
            }

            // Recomputed on every call, so the pivots follow dialPanelRect if the panel moves or
            // resizes.
            pivotPointTopLeft = new Vector2(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.325f) / 2);
            pivotPointTopRight = new Vector2(dialPanelRect.x + dialPanelRect.width * 1f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.325f) / 2);
            pivotPointBotLeft = new Vector2(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.325f) / 2);
            pivotPointBotRight = new Vector2(dialPanelRect.x + dialPanelRect.width * 1f + (dialPanelRect.width * 0.325f) / 2, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.325f) / 2);
        }

        // Edge detection on the gizmo flag: true only on a call where MenuScreen reports the gizmo
        // hidden now but visible before. It runs after the branch above, so it affects the switch
        // below and the restart check of later calls.
        if (MenuScreen.isSideGizmoVisible == false && MenuScreen.prevIsSideGizmoVisible == true)
        {
            restartDials = true;
        }

        switch (dialState)
        {
            case DialStates.Idle:
                {
                    /// Audio
                    if (MenuScreen.sndManager != null)
                    {
                        // The IsSoundPlaying check limits the rise-to-clack swap to calls where
                        // rise is still reported as playing.
                        if (MenuScreen.sndManager.IsSoundPlaying(rise))
                        {
                            MenuScreen.sndManager.StopSound(rise);
                            MenuScreen.sndManager.PlaySound(clack, true);
                        }
                    }

                    // Dial backgrounds: squares of side 0.325 × panel width in two columns and two
                    // rows; every case draws the same four rects.
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f, (dialPanelRect.y + dialPanelRect.height * 0.25f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1, (dialPanelRect.y + dialPanelRect.height * 0.25f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f, (dialPanelRect.y + dialPanelRect.height * 0.625f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1, (dialPanelRect.y + dialPanelRect.height * 0.625f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);

                    // Readouts get a cyan tint and a font size of 1.5% of the screen width, for
                    // example 28 on a screen 1920 pixels wide; both are reset after the labels.
                    GUI.color = new Color(0.042f, 0.796f, 0.878f);
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
                    // Each label is right-aligned to an anchor by subtracting its measured text
                    // width; for the left column the anchor is panel x + 0.84 × width (0.72 +
                    // 0.24/2). The height comes from the fixed sample "0000ms", so it does not
                    // change with the digit count. In Idle the readout locals are still 0, so
                    // every label reads 0.
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 0.72f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(ReactionSpeed.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(ReactionSpeed.ToString("F0") + "ms")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000ms")).y), ReactionSpeed.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    // Top-right anchor is panel x + 1.215 × width (1.11 + 0.21/2); the balance
                    // readout ends with a percent sign.
                    GUI.Label(new Rect((dialPanelRect.x + (dialPanelRect.width * 1.11f) + (dialPanelRect.width * 0.21f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(Balance.ToString("F0") + "%")).x, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(Balance.ToString("F0") + "%")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000%")).y), Balance.ToString("F0") + "%", "SmallLabelCenterWhite");
                    // In this case and in Init, the bottom-left label shows VPSValue and the
                    // bottom-right one shows APSValue.
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 0.72f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(VPSValue.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(VPSValue.ToString("F0") + "ms")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000ms")).y), VPSValue.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 1.11f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(APSValue.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(APSValue.ToString("F0") + "ms")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000ms")).y), APSValue.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.color = Color.white;
                    GUI.skin.label.fontSize = originalFontSizeMain;

                    // Needles are drawn unrotated here; each needle rect is 0.24 × 0.205 of panel
                    // width, offset 0.0425 widths right and 0.105 widths down from its dial's
                    // corner.
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1 + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1 + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);

                    // After drawTotalsTimer reaches 2 seconds, this starts a sweep with
                    // dialCharged cleared and dialTimer zeroed.
                    if (drawTotalsTimer >= 2)
                    {
                        dialCharged = false;
                        dialTimer = 0f;
                        dialState = DialStates.StartDials;

                        /// Audio
                        if (MenuScreen.sndManager != null)
                        {
                            MenuScreen.sndManager.StopSound(rise);
                            MenuScreen.sndManager.PlaySound(rise, false);
                        }
                    }
                    else
                    {
                        // Accumulating frame time makes the 2-second hold the same at any frame
                        // rate.
                        drawTotalsTimer += Time.deltaTime;
                    }
                }
                break;

            case DialStates.Init:
                {
                    // Clearing the flag here consumes any restart raised earlier in this call.
                    restartDials = false;

                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f, (dialPanelRect.y + dialPanelRect.height * 0.25f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1, (dialPanelRect.y + dialPanelRect.height * 0.25f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f, (dialPanelRect.y + dialPanelRect.height * 0.625f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1, (dialPanelRect.y + dialPanelRect.height * 0.625f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);

                    // Charge phase: dialBotLeftTimer grows 0.7 per second, so Lerp(0, 53) needs
                    // about 1.43 seconds to reach the top, since Mathf.Lerp clamps its factor to
                    // 0–1; the phase ends once the angle passes 52. The Lerp starts at 0 degrees,
                    // so a fresh timer puts the needle near 0 regardless of its previous angle.
                    if (rotAngleBotLeft <= 52 && dialCharged == false)
                    {
                        dialBotLeftTimer += 0.7f * Time.deltaTime;
                        rotAngleBotLeft = Mathf.Lerp(0f, 53, dialBotLeftTimer);

                        // While charging, the readouts follow the frame time: dt × 3 × 8 / 6
                        // equals dt × 4, so at 60 fps (dt ≈ 0.0167) the ms labels read about 67
                        // and the balance label about 7.
                        ReactionSpeed = Time.deltaTime * 3 * 8f / 6f * 1000;
                        Balance = Time.deltaTime * 3 * 8f / 6f * 100;
                        APSValue = Time.deltaTime * 3 * 8f / 6f * 1000;
                        VPSValue = Time.deltaTime * 3 * 8f / 6f * 1000;
                    }
                    else
                    {
                        // Once charged, the readouts return to 0 and dialCharged stays true, which
                        // keeps the charge branch off; Idle clears it when it starts a sweep.
                        dialCharged = true;

                        ReactionSpeed = 0;
                        Balance = 0;
                        APSValue = 0;
                        VPSValue = 0;

                    }

                    // Settles back at 5 degrees per second, so the drop from about 53 to 45 takes
                    // about 1.6 seconds; it runs in the same call that sets dialCharged, so the
                    // settle starts at once.
                    if (rotAngleBotLeft >= 45 && dialCharged == true)
                    {
                        rotAngleBotLeft -= 5 * Time.deltaTime;
                    }


                    GUI.color = new Color(0.042f, 0.796f, 0.878f);
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 0.72f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(ReactionSpeed.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(ReactionSpeed.ToString("F0") + "ms")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000ms")).y), ReactionSpeed.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.Label(new Rect((dialPanelRect.x + (dialPanelRect.width * 1.11f) + (dialPanelRect.width * 0.21f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(Balance.ToString("F0") + "%")).x, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(Balance.ToString("F0") + "%")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000%")).y), Balance.ToString("F0") + "%", "SmallLabelCenterWhite");
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 0.72f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(VPSValue.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(VPSValue.ToString("F0") + "ms")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000ms")).y), VPSValue.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 1.11f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(APSValue.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(APSValue.ToString("F0") + "ms")).x, GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent("0000ms")).y), APSValue.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.color = Color.white;
                    GUI.skin.label.fontSize = originalFontSizeMain;

                    // Every needle in this phase uses rotAngleBotLeft, so all four swing in
                    // unison; each rotation is undone by restoring GUI.matrix before the next
                    // needle.
                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointTopLeft);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;

                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointTopRight);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1 + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;

                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointBotLeft);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;

                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointBotRight);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1 + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;

                    // When the settle reaches 45, the charge timer and dialTimer are zeroed and
                    // all four angles snap to exactly 45, so StartDials begins every needle from
                    // the same base.
                    if (rotAngleBotLeft <= 45 && dialCharged == true)
                    {
                        dialBotLeftTimer = 0f;
                        dialTimer = 0f;
                        rotAngleBotLeft = 45;
                        rotAngleBotRight = 45;
                        rotAngleTopLeft = 45;
                        rotAngleTopRight = 45;
                        dialState = DialStates.StartDials;

                        /// Audio
                        if (MenuScreen.sndManager != null)
                        {
                            MenuScreen.sndManager.StopSound(rise);
                            MenuScreen.sndManager.PlaySound(rise, false);
                        }
                    }
                }
                break;

            case DialStates.StartDials:
                {
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f, (dialPanelRect.y + dialPanelRect.height * 0.25f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1, (dialPanelRect.y + dialPanelRect.height * 0.25f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f, (dialPanelRect.y + dialPanelRect.height * 0.625f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1, (dialPanelRect.y + dialPanelRect.height * 0.625f), dialPanelRect.width * 0.325f, dialPanelRect.width * 0.325f), graphDial);

                    // Cleared on every frame of this phase, so a restart raised in this call does
                    // not reset the angles again on the next call.
                    restartDials = false;

                    // Count-up of the readouts: dialTimer grows 0.4 per second, so dialScoreOffset
                    // reaches 1 after 2.5 seconds. Example: reactionSpeed 0.3 at offset 0.5 shows
                    // 150ms. Once the offset is 1 this branch is skipped, and the values come only
                    // from the completion block below.
                    if (dialScoreOffset < 1f)
                    {
                        dialTimer += 0.4f * Time.deltaTime;
                        dialScoreOffset = Mathf.Lerp(0f, 1f, dialTimer);

                        ReactionSpeed = reactionSpeed * dialScoreOffset * 1000;
                        // Balance counts toward the normalized percentage rather than the raw
                        // balance, matching the final value set on completion.
                        Balance = BalanceNormalized * dialScoreOffset;
                        VPSValue = VPS * dialScoreOffset * 1000;
                        APSValue = APS * dialScoreOffset * 1000;
                    }
                    else
                    {
                        // Pins the offset at 1 so later calls skip the count-up branch.
                        dialScoreOffset = 1f;
                    }

                    // Each needle eases from 45 to its own target as its timer grows 0.4 per
                    // second, taking 2.5 seconds. Example: target 258.75 with the timer at 0.5
                    // gives 45 + 0.5 × 213.75 = 151.875 degrees. The <= test keeps updating at the
                    // target, where the clamped Lerp returns the target exactly, so the completion
                    // test below can pass.
                    if (rotAngleTopLeft <= ReactNeedleRotValue)
                    {
                        dialTopLeftTimer += 0.4f * Time.deltaTime;
                        rotAngleTopLeft = Mathf.Lerp(45f, ReactNeedleRotValue, dialTopLeftTimer);
                    }

                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleTopLeft, pivotPointTopLeft);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;

                    if (rotAngleTopRight <= BalanceNeedleRotValue)
                    {
                        dialTopRighttimer += 0.4f * Time.deltaTime;
                        rotAngleTopRight = Mathf.Lerp(45f, BalanceNeedleRotValue, dialTopRighttimer);
                    }

                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleTopRight, pivotPointTopRight);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1 + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;

                    // Bottom-left follows the APS target and bottom-right the VPS target; the
                    // bottom-left reuses dialBotLeftTimer, which Init zeroes before it switches to
                    // this phase.
                    if (rotAngleBotLeft <= APSNeedleRotValue)
                    {
                        dialBotLeftTimer += 0.4f * Time.deltaTime;
                        rotAngleBotLeft = Mathf.Lerp(45f, APSNeedleRotValue, dialBotLeftTimer);
                    }

                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleBotLeft, pivotPointBotLeft);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 0.615f + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;

                    if (rotAngleBotRight <= VPSNeedleRotValue)
                    {
                        dialBotRightTimer += 0.4f * Time.deltaTime;
                        rotAngleBotRight = Mathf.Lerp(45f, VPSNeedleRotValue, dialBotRightTimer);
                    }

                    if (drawDialNeedles == true)
                    {
                        GUIUtility.RotateAroundPivot(rotAngleBotRight, pivotPointBotRight);
                    }
                    GUI.DrawTexture(new Rect(dialPanelRect.x + dialPanelRect.width * 1 + (dialPanelRect.width * 0.085f) / 2, (dialPanelRect.y + dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.105f), dialPanelRect.width * 0.24f, dialPanelRect.width * 0.205f), graphDialNeedle);
                    GUI.matrix = originalGUIMatrix;


                    // Completion requires all four needles at or past their targets; from then on
                    // every call repeats this block, writing the exact readouts (inputs × 1000 for
                    // the ms dials, the normalized percentage for balance) and setting
                    // dialsFinished.
                    if (rotAngleBotRight >= VPSNeedleRotValue && rotAngleBotLeft >= APSNeedleRotValue && rotAngleTopLeft >= ReactNeedleRotValue && rotAngleTopRight >= BalanceNeedleRotValue)
                    {
                        ReactionSpeed = reactionSpeed * 1000;
                        Balance = BalanceNormalized;
                        VPSValue = VPS * 1000;
                        APSValue = APS * 1000;

                        dialsFinished = true;

                        /// Audio
                        if (MenuScreen.sndManager != null)
                        {
                            // The IsSoundPlaying check limits the swap to calls where rise is
                            // still reported as playing.
                            if (MenuScreen.sndManager.IsSoundPlaying(rise))
                            {
                                MenuScreen.sndManager.StopSound(rise);
                                MenuScreen.sndManager.PlaySound(clack, true);
                            }
                        }
                    }

                    GUI.color = new Color(0.042f, 0.796f, 0.878f);
                    GUI.skin.label.fontSize = (int)(Screen.width * 0.015f);
                    // Unlike the other cases, label heights here are measured with GUI.skin.label,
                    // which carries the enlarged font size set just above. Here the bottom-left
                    // label shows APSValue and the bottom-right one shows VPSValue, matching the
                    // needles.
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 0.72f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(ReactionSpeed.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(ReactionSpeed.ToString("F0") + "ms")).x, GUI.skin.label.CalcSize(new GUIContent("0000ms")).y), ReactionSpeed.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.Label(new Rect((dialPanelRect.x + (dialPanelRect.width * 1.11f) + (dialPanelRect.width * 0.21f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(Balance.ToString("F0") + "%")).x, dialPanelRect.y + (dialPanelRect.height * 0.25f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(Balance.ToString("F0") + "%")).x, GUI.skin.label.CalcSize(new GUIContent("0000%")).y), Balance.ToString("F0") + "%", "SmallLabelCenterWhite");
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 0.72f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(APSValue.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(APSValue.ToString("F0") + "ms")).x, GUI.skin.label.CalcSize(new GUIContent("0000ms")).y), APSValue.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.Label(new Rect((dialPanelRect.x + dialPanelRect.width * 1.11f + (dialPanelRect.width * 0.24f) / 2) - GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(VPSValue.ToString("F0") + "ms")).x, dialPanelRect.y + (dialPanelRect.height * 0.625f) + (dialPanelRect.width * 0.22f), GUI.skin.GetStyle("SmallLabelCenterWhite").CalcSize(new GUIContent(VPSValue.ToString("F0") + "ms")).x, GUI.skin.label.CalcSize(new GUIContent("0000ms")).y), VPSValue.ToString("F0") + "ms", "SmallLabelCenterWhite");
                    GUI.color = Color.white;
                    GUI.skin.label.fontSize = originalFontSizeMain;
                }
                break;
        }
    }
}
