using UnityEngine;

/// <summary>
/// The start: registers a builder for every scene and runs the engine stand-in's player loop,
/// which reads typed commands (see README.md).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        return Player.Run(args, Scenes.First);
    }
}
