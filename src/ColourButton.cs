using UnityEngine;

/// <summary>
/// A tappable object of Stroop Firing (a paint tube or a menu button). A tap marks it pressed;
/// the game reads the press with GetIsPressed and clears it with SetIsPressed(false).
/// </summary>
public class ColourButton : MonoBehaviour
{
    private bool isPressed;

    void OnMouseDown()
    {
        if (enabled)
        {
            isPressed = true;
        }
    }

    public bool GetIsPressed()
    {
        return isPressed;
    }

    public void SetIsPressed(bool pressed)
    {
        isPressed = pressed;
    }
}
