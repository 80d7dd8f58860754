using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example host in scene 0 with saves in a fresh temporary folder; the tests drive it with
/// the commands a player types and read what the game computed.
/// </summary>
public abstract class GameTest : IDisposable
{
    private const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private readonly TextWriter console = Console.Out;
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Output = new StringWriter();
    protected const string NewMatch = "ui Btn_Play\nui Btn_NewGame\nwait 1.2\nframes 2\n";
    protected const string BoxAllWorkers = "point -6 0 9\npress left\nframes 1\npoint 2 0 4\nframes 2\nrelease left\nframes 1\n";

    protected GameTest(bool showIntro = false)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
        Console.SetOut(Output);
        SetField(typeof(VideoController), "introShown", !showIntro);
        Host.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(SaveFolder))
        {
            Directory.Delete(SaveFolder, true);
        }
    }

    // Runs frames until done holds, at most `frames` of them, and returns how many ran.
    protected static int Until(Func<bool> done, int frames)
    {
        int count = 0;
        while (!done() && count++ < frames)
        {
            Run("frames 1");
        }
        Assert.True(done());
        return count;
    }

    protected static void Run(string commands)
    {
        Host.Run(commands);
    }

    protected static GameObject Find(string name)
    {
        return Host.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    protected static T Manager<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // A private field of a game object's component, or of a type when target is a Type.
    protected static T Field<T>(object target, string name)
    {
        return (T)FieldInfo(target, name).GetValue(target as Type == null ? target : null);
    }

    protected static void SetField(object target, string name, object value)
    {
        FieldInfo(target, name).SetValue(target as Type == null ? target : null, value);
    }

    private static FieldInfo FieldInfo(object target, string name)
    {
        for (Type type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, AnyField | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(name);
    }

    protected static string Text(string name)
    {
        return Get<TMPro.TMP_Text>(name).text;
    }
}
