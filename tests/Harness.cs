using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AYellowpaper.SerializedCollections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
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
        => (T)SceneObject(typeof(T), c => configure?.Invoke((T)c), null, name, false, true);

    /// <summary>A UI object (RectTransform) under parent, configured before it wakes; a closed panel (active: false) stays asleep.</summary>
    protected static T UI<T>(Action<T> configure = null, Transform parent = null, string name = null, bool active = true) where T : Component
        => (T)SceneObject(typeof(T), c => configure?.Invoke((T)c), parent, name, true, active);

    static Component SceneObject(Type type, Action<Component> configure, Transform parent, string name, bool ui, bool active)
    {
        var go = ui ? new GameObject(name ?? type.Name, typeof(RectTransform)) : new GameObject(name ?? type.Name);
        go.SetActive(false);
        go.transform.SetParent(parent, false); // under a prefab the object becomes part of the prefab asset
        var c = go.GetComponent(type) ?? go.AddComponent(type);
        configure?.Invoke(c);
        go.SetActive(active);
        return c;
    }

    /// <summary>
    /// The inspector's wiring, as a scene or prefab holds it: each empty field the game's script declares of an engine
    /// type (GameObject, Sprite, component) or of one of the extra types gets its own part (see Parts); an empty array
    /// of them gets arrayLength parts (none when 0).
    /// </summary>
    protected static T Wire<T>(T c, int arrayLength = 0, params Type[] extra) where T : Component
    {
        bool Wired(Type t) => t == typeof(GameObject) || t == typeof(Sprite) || extra.Contains(t)
            || typeof(Component).IsAssignableFrom(t) && t.Assembly != typeof(GameDataManager).Assembly && (!t.IsAbstract || t == typeof(TMP_Text));
        for (var t = c.GetType(); t.Assembly == typeof(GameDataManager).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if (!Wired(type)) continue;
                if (!f.FieldType.IsArray)
                {
                    if (f.GetValue(c) == null) f.SetValue(c, PartFor(c, f.Name, type));
                }
                else if (arrayLength > 0 && (f.GetValue(c) as Array)?.Length is null or 0)
                {
                    var array = Array.CreateInstance(type, arrayLength);
                    for (int i = 0; i < arrayLength; i++) array.SetValue(PartFor(c, f.Name + i, type), i);
                    f.SetValue(c, array);
                }
            }
        return c;
    }

    /// <summary>Fills the named serialized fields of c, each with its part: a component of the field's type on a new child.</summary>
    protected static T Parts<T>(T c, params string[] fields) where T : Component
    {
        foreach (var name in fields)
        {
            var f = Field(c.GetType(), name);
            f.SetValue(c, PartFor(c, name, f.FieldType));
        }
        return c;
    }

    /// <summary>A field's part: a blank sprite, or a new UI child of c (for a GameObject or Transform field, the child itself).</summary>
    static object PartFor(Component c, string name, Type type)
    {
        if (type == typeof(Sprite)) return new Sprite { name = name };
        if (type == typeof(GameObject)) return UI<Transform>(parent: c.transform, name: name).gameObject;
        return SceneObject(type == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : type, null, c.transform, name, true, true);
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

    /// <summary>A message (a contact, a trigger) delivered to the component's own method, as the engine would call it.</summary>
    protected static void Send(object target, string message, object arg)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (m != null) { m.Invoke(target, new[] { arg }); return; }
        }
        throw new MissingMethodException(target.GetType().Name, message);
    }

    // ---- The boot scene's part: GameDataManager with a run, as the game makes one ----

    protected static AudioSettings AudioSettingsOf(Music music = null)
        => Asset<AudioSettings>(a => { Set(a, "music", music ?? new Music()); Set(a, "sounds", new Sounds()); });

    /// <summary>
    /// The boot scene's GameDataManager as the boot leaves it, its Start (the boot itself) kept off: game statics
    /// fresh, save storage ready, the fade with its image, a DescriptionManager, the audio started, one floor whose
    /// first stage is the given one. configure sets its data (characters, lists) before it wakes.
    /// </summary>
    protected static GameDataManager BootedGameDataManager(StageSO firstStage = null, Action<GameDataManager> configure = null)
    {
        SetStatic(typeof(SingletonPass<GameDataManager>), "instance", null);
        SetStatic(typeof(FadeSceneManager), "Instance", null);
        SetStatic(typeof(AudioController), "audioController", null);
        Host.Frame(); // SaveService's start-up hook
        SaveService.IsReadySteamCloud();
        Make<FadeSceneManager>(f => Parts(f, "fadeImage"));
        var floor = Asset<FloorSO>(f => Set(f, "_floorB1DataList", new List<StageSO> { firstStage ?? Asset<StageSO>() }));
        var gdm = Make<GameDataManager>(g =>
        {
            g.enabled = false;
            Set(g, "_floorSO", floor);
            Set(g, "_descManager", UI<DescriptionManager>(parent: g.transform));
            configure?.Invoke(g);
        });
        new AudioController().Init(AudioSettingsOf(), gdm.gameObject);
        return gdm;
    }

    /// <summary>A booted GameDataManager with the character's new run on slot 0, made as the game makes one.</summary>
    protected static GameDataManager NewRunFor(PlayerCharacterSO character, StageSO firstStage = null, Action<GameDataManager> configure = null)
    {
        var gdm = BootedGameDataManager(firstStage, g =>
        {
            Set(g, "characterSOs", new[] { character });
            configure?.Invoke(g);
        });
        gdm.LoadPublicSaveData();
        gdm.SelectGameSlot(0);
        gdm.CreateStageProgressData(character);
        return gdm;
    }

    /// <summary>A playable character: max hp, start relic, start deck (scroll, count); configure sets the rest.</summary>
    protected static PlayerCharacterSO CharacterOf(int maxHp, RelicSO startRelic = null, SerializedDictionary<SpawnableSO, int> startDecks = null,
        int id = 0, Action<PlayerCharacterSO> configure = null)
        => Asset<PlayerCharacterSO>(c =>
        {
            Set(c, "id", id);
            Set(c, "stats", new Stats { defaultMaxHp = maxHp });
            Set(c, "startRelicSO", startRelic);
            Set(c, "startDecks", startDecks ?? new SerializedDictionary<SpawnableSO, int>());
            configure?.Invoke(c);
        });

    /// <summary>A game item asset (scroll, relic) with its id and rarity.</summary>
    protected static T Item<T>(int id, eObjectRarity rarity, Action<T> configure = null) where T : IdentifiedObject
        => Asset<T>(so =>
        {
            Set(so, "id", id);
            Set(so, "rarity", rarity);
            configure?.Invoke(so);
        });

    /// <summary>The scroll looks: one per rarity.</summary>
    protected static UIScrollVisual Visuals() => Asset<UIScrollVisual>(v =>
    {
        var looks = Get<SerializedDictionary<eObjectRarity, ScrollVisualSO>>(v, "visualSOs");
        foreach (eObjectRarity rarity in Enum.GetValues(typeof(eObjectRarity))) looks[rarity] = Asset<ScrollVisualSO>();
    });

    /// <summary>What the save holds under key, read as the game reads it.</summary>
    protected static T Load<T>(string key)
    {
        T loaded = default;
        SaveService.Load<T>(key, (ok, data) => loaded = data);
        Host.Frames(2);
        return loaded;
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    protected static void AssertNoExceptions()
        => Assert.False(Host.Log.Any(l => l.StartsWith("Exception")), string.Join("\n", Host.Log.Where(l => l.StartsWith("Exception"))));
}
