namespace Insight_Launcher_Jr
{
    public static class Constants
    {
        public const int NUM_BUTTONS = 10;

        /// <summary>
        /// Ten buttons at four per container fill three containers, the last holding two.
        /// </summary>
        public const int BUTTON_COLUMNS = 4; // There will be 4 buttons in each button container

        /// <summary>
        /// Three resend attempts.
        /// </summary>
        public const int RESEND_ATTEMPTS = 3;
    }
}
