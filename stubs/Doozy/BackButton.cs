// Stand-in for Doozy's back button switch (Doozy.Engine.UI.Input.BackButton): Disable/Enable nest (each Disable
// needs its Enable), EnableByForce clears them all. Only the state is kept; the game handles Escape itself.
namespace Doozy.Engine.UI.Input
{
    public static class BackButton
    {
        private static int disableCount;

        public static bool IsEnabled
        {
            get { return disableCount == 0; }
        }

        public static void Disable()
        {
            disableCount++;
        }

        public static void Enable()
        {
            if (disableCount > 0)
            {
                disableCount--;
            }
        }

        public static void EnableByForce()
        {
            disableCount = 0;
        }
    }
}
