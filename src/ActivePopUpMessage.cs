/*
 * Shows a large notification popup whose title and body depend on two things: the user's course
 * name and a skill name stored on this component. Callers store the skill name through
 * SetHighestSkill. On each DoGUI pass, DisplayForInsightComplete routes on MCP.userInfo.courseName
 * to one of sixteen per-course methods. That method switches on the stored skill name and passes a
 * title and a body, both from MCP.Text, to DoPopUpBox as PopUpType.largeNotification. While
 * isPopUpActive reports true, the ZingMap component on the same GameObject is kept disabled; once
 * it reports false, ZingMap is re-enabled and this component disables itself.
 */
using System;
using UnityEngine;

/// <summary>
/// Needs a ZingMap component on the same GameObject. GetComponent returns null when none is
/// attached, so DoGUI would then throw on its first pass, in either branch.
/// </summary>
public class ActivePopUpMessage : MenuScreen
{
    /// <summary>
    /// Holds no setup. The only initialisation shown runs in Start through Init, and the field
    /// initialiser sets highestSkill to string.Empty.
    /// </summary>
    public ActivePopUpMessage()
    {
    }

    /// <summary>
    /// Unity calls Start once, before the first frame in which this component is enabled, so Init
    /// runs before any DoGUI pass driven by that lifecycle.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Stores the skill name that every later DoGUI pass will look up. It should be called before
    /// the component draws, or the first passes see string.Empty, match no case label and only log
    /// an error. A null argument also matches no label and lands in the default branch; a C# string
    /// switch does not throw on null.
    /// </summary>
    public void SetHighestSkill(string _highestSkill)
    {
        // Nothing clears this value after the popup closes. If the component is enabled again
        // without a new call, the same skill's popup is requested again.
        this.highestSkill = _highestSkill;
    }

    /// <summary>
    /// Runs in three steps. It requests the popup box, asks whether the popup is still active, then
    /// either keeps the map disabled or hands control back. For example, with course "Golf" and
    /// skill "Timing", the box is requested on every pass. ZingMap stays off until isPopUpActive
    /// returns false. On that pass, ZingMap is turned on and this component turns itself off.
    /// </summary>
    public override void DoGUI()
    {
        // The box is requested before the active check on every pass. This includes the pass that
        // ends with the component disabling itself.
        DisplayForInsightComplete();
        // The check runs even when the course or skill matched nothing and no box was requested on
        // this pass. What it returns then is decided by isPopUpActive alone.
        if (isPopUpActive())
        {
            // This is repeated on every pass while the popup is active, so ZingMap stays disabled
            // even if something else re-enables it between passes.
            this.GetComponent<ZingMap>().enabled = false;
        }
        else
        {
            // Both assignments happen together on the same pass. ZingMap comes back first, then
            // this component is switched off, so the two are never left disabled together by this
            // method.
            this.GetComponent<ZingMap>().enabled = true;
            // After this line the component stays off until something enables it again.
            // highestSkill keeps its last value through that time.
            this.enabled = false;
        }
    }

    /// <summary>
    /// Returns the index of the largest strictly positive score in the array. For example, {3, 7,
    /// 7, 2} gives 1: the second 7 does not replace the first because the comparison is strict. For
    /// {0, -2} or an empty array the result is -1. A null array throws when Length is read.
    /// </summary>
    int FindHighestSkill(int[] scores)
    {
        // Starting at 0 means only scores above zero can ever be chosen. An array of all zeros or
        // negatives leaves highIndex at its initial value.
        int highValue = 0;
        // The value -1 signals that no positive score was found. Callers must check for it before
        // using the result as an array index.
        int highIndex = -1;
        for (int i = 0; i < scores.Length; ++i)
        {
            // Because the comparison is > rather than >=, ties keep the earliest index.
            if (scores[i] > highValue)
            {
                highValue = scores[i];
                highIndex = i;
            }
        }

        // Tracing {2, 5, 1}: i=0 sets highValue to 2 and highIndex to 0. i=1 sets them to 5 and 1.
        // At i=2, the value 1 is not greater than 5. The method returns 1.
        return highIndex;
    }

