// The host: does Unity's part for the game (see README). Filled in by the start issue.
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineLoop.Run(1f);
        return 0;
    }
}
