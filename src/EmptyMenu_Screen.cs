/*
 * Minimal menu screen: initialises on Start, updates every frame, and draws only a title bar and
 * side gizmo.
 */
using UnityEngine;


public class EmptyMenu_Screen : MenuScreen
{
    public string gameTitle;

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        UpdateScreen();
    }

    public override void DoGUI()
    {
        DoTitleBar(gameTitle);
        DoSideGizmo(true);
    }
}
