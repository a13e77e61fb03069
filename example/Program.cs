// The start: plays the engine's part. Loads the language and the game scene, then reads one
// command a line from standard input and prints what the game logs.
using System;

public static class Program
{
    public static void Main()
    {
        GameScene.Start();
        Console.WriteLine("Ready. Commands: swipe PIXELS [SECONDS], press OBJECT METHOD [ARG], drag OBJECT DX, wait SECONDS, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Execute(line))
        {
        }
    }
}
