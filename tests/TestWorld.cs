/*
 * Returns process-wide static state to a fresh start: the engine host, the _instance of each
 * Singleton<T> base found in the game's assembly, Events, the chest panel flag, PlayFab and the
 * Photon room. Tests run one at a time because they all share this state.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts the engine stand-in and the game's singletons back to a fresh start between tests.
/// </summary>
public static class TestWorld
{
    public static void Reset()
    {
        EngineHost.Reset();
        foreach (System.Type type in typeof(Game).Assembly.GetTypes())
        {
            for (System.Type t = type.BaseType; t != null; t = t.BaseType)
            {
                // Each closed Singleton<T> base has its own static field. Open generic types are
                // skipped because their statics cannot be set through reflection.
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>) && !type.IsGenericTypeDefinition)
                    t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
        typeof(Events).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ChestPanel.Opened = false;
        PlayFab.PlayFabStandIn.Reset();
        ExitGames.Client.Photon.Room.Leave();
    }
}
