using System;
using System.IO;
using UnityEngine;
using Xunit;

// the scene and the console are global, so tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test begins an empty scene and reads what is logged
public abstract class SceneTest
{
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Player.NewScene();
        Console.SetOut(log);
    }

    protected static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
            Player.Frame(deltaTime);
    }
}
