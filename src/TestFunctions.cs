/*
 * Exposes enabling, disabling and force-enabling of the Doozy back button as public methods, for
 * example for UI events.
 */
using UnityEngine;

public class TestFunctions : MonoBehaviour
{
    public void EnableBackButton()
    {
        Doozy.Engine.UI.Input.BackButton.Enable();
    }

    public void DisableBackButton()
    {
        Doozy.Engine.UI.Input.BackButton.Disable();
    }

    public void ForceEnableBackButton()
    {
        Doozy.Engine.UI.Input.BackButton.EnableByForce();
    }
}
