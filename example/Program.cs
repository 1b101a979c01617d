using System;

/// <summary>
/// Starts the game and reads commands from standard input, one a line, printing the screen after
/// each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int seed = 1;
        int at = Array.IndexOf(args, "--seed");
        if (at >= 0 && at + 1 < args.Length) seed = int.Parse(args[at + 1]);
        var host = new GameHost(seed);
        Console.Write(host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Run(line));
        }
    }
}
