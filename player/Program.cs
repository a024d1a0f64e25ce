// The start: does the engine's part for the game's scripts, loads the Title scene, then reads the player's
// commands from standard input, one a line, until quit. Frames run only on wait.
using System;

public static class Program
{
    public static void Main()
    {
        Scenes.Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.Write(Commands.Run(line));
            }
            catch (FormatException)
            {
                Console.WriteLine("not a number in: " + line);
            }
        }
    }
}
