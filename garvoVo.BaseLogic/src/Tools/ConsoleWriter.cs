using System;

namespace garvoVo.BaseLogic.Tools
{
    /// <summary>
    /// Colours of ConsoleWriter, numbered as the console numbers them.
    /// </summary>
    public enum ConsoleColor
    {
        Black = 0,
        White = 15
    }

    public static class ConsoleWriter
    {
        /// <summary>
        /// Writes one line in the given colours and restores the colours the console had.
        /// </summary>
        public static void WriteLine(string message, ConsoleColor foreground, ConsoleColor background)
        {
            var oldForeground = Console.ForegroundColor;
            var oldBackground = Console.BackgroundColor;
            Console.ForegroundColor = (System.ConsoleColor) foreground;
            Console.BackgroundColor = (System.ConsoleColor) background;
            Console.WriteLine(message);
            Console.ForegroundColor = oldForeground;
            Console.BackgroundColor = oldBackground;
        }
    }
}
