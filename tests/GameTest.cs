using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static, as Unity's API is: one test at a time, each on a reset engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the host's own scenes and commands and reads what they print.</summary>
public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        Engine.Out = output;
        Scenes.Register();
    }

    /// <summary>Loads the scene as the engine does and runs its first frame.</summary>
    protected string Open(string scene)
    {
        var from = output.ToString().Length;
        Engine.Load(Engine.Scenes.FindIndex(s => s.name == scene));
        Engine.Frame();
        return output.ToString().Substring(from);
    }

    /// <summary>Runs the commands; returns what they printed.</summary>
    protected string Run(params string[] lines)
    {
        var from = output.ToString().Length;
        foreach (var line in lines) Commands.Run(line);
        return output.ToString().Substring(from);
    }

    /// <summary>Starts a classic run with the first tap.</summary>
    protected Gameplay StartRun(string scene = "Gameplay")
    {
        Open(scene);
        Run("tap");
        return Script<Gameplay>("Gameplay");
    }

    /// <summary>Passes that many hazards, each one after the next has come.</summary>
    protected void Pass(int hazards)
    {
        for (var i = 0; i < hazards; i++) Run("pass", "wait 0.6");
    }

    /// <summary>Any live object of that name, active or not.</summary>
    protected static GameObject Obj(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    protected static T Script<T>(string name) where T : Component => Obj(name).GetComponent<T>();

    protected static float X(string name) => Obj(name).transform.position.x;

    protected static int Pref(string key) => PlayerPrefs.GetInt(key, -1);

    protected static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);
}
