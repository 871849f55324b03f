using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for every test: a fresh engine and save folder, objects made as a scene would hold them
/// (serialized fields set before Awake), and reflection for the private fields the inspector would set.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>A scene object: the component is added inactive, configured, then woken (Awake, OnEnable).</summary>
    protected static T Make<T>(Action<T> configure = null, string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        configure?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    protected static T Asset<T>(Action<T> configure = null) where T : ScriptableObject
    {
        var so = ScriptableObject.CreateInstance<T>();
        configure?.Invoke(so);
        return so;
    }

    static FieldInfo Field(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, name);
    }

    protected static T Set<T>(T target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    protected static void SetStatic(Type type, string field, object value) => Field(type, field).SetValue(null, value);

    protected static TValue Get<TValue>(object target, string field) => (TValue)Field(target.GetType(), field).GetValue(target);
}
