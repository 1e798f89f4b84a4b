/*
 * Carries a menu command string, its sender, and whether invoking is required.
 */
namespace MesaUtilities
{
    public struct MenuCommandArgs
    {
        public bool InvokeRequired;
        public object Sender;
        public string Command;
    }
}
