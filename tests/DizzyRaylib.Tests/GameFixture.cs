using System.Numerics;
using System.Reflection;
using System.Runtime.InteropServices;
using DizzyRaylib;
using Raylib_cs;
using Xunit;

// The game keeps its state in static fields, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens a real window and audio device once, in the test output folder, and loads the game's
/// resources as Main does. Where raylib's native library does not load on a processor that is not
/// x86-64, it opens nothing and the game tests skip.
/// </summary>
public sealed class GameFixture : IDisposable
{
    public static readonly string SkipReason =
        RuntimeInformation.ProcessArchitecture != Architecture.X64
        && !NativeLibrary.TryLoad("raylib", typeof(Raylib).Assembly, null, out _)
            ? $"raylib's native library does not load on {RuntimeInformation.ProcessArchitecture}" : null;

    public GameFixture()
    {
        if (SkipReason != null) return;
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Raylib.InitWindow(960, 640, "tests");
        Raylib.InitAudioDevice();
        Game.Call("LoadResources");
    }

    public void Dispose()
    {
        if (SkipReason != null) return;
        Raylib.CloseAudioDevice();
        Raylib.CloseWindow();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

/// <summary>Reaches the private static members of the game by reflection.</summary>
internal static class Game
{
    private const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;
    private static FieldInfo Field(string name) => typeof(Program).GetField(name, Flags);
    public static T Get<T>(string name) => (T)Field(name).GetValue(null);
    public static void Set(string name, object value) => Field(name).SetValue(null, value);
    public static void Call(string name, params object[] args) => typeof(Program).GetMethod(name, Flags).Invoke(null, args);
    public static object SpiderState(string state) => Enum.Parse(Field("spiderState").FieldType, state);
    public static Vector2 PlayerCentre
    {
        get
        {
            var sprite = Get<Texture2D>("currentPlayerSprite");
            return Get<Vector2>("pos") + new Vector2(sprite.Width / 2f, sprite.Height / 2f);
        }
    }
}