    /// <summary>
    /// Reached when the course name is "Life", "Sales" or "Public Speaking". Each case passes
    /// DoPopUpBox a title from MCP.Text with a numeric id and a body from MCP.Text with a
    /// Life-prefixed PopupStrings value.
    /// </summary>
    void DisplayForInsightCompleteLife()
    {
        // A C# string switch compares exactly and case-sensitively. "time management" or "Time
        // Management " with a trailing space falls to the default branch, so callers must pass the
        // labels character for character.
        switch (highestSkill)
        {
            case "Social Skills":
                // Trace for skill "Social Skills": DoPopUpBox receives MCP.Text(5605) as the
                // title, MCP.Text(PopupStrings.LifeSocialSkills) as the body, and
                // PopUpType.largeNotification.
                DoPopUpBox(MCP.Text(5605), MCP.Text(PopupStrings.LifeSocialSkills), PopUpType.largeNotification);
                break;
            case "Coping With Change":
                DoPopUpBox(MCP.Text(5606), MCP.Text(PopupStrings.LifeCopingWithChange), PopUpType.largeNotification);
                break;
            case "Life Planning":
                DoPopUpBox(MCP.Text(5607), MCP.Text(PopupStrings.LifeLifePlanning), PopUpType.largeNotification);
                break;
            // Title id 5608 for "Focus" is also used by the Career, GeneralSport, Golf, Tennis,
            // Equestrian, Basketball, AmericanFootball, IceHockey and Baseball switches. Only the
            // body value changes per course, so editing that title text affects all of them.
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.LifeFocus), PopUpType.largeNotification);
                break;
            case "Coping With Stress":
                DoPopUpBox(MCP.Text(5609), MCP.Text(PopupStrings.LifeCopingWithStress), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.LifeTimeManagement), PopUpType.largeNotification);
                break;
            case "Physical Coordination":
                DoPopUpBox(MCP.Text(5611), MCP.Text(PopupStrings.LifePhysicalCoordination), PopUpType.largeNotification);
                break;
            case "Problem Solving":
                DoPopUpBox(MCP.Text(5612), MCP.Text(PopupStrings.LifeProblemSolving), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.LifeConfidence), PopUpType.largeNotification);
                break;
            case "Crisis Management":
                DoPopUpBox(MCP.Text(5614), MCP.Text(PopupStrings.LifeCrisisManagement), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.LifeListeningSkills), PopUpType.largeNotification);
                break;
            case "Written Communication":
                DoPopUpBox(MCP.Text(5616), MCP.Text(PopupStrings.LifeWrittenCommunication), PopUpType.largeNotification);
                break;
            case "Public Speaking":
                DoPopUpBox(MCP.Text(5617), MCP.Text(PopupStrings.LifePublicSpeaking), PopUpType.largeNotification);
                break;
            default:
                // The default branch requests no box and logs. DoGUI calls this method on every
                // pass, so an unmatched skill name produces one error per pass for as long as the
                // component stays enabled.
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached when the course name is "Career" or "GeneralCareer". It follows the same pattern: a
    /// numeric title id and a Career-prefixed PopupStrings body per skill label.
    /// </summary>
    void DisplayForInsightCompleteCareer()
    {
        switch (highestSkill)
        {
            case "Stress Management":
                DoPopUpBox(MCP.Text(5618), MCP.Text(PopupStrings.CareerStressManagement), PopUpType.largeNotification);
                break;
            case "Presentation Skills":
                DoPopUpBox(MCP.Text(5619), MCP.Text(PopupStrings.CareerPresentationSkills), PopUpType.largeNotification);
                break;
            // This shares its title id 5608 with Life's "Focus" case but uses its own body,
            // PopupStrings.CareerFocus. Title and body are chosen separately in every case.
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.CareerFocus), PopUpType.largeNotification);
                break;
            // The label is matched exactly as written, with no space. Only a caller passing that
            // exact string reaches this case.
            case "PeopleManagement":
                DoPopUpBox(MCP.Text(5620), MCP.Text(PopupStrings.CareerPeopleManagement), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.CareerConfidence), PopUpType.largeNotification);
                break;
            case "Multitasking":
                DoPopUpBox(MCP.Text(5621), MCP.Text(PopupStrings.CareerMultitasking), PopUpType.largeNotification);
                break;
            // The ampersand is part of the label. A caller passing "Planning and Strategy" reaches
            // the default branch.
            case "Planning & Strategy":
                DoPopUpBox(MCP.Text(5622), MCP.Text(PopupStrings.CareerPlanningAndStrategy), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.CareerCommunication), PopUpType.largeNotification);
                break;
            case "Decision Making":
                DoPopUpBox(MCP.Text(5624), MCP.Text(PopupStrings.CareerDecisionMaking), PopUpType.largeNotification);
                break;
            case "Adaptability":
                DoPopUpBox(MCP.Text(5625), MCP.Text(PopupStrings.CareerAdaptability), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.CareerTimeManagement), PopUpType.largeNotification);
                break;
            case "Verbal Communication":
                DoPopUpBox(MCP.Text(5626), MCP.Text(PopupStrings.CareerVerbalCommunication), PopUpType.largeNotification);
                break;
            // The default branch behaves as in the other course methods: no box is requested, and
            // one error is logged on each pass where the stored name is unmatched.
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached when the course name is "ActivateSport", "General" or "Sport". Its bodies come from
    /// GeneralSport-prefixed PopupStrings values.
    /// </summary>
    void DisplayForInsightCompleteGeneralSport()
    {
        switch (highestSkill)
        {
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.GeneralSportSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.GeneralSportFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5628), MCP.Text(PopupStrings.GeneralSportMentalAgility), PopUpType.largeNotification);
                break;
            // Title id 5629 for "Reaction Speed" is the same one used by Soccer, Tennis,
            // Equestrian, Basketball, IceHockey and Baseball. Cricket, FieldHockey and Rugby use
            // 5647, and AmericanFootball uses 5659. The title for this label therefore has to be
            // changed per course, not in one place.
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5629), MCP.Text(PopupStrings.GeneralSportReactionSpeed), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.GeneralSportTimeManagement), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.GeneralSportTiming), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.GeneralSportConsistency), PopUpType.largeNotification);
                break;
            // The label is "Teamwork"; the body value PopupStrings.GeneralSportTeamWork is spelled
            // with a capital W. Only the case label has to match the stored string; the
            // PopupStrings name is never compared.
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.GeneralSportTeamWork), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.GeneralSportConfidence), PopUpType.largeNotification);
                break;
            case "Verbal Communication":
                DoPopUpBox(MCP.Text(5626), MCP.Text(PopupStrings.GeneralSportVerbalCommunication), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.GeneralSportListeningSkills), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.GeneralSportEmotionalControl), PopUpType.largeNotification);
                break;
            // Trace for skill "Balance & Coordination" under course "Sport": the dispatcher routes
            // here, and DoPopUpBox receives MCP.Text(5635) and
            // MCP.Text(PopupStrings.GeneralSportBalanceAndCoordination).
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.GeneralSportBalanceAndCoordination), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Student". Its labels include "Sporting Consistency",
    /// "Attention Span", "Structuring Thoughts" and "Memory" alongside the shared ones.
    /// </summary>
    void DisplayForInsightCompleteStudent()
    {
        switch (highestSkill)
        {
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.StudentBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.StudentTiming), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.StudentSpatialAwareness), PopUpType.largeNotification);
                break;
            // This label differs from the plain "Consistency" used by the sport courses. Passing
            // "Consistency" with course "Student" reaches the default branch.
            case "Sporting Consistency":
                DoPopUpBox(MCP.Text(5637), MCP.Text(PopupStrings.StudentSportingConsistency), PopUpType.largeNotification);
                break;
            case "Attention Span":
                DoPopUpBox(MCP.Text(5638), MCP.Text(PopupStrings.StudentAttentionSpan), PopUpType.largeNotification);
                break;
            case "Verbal Communication":
                DoPopUpBox(MCP.Text(5626), MCP.Text(PopupStrings.StudentVerbalCommunication), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.StudentEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.StudentConfidence), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.StudentListeningSkills), PopUpType.largeNotification);
                break;
            case "Problem Solving":
                DoPopUpBox(MCP.Text(5612), MCP.Text(PopupStrings.StudentProblemSolving), PopUpType.largeNotification);
                break;
            // Junior's nearby label is "Structural Thinking", so the two courses need different
            // skill strings for these cases. Each also has its own title id, 5639 here and 5643
            // there.
            case "Structuring Thoughts":
                DoPopUpBox(MCP.Text(5639), MCP.Text(PopupStrings.StudentStructuringThoughts), PopUpType.largeNotification);
                break;
            case "Social Skills":
                DoPopUpBox(MCP.Text(5605), MCP.Text(PopupStrings.StudentSocialSkills), PopUpType.largeNotification);
                break;
            case "Memory":
                DoPopUpBox(MCP.Text(5640), MCP.Text(PopupStrings.StudentMemory), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Junior". Its bodies come from Junior-prefixed PopupStrings
    /// values.
    /// </summary>
    void DisplayForInsightCompleteJunior()
    {
        switch (highestSkill)
        {
            case "Attention Span":
                DoPopUpBox(MCP.Text(5638), MCP.Text(PopupStrings.JuniorAttentionSpan), PopUpType.largeNotification);
                break;
            // Junior uses "Social Interaction" with title 5642, while Life and Student use "Social
            // Skills" with 5605. A name valid in one of these courses is not valid in the other.
            case "Social Interaction":
                DoPopUpBox(MCP.Text(5642), MCP.Text(PopupStrings.JuniorSocialInteraction), PopUpType.largeNotification);
                break;
            case "Verbal Communication":
                DoPopUpBox(MCP.Text(5626), MCP.Text(PopupStrings.JuniorVerbalCommunicationSkills), PopUpType.largeNotification);
                break;
            case "Problem Solving":
                DoPopUpBox(MCP.Text(5612), MCP.Text(PopupStrings.JuniorProblemSolving), PopUpType.largeNotification);
                break;
            case "Structural Thinking":
                DoPopUpBox(MCP.Text(5643), MCP.Text(PopupStrings.JuniorStructuralThinking), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.JuniorListeningSkills), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.JuniorConfidence), PopUpType.largeNotification);
                break;
            case "Emotional Maturity":
                DoPopUpBox(MCP.Text(5644), MCP.Text(PopupStrings.JuniorEmotionalMaturity), PopUpType.largeNotification);
                break;
            case "Coordination":
                DoPopUpBox(MCP.Text(5645), MCP.Text(PopupStrings.JuniorCoordination), PopUpType.largeNotification);
                break;
            // The case label "Spatial Awareness" is what is matched. The PopupStrings member name,
            // JuniorSpationAwareness, plays no part in the comparison.
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.JuniorSpationAwareness), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.JuniorTiming), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.JuniorConsistency), PopUpType.largeNotification);
                break;
            // Trace for skill "Memory" under course "Junior": DoPopUpBox receives MCP.Text(5640)
            // and MCP.Text(PopupStrings.JuniorMemory). Student's "Memory" case uses the same title
            // id with a Student body.
            case "Memory":
                DoPopUpBox(MCP.Text(5640), MCP.Text(PopupStrings.JuniorMemory), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Soccer". Its bodies come from Soccer-prefixed PopupStrings
    /// values.
    /// </summary>
    void DisplayForInsightCompleteSoccer()
    {
        switch (highestSkill)
        {
            // Soccer's "Balance & Coordination" title id is 5660, not the 5635 used by most other
            // courses for the same label. Changing the shared title does not change this one.
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5660), MCP.Text(PopupStrings.SoccerBalanceAndCommunication), PopUpType.largeNotification);
                break;
            case "Judgement":
                DoPopUpBox(MCP.Text(5646), MCP.Text(PopupStrings.SoccerJudgement), PopUpType.largeNotification);
                break;
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5629), MCP.Text(PopupStrings.SoccerReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.SoccerSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.SoccerConsistency), PopUpType.largeNotification);
                break;
            // The label "Concentration" is matched; the body member
            // PopupStrings.SoccerConcerntration is only passed through to MCP.Text.
            case "Concentration":
                DoPopUpBox(MCP.Text(5648), MCP.Text(PopupStrings.SoccerConcerntration), PopUpType.largeNotification);
                break;
            case "Decision Making":
                DoPopUpBox(MCP.Text(5624), MCP.Text(PopupStrings.SoccerDecisionMaking), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.SoccerCommunication), PopUpType.largeNotification);
                break;
            case "Composure":
                DoPopUpBox(MCP.Text(5650), MCP.Text(PopupStrings.SoccerComposure), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.SoccerConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.SoccerTimeManagement), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.SoccerTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.SoccerListeningSkills), PopUpType.largeNotification);
                break;
            // Skill names that appear only in other courses, such as "Focus" or "Timing", are not
            // labels here and end in this branch for Soccer.
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Golf". Unlike most sport courses, it has separate
    /// "Balance" and "Coordination" labels instead of one combined label.
    /// </summary>
    void DisplayForInsightCompleteGolf()
    {
        switch (highestSkill)
        {
            // "Balance" has its own title id, 5651. Passing "Balance & Coordination" with course
            // "Golf" reaches the default branch.
            case "Balance":
                DoPopUpBox(MCP.Text(5651), MCP.Text(PopupStrings.GolfBalance), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.GolfTiming), PopUpType.largeNotification);
                break;
            case "Coordination":
                DoPopUpBox(MCP.Text(5645), MCP.Text(PopupStrings.GolfCoordination), PopUpType.largeNotification);
                break;
            case "Attention To Detail":
                DoPopUpBox(MCP.Text(5652), MCP.Text(PopupStrings.GolfAttentionToDetail), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.GolfConsistency), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.GolfFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5628), MCP.Text(PopupStrings.GolfMentalAgility), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.GolfCommunication), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.GolfEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.GolfConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.GolfTimeManagement), PopUpType.largeNotification);
                break;
            // Golf's "Distance Judging" and Cricket's "Judging Distances" share title id 5654 but
            // have different labels. Each course needs its own spelling from the caller.
            case "Distance Judging":
                DoPopUpBox(MCP.Text(5654), MCP.Text(PopupStrings.GolfDistanceJudging), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.GolfListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Tennis". Every label here also appears in Basketball,
    /// IceHockey and Baseball, but each case passes its own Tennis-prefixed body.
    /// </summary>
    void DisplayForInsightCompleteTennis()
    {
        switch (highestSkill)
        {
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.TennisBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.TennisTiming), PopUpType.largeNotification);
                break;
            // Trace for skill "Reaction Speed" under course "Tennis": DoPopUpBox receives
            // MCP.Text(5629) and MCP.Text(PopupStrings.TennisReactionSpeed).
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5629), MCP.Text(PopupStrings.TennisReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.TennisSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.TennisConsistency), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.TennisFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5628), MCP.Text(PopupStrings.TennisMentalAgility), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.TennisCommunication), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.TennisEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.TennisConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.TennisTimeManagement), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.TennisTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.TennisListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Cricket". Its labels mix shared ones with "Concentration",
    /// "Composure", "Attention To Detail" and "Judging Distances".
    /// </summary>
    void DisplayForInsightCompleteCricket()
    {
        switch (highestSkill)
        {
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.CricketBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.CricketTiming), PopUpType.largeNotification);
                break;
            // Cricket's "Reaction Speed" uses title 5647, as FieldHockey and Rugby do. Editing
            // title 5629 leaves this case unchanged.
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5647), MCP.Text(PopupStrings.CricketReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.CricketSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.CricketConsistency), PopUpType.largeNotification);
                break;
            case "Concentration":
                DoPopUpBox(MCP.Text(5648), MCP.Text(PopupStrings.CricketConcerntration), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.CricketCommunication), PopUpType.largeNotification);
                break;
            case "Composure":
                DoPopUpBox(MCP.Text(5650), MCP.Text(PopupStrings.CricketComposure), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.CricketConfidence), PopUpType.largeNotification);
                break;
            case "Attention To Detail":
                DoPopUpBox(MCP.Text(5652), MCP.Text(PopupStrings.CricketAttentionToDetail), PopUpType.largeNotification);
                break;
            // The label reads "Judging Distances" in this course; see Golf for the other word
            // order under the same title id.
            case "Judging Distances":
                DoPopUpBox(MCP.Text(5654), MCP.Text(PopupStrings.CricketJudgingDistances), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.CricketTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.CricketListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "FieldHockey", written with no space. This differs from
    /// "Ice Hockey", which the dispatcher matches with a space.
    /// </summary>
    void DisplayForInsightCompleteFieldHockey()
    {
        switch (highestSkill)
        {
            // The label here is "Balance & Control" with title 5661. A caller passing "Balance &
            // Coordination" for this course reaches the default branch.
            case "Balance & Control":
                DoPopUpBox(MCP.Text(5661), MCP.Text(PopupStrings.FieldHockeyBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Judgement":
                DoPopUpBox(MCP.Text(5646), MCP.Text(PopupStrings.FieldHockeyJudgement), PopUpType.largeNotification);
                break;
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5647), MCP.Text(PopupStrings.FieldHockeyReactionSpeed), PopUpType.largeNotification);
                break;
            // Field hockey's "Spatial Awareness" uses title 5636, as Equestrian and Baseball do.
            // Most other courses use 5627 for this label.
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5636), MCP.Text(PopupStrings.FieldHockeySpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.FieldHockeyConsistency), PopUpType.largeNotification);
                break;
            case "Concentration":
                DoPopUpBox(MCP.Text(5648), MCP.Text(PopupStrings.FieldHockeyConcerntration), PopUpType.largeNotification);
                break;
            // "Decision Making" uses title 5649 here and in Rugby, but 5624 in Career and Soccer.
            case "Decision Making":
                DoPopUpBox(MCP.Text(5649), MCP.Text(PopupStrings.FieldHockeyDecisionMaking), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.FieldHockeyCommunication), PopUpType.largeNotification);
                break;
            case "Composure":
                DoPopUpBox(MCP.Text(5650), MCP.Text(PopupStrings.FieldHockeyComposure), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.FieldHockeyConfidence), PopUpType.largeNotification);
                break;
            // "Attention To Detail" uses title 5655 here and in Equestrian, but 5652 in Golf,
            // Cricket and Rugby.
            case "Attention To Detail":
                DoPopUpBox(MCP.Text(5655), MCP.Text(PopupStrings.FieldHockeyAttentionToDetail), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.FieldHockeyTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.FieldHockeyListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Rugby". Its bodies come from Rugby-prefixed PopupStrings
    /// values, and its labels are matched exactly as written in each case.
    /// </summary>
    void DisplayForInsightCompleteRugby()
    {
        switch (highestSkill)
        {
            // Trace for skill "Balance & Coordination" under course "Rugby": DoPopUpBox receives
            // MCP.Text(5635) and MCP.Text(PopupStrings.RugbyBalanceAndCommunication). The body
            // member is chosen by the case, whatever its name says.
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.RugbyBalanceAndCommunication), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.RugbyTiming), PopUpType.largeNotification);
                break;
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5647), MCP.Text(PopupStrings.RugbyReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.RugbySpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.RugbyConsistency), PopUpType.largeNotification);
                break;
            // Matching is exact, so this case fires only for a stored string spelled identically
            // to the label on this line.
            case "Concerntration":
                DoPopUpBox(MCP.Text(5648), MCP.Text(PopupStrings.RugbyConcerntration), PopUpType.largeNotification);
                break;
            case "Decision Making":
                DoPopUpBox(MCP.Text(5649), MCP.Text(PopupStrings.RugbyDecisionMaking), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.RugbyCommunication), PopUpType.largeNotification);
                break;
            case "Composure":
                DoPopUpBox(MCP.Text(5650), MCP.Text(PopupStrings.RugbyComposure), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.RugbyConfidence), PopUpType.largeNotification);
                break;
            case "Attention To Detail":
                DoPopUpBox(MCP.Text(5652), MCP.Text(PopupStrings.RugbyAttentionToDetail), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.RugbyTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.RugbyListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Equestrian". Its cases are listed in a different order
    /// from the other sport courses, but order does not affect matching because every label is
    /// distinct.
    /// </summary>
    void DisplayForInsightCompleteEquestrian()
    {
        switch (highestSkill)
        {
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.EquestrianEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.EquestrianConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.EquestrianTimeManagement), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.EquestrianListeningSkills), PopUpType.largeNotification);
                break;
            // Trace for skill "Attention To Detail" under course "Equestrian": DoPopUpBox receives
            // MCP.Text(5655) and MCP.Text(PopupStrings.EquestrianAttentionToDetail).
            case "Attention To Detail":
                DoPopUpBox(MCP.Text(5655), MCP.Text(PopupStrings.EquestrianAttentionToDetail), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.EquestrianTiming), PopUpType.largeNotification);
                break;
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.EquestrianBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5629), MCP.Text(PopupStrings.EquestrianReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5636), MCP.Text(PopupStrings.EquestrianSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.EquestrianConsistency), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.EquestrianFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5628), MCP.Text(PopupStrings.EquestrianMentalAgility), PopUpType.largeNotification);
                break;
            case "Verbal Communication":
                DoPopUpBox(MCP.Text(5626), MCP.Text(PopupStrings.EquestrianVerbalCommunication), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Basketball". It has the same label set as Tennis,
    /// IceHockey and Baseball, with Basketball-prefixed bodies.
    /// </summary>
    void DisplayForInsightCompleteBasketball()
    {
        switch (highestSkill)
        {
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.BasketballBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.BasketballTiming), PopUpType.largeNotification);
                break;
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5629), MCP.Text(PopupStrings.BasketballReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.BasketballSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.BasketballConsistency), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.BasketballFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5628), MCP.Text(PopupStrings.BasketballMentalAgility), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.BasketballCommunication), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.BasketballEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.BasketballConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.BasketballTimeManagement), PopUpType.largeNotification);
                break;
            // "Teamwork" uses title 5632 in every course switch that has this label, so editing
            // that title text affects all of them at once.
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.BasketballTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.BasketballListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached when the course name is "Football"; "Soccer" is routed to its own method. Bodies
    /// come from AmericanFootball-prefixed PopupStrings values.
    /// </summary>
    void DisplayForInsightCompleteAmericanFootball()
    {
        switch (highestSkill)
        {
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.AmericanFootballBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.AmericanFootballTiming), PopUpType.largeNotification);
                break;
            // This course uses title 5659 for "Reaction Speed" and 5653 for "Mental Agility". Both
            // differ from the ids the other courses use for the same labels.
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5659), MCP.Text(PopupStrings.AmericanFootballReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.AmericanFootballSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.AmericanFootballConsistency), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.AmericanFootballFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5653), MCP.Text(PopupStrings.AmericanFootballMentalAgility), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.AmericanFootballCommunication), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.AmericanFootballEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.AmericanFootballConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.AmericanFootballTimeManagement), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.AmericanFootballTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.AmericanFootballListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached when the course name is "Ice Hockey", with a space. A course name of "IceHockey"
    /// matches no dispatcher case and shows nothing.
    /// </summary>
    void DisplayForInsightCompleteIceHockey()
    {
        switch (highestSkill)
        {
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.IceHockeyBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.IceHockeyTiming), PopUpType.largeNotification);
                break;
            // Trace for skill "Reaction Speed" under course "Ice Hockey": DoPopUpBox receives
            // MCP.Text(5629) and MCP.Text(PopupStrings.IceHockeyReactionSpeed).
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5629), MCP.Text(PopupStrings.IceHockeyReactionSpeed), PopUpType.largeNotification);
                break;
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5627), MCP.Text(PopupStrings.IceHockeySpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.IceHockeyConsistency), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.IceHockeyFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5628), MCP.Text(PopupStrings.IceHockeyMentalAgility), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.IceHockeyCommunication), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.IceHockeyEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.IceHockeyConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.IceHockeyTimeManagement), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.IceHockeyTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.IceHockeyListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Reached only for the course name "Baseball". It uses the Tennis label set with
    /// Baseball-prefixed bodies.
    /// </summary>
    void DisplayForInsightCompleteBaseball()
    {
        switch (highestSkill)
        {
            case "Balance & Coordination":
                DoPopUpBox(MCP.Text(5635), MCP.Text(PopupStrings.BaseballBalanceAndCoordination), PopUpType.largeNotification);
                break;
            case "Timing":
                DoPopUpBox(MCP.Text(5630), MCP.Text(PopupStrings.BaseballTiming), PopUpType.largeNotification);
                break;
            case "Reaction Speed":
                DoPopUpBox(MCP.Text(5629), MCP.Text(PopupStrings.BaseballReactionSpeed), PopUpType.largeNotification);
                break;
            // Baseball's "Spatial Awareness" uses title 5636, as FieldHockey and Equestrian do,
            // rather than 5627.
            case "Spatial Awareness":
                DoPopUpBox(MCP.Text(5636), MCP.Text(PopupStrings.BaseballSpatialAwareness), PopUpType.largeNotification);
                break;
            case "Consistency":
                DoPopUpBox(MCP.Text(5631), MCP.Text(PopupStrings.BaseballConsistency), PopUpType.largeNotification);
                break;
            case "Focus":
                DoPopUpBox(MCP.Text(5608), MCP.Text(PopupStrings.BaseballFocus), PopUpType.largeNotification);
                break;
            case "Mental Agility":
                DoPopUpBox(MCP.Text(5628), MCP.Text(PopupStrings.BaseballMentalAgility), PopUpType.largeNotification);
                break;
            case "Communication":
                DoPopUpBox(MCP.Text(5623), MCP.Text(PopupStrings.BaseballCommunication), PopUpType.largeNotification);
                break;
            case "Emotional Control":
                DoPopUpBox(MCP.Text(5634), MCP.Text(PopupStrings.BaseballEmotionalControl), PopUpType.largeNotification);
                break;
            case "Confidence":
                DoPopUpBox(MCP.Text(5613), MCP.Text(PopupStrings.BaseballConfidence), PopUpType.largeNotification);
                break;
            case "Time Management":
                DoPopUpBox(MCP.Text(5610), MCP.Text(PopupStrings.BaseballTimeManagement), PopUpType.largeNotification);
                break;
            case "Teamwork":
                DoPopUpBox(MCP.Text(5632), MCP.Text(PopupStrings.BaseballTeamwork), PopUpType.largeNotification);
                break;
            case "Listening Skills":
                DoPopUpBox(MCP.Text(5615), MCP.Text(PopupStrings.BaseballListeningSkills), PopUpType.largeNotification);
                break;
            default:
                Debug.LogError("Incorrect category entered/case name.");
                break;
        }
    }

    /// <summary>
    /// Routes to exactly one per-course method based on MCP.userInfo.courseName. That method looks
    /// up the stored skill name and requests the box. This dispatcher runs on every DoGUI pass, so
    /// a course-name change takes effect on the next pass.
    /// </summary>
    void DisplayForInsightComplete()
    {
        // This switch has no default branch. An unknown course name requests no box and logs
        // nothing, while an unknown skill name inside a known course logs an error. Course names
        // are compared exactly and case-sensitively.
        switch (MCP.userInfo.courseName)
        {
            // Three course names share one method, so Sales and Public Speaking users see Life
            // titles and Life bodies. "Public Speaking" is also a skill label inside the Life
            // method.
            case "Life":
            case "Sales":
			case "Public Speaking":
                DisplayForInsightCompleteLife();
                break;
            // Both names route to the same Career method.
            case "Career":
            case "GeneralCareer":
                DisplayForInsightCompleteCareer();
                break;
            // Three course names share the general sport method.
            case "ActivateSport":
            case "General":
			case "Sport":
                DisplayForInsightCompleteGeneralSport();
                break;
            case "Student":
                DisplayForInsightCompleteStudent();
                break;
            case "Junior":
                DisplayForInsightCompleteJunior();
                break;
            case "Soccer":
                DisplayForInsightCompleteSoccer();
                break;
            case "Golf":
                DisplayForInsightCompleteGolf();
                break;
            case "Tennis":
                DisplayForInsightCompleteTennis();
                break;
            case "Cricket":
                DisplayForInsightCompleteCricket();
                break;
            case "FieldHockey":
                DisplayForInsightCompleteFieldHockey();
                break;
            case "Rugby":
                DisplayForInsightCompleteRugby();
                break;
            case "Equestrian":
                DisplayForInsightCompleteEquestrian();
                break;
            case "Basketball":
                DisplayForInsightCompleteBasketball();
                break;
            // The course name "Football" routes to the AmericanFootball method; soccer uses the
            // separate course name "Soccer".
            case "Football":
                DisplayForInsightCompleteAmericanFootball();
                break;
            case "Ice Hockey":
                DisplayForInsightCompleteIceHockey();
                break;
            // For a course name not listed in any case, control leaves the switch without calling
            // DoPopUpBox. DoGUI then relies on isPopUpActive alone to decide whether to hand back
            // to ZingMap.
            case "Baseball":
                DisplayForInsightCompleteBaseball();
                break;
        }
    }

    /// <summary>
    /// Holds the skill name matched by every per-course switch. It starts empty, which matches no
    /// case label. SetHighestSkill is the only writer and it is never reset here, so it must be set
    /// before the component is enabled and drawing.
    /// </summary>
    private string highestSkill = string.Empty;
}
