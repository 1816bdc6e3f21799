using System.Collections.Generic;
using System.Linq;
using Tordara.Grids;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty engine and loads a scene with the example's scene
/// code, as the program does.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
    }

    protected static void Load(string level)
    {
        Scenes.Start(level);
        Engine.Step(); // Awake and Start of the scene's objects
    }

    protected static void Step(int frames)
    {
        Program.Step(frames);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// The active scene components of a type, in creation order.
    /// </summary>
    protected static List<T> All<T>()
    {
        return Engine.SceneObjects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<T>()).ToList();
    }

    protected static GameCell Cell(string name)
    {
        return All<GameCell>().First(c => c.name == name);
    }
}
