// Stand-in for Doozy's back button switch (Doozy.Engine.UI.Input.BackButton): Disable, Enable and EnableByForce.
// Nothing here reads the switch (the game handles Escape itself), so the calls do nothing.
namespace Doozy.Engine.UI.Input
{
    public static class BackButton
    {
        public static void Disable()
        {
        }

        public static void Enable()
        {
        }

        public static void EnableByForce()
        {
        }
    }
}
