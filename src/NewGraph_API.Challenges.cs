/*
 * Draws a full-panel box with three tip sections stacked vertically. Each section has an icon, a
 * coloured category badge and a wrapped tip text taken from data.feedback[courseSelected]. Every
 * section runs the same steps inside its own GUI group. While drawing the tip text, a section
 * changes the shared "SmallLabelLeft" style and GUI.color, then sets them back before its group
 * ends, so later GUI drawing in the same pass is not tinted or restyled. StopGraphSounds
 * separately halts the click, rise and clack sounds through MenuScreen.sndManager.
 */
using UnityEngine;

public partial class NewGraph_API : MonoBehaviour
{
	/// <summary>
	/// Issues immediate-mode GUI calls, so it must run during an OnGUI pass. Every size and offset
	/// scales with panelSize, so the layout follows the panel's dimensions.
	/// </summary>
	public static void DrawChallenges(Rect panelSize, NewInsightFeedback_Screen.CurrentInsightData data) {
		// Each section starts 5% in from the left edge, is 85% of the panel width wide and 28% of
		// its height tall. Tops at 5%, 36.25% and 67.5% leave a 3.25% gap between sections. For
		// example, a 400-tall panel gives tops 20, 145 and 270, each 112 high.
		Rect upLeft = new Rect(panelSize.width * 0.05f, panelSize.height * 0.05f, panelSize.width * 0.85f,
		                       panelSize.height * 0.28f);
		Rect upCentre = new Rect(panelSize.width * 0.05f, panelSize.height * 0.3625f, panelSize.width * 0.85f,
		                         panelSize.height * 0.28f);
		
		Rect upRight = new Rect(panelSize.width * 0.05f, panelSize.height * 0.675f, panelSize.width * 0.85f,
		                        panelSize.height * 0.28f);
		
		// Kept so each section can restore the shared style's alignment after switching it to
		// UpperLeft for the tip text.
		TextAnchor savedAlignment = GUI.skin.GetStyle ("SmallLabelLeft").alignment;
		
		GUI.Box (new Rect (0, 0, panelSize.width, panelSize.height), string.Empty);
		
		// Positions inside a group are relative to its top-left corner and are clipped to its
		// rectangle. The icon's side is 10% of the panel width in both directions, so it stays
		// square.
		GUI.BeginGroup (upLeft);
		GUI.DrawTexture (new Rect(0, 0, panelSize.width * 0.1f, panelSize.width * 0.1f), challengesNutrition);
		
		GUI.color = nutritionColor;
		GUI.Box (new Rect (panelSize.width * 0.125f, panelSize.width * 0.05f - GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat1)).y * 1.1f * 0.5f, GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat1)).x * 1.2f,
		                            GUI.skin.label.CalcSize (new GUIContent (data.feedback [courseSelected].ZingTipCat1)).y * 1.1f), string.Empty, "BoxCenterWhite");
		GUI.color = Color.white;
		// Shifting right by a tenth of the label width and up by half its height centres the label
		// in the badge. For a 100×20 label, this leaves 10 on each side and 1 above and below.
		GUI.Label (new Rect (panelSize.width * 0.125f +
		                     GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat1)).x * 0.1f,
		                     panelSize.width * 0.05f -
		                     GUI.skin.label.CalcSize (new GUIContent(data.feedback[courseSelected].ZingTipCat1)).y * 0.5f,
		                     GUI.skin.label.CalcSize (new GUIContent(data.feedback[courseSelected].ZingTipCat1)).x,
		                     GUI.skin.label.CalcSize (new GUIContent (data.feedback [courseSelected].ZingTipCat1)).y), data.feedback[courseSelected].ZingTipCat1);
		
		GUI.color = darkBlue;
		// Wrapping must be on before CalcHeight runs, because the measured height depends on it.
		// Long tips then grow downward at 0.7 of the panel width, but anything past the group's
		// 28% height is clipped.
		GUI.skin.GetStyle ("SmallLabelLeft").wordWrap = true;
		GUI.skin.GetStyle ("SmallLabelLeft").alignment = TextAnchor.UpperLeft;
		GUI.Label (new Rect (panelSize.width * 0.125f, panelSize.width * 0.09f, panelSize.width * 0.7f, GUI.skin.GetStyle ("SmallLabelLeft").CalcHeight(new GUIContent(data.feedback[courseSelected].ZingTips1), panelSize.width * 0.7f)), data.feedback [courseSelected].ZingTips1, "SmallLabelLeft");
		// wordWrap is set to false rather than to a saved value. Alignment comes back from
		// savedAlignment.
		GUI.skin.GetStyle ("SmallLabelLeft").wordWrap = false;
		GUI.skin.GetStyle ("SmallLabelLeft").alignment = savedAlignment;
		GUI.color = Color.white;
		GUI.EndGroup ();
		
		GUI.BeginGroup (upCentre);
		// Repeats the first section's steps with the ZingTipCat2 and ZingTips2 fields, the
		// challengesExercise icon and exerciseColor.
		GUI.DrawTexture (new Rect(0, 0, panelSize.width * 0.1f, panelSize.width * 0.1f), challengesExercise);
		GUI.color = exerciseColor;
		GUI.Box (new Rect (panelSize.width * 0.125f, panelSize.width * 0.05f - GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat2)).y * 1.1f * 0.5f, GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat2)).x * 1.2f,
		                            GUI.skin.label.CalcSize (new GUIContent (data.feedback [courseSelected].ZingTipCat2)).y * 1.1f), string.Empty, "BoxCenterWhite");
		
		
		GUI.color = darkBlue;
		
		GUI.color = Color.white;
		GUI.Label (new Rect (panelSize.width * 0.125f +
		                     GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat2)).x * 0.1f,
		                     panelSize.width * 0.05f -
		                     GUI.skin.label.CalcSize (new GUIContent(data.feedback[courseSelected].ZingTipCat2)).y * 0.5f,
		                     GUI.skin.label.CalcSize (new GUIContent(data.feedback[courseSelected].ZingTipCat2)).x,
		                     GUI.skin.label.CalcSize (new GUIContent (data.feedback [courseSelected].ZingTipCat2)).y), data.feedback[courseSelected].ZingTipCat2);
		
		GUI.color = darkBlue;
		GUI.skin.GetStyle ("SmallLabelLeft").wordWrap = true;
		GUI.skin.GetStyle ("SmallLabelLeft").alignment = TextAnchor.UpperLeft;
		GUI.Label (new Rect (panelSize.width * 0.125f, panelSize.width * 0.09f, panelSize.width * 0.7f, GUI.skin.GetStyle ("SmallLabelLeft").CalcHeight(new GUIContent(data.feedback[courseSelected].ZingTips2), panelSize.width * 0.7f)), data.feedback [courseSelected].ZingTips2, "SmallLabelLeft");
		GUI.skin.GetStyle ("SmallLabelLeft").wordWrap = false;
		GUI.skin.GetStyle ("SmallLabelLeft").alignment = savedAlignment;
		GUI.color = Color.white;
		GUI.EndGroup ();
		
		GUI.BeginGroup (upRight);
		// Third section, drawn from ZingTipCat3 and ZingTips3 with the challengesWellbeing icon
		// and wellbeingColor.
		GUI.DrawTexture (new Rect(0, 0, panelSize.width * 0.1f, panelSize.width * 0.1f), challengesWellbeing);
		GUI.color = wellbeingColor;
		GUI.Box (new Rect (panelSize.width * 0.125f, panelSize.width * 0.05f - GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat3)).y * 1.1f * 0.5f, GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat3)).x * 1.2f,
		                            GUI.skin.label.CalcSize (new GUIContent (data.feedback [courseSelected].ZingTipCat3)).y * 1.1f), string.Empty, "BoxCenterWhite");
		GUI.color = Color.white;
		
		GUI.Label (new Rect (panelSize.width * 0.125f +
		                     GUI.skin.label.CalcSize (new GUIContent (data.feedback[courseSelected].ZingTipCat3)).x * 0.1f,
		                     panelSize.width * 0.05f -
		                     GUI.skin.label.CalcSize (new GUIContent(data.feedback[courseSelected].ZingTipCat3)).y * 0.5f,
		                     GUI.skin.label.CalcSize (new GUIContent(data.feedback[courseSelected].ZingTipCat3)).x,
		                     GUI.skin.label.CalcSize (new GUIContent (data.feedback [courseSelected].ZingTipCat3)).y), data.feedback[courseSelected].ZingTipCat3);
		
		
		GUI.color = darkBlue;
		GUI.skin.GetStyle ("SmallLabelLeft").wordWrap = true;
		GUI.skin.GetStyle ("SmallLabelLeft").alignment = TextAnchor.UpperLeft;
		GUI.Label (new Rect (panelSize.width * 0.125f, panelSize.width * 0.09f, panelSize.width * 0.7f, GUI.skin.GetStyle ("SmallLabelLeft").CalcHeight(new GUIContent(data.feedback[courseSelected].ZingTips3), panelSize.width * 0.7f)), data.feedback [courseSelected].ZingTips3, "SmallLabelLeft");
		GUI.skin.GetStyle ("SmallLabelLeft").wordWrap = false;
		GUI.skin.GetStyle ("SmallLabelLeft").alignment = savedAlignment;
		GUI.color = Color.white;
		GUI.EndGroup ();
		// Leaves GUI.color white for whatever draws after this call.
		GUI.color = Color.white;
	}
	
	/// <summary>
	/// Does nothing when MenuScreen.sndManager is null. Otherwise it stops the looped click sound
	/// and the rise and clack sounds.
	/// </summary>
	public void StopGraphSounds() {
		if (MenuScreen.sndManager != null) {
			MenuScreen.sndManager.StopLoopedSound (click);
			MenuScreen.sndManager.StopSound (rise);
			MenuScreen.sndManager.StopSound (clack);
		}
	}
}
