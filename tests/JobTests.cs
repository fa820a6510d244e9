using System;
using System.IO;
using System.Linq;
using DangerousBigPickups;
using Globals;
using GTFO.API;
using Il2CppInterop.Runtime.Injection;
using MTFO.Managers;
using Player;
using UnityEngine;
using Xunit;
using Json = GTFO.API.JSON.JsonSerializer;

// The jobs, run as the loader and the game run them. The stand-ins hold static state, so all tests
// stay in this one class, which xunit never runs in parallel.
public class JobTests
{
    const uint Cell = 131, Other = 7;

    readonly string custom = Directory.CreateTempSubdirectory().FullName;
    readonly PlayerAgent player = new(25);

    /// <summary>
    /// xunit builds a new instance for each test, so every test gets a fresh temporary folder and
    /// starts from cleared static events, components and registrations.
    /// </summary>
    public JobTests()
    {
        EventAPI.OnManagersSetup = null;
        LevelAPI.OnEnterLevel = LevelAPI.OnLevelCleanup = null;
        MonoBehaviour.All.Clear();
        ClassInjector.Registered.Clear();
        RundownManager.ExpeditionIsStarted = false;
        PlayerManager.LocalPlayer = player;
        ConfigManager.CustomPath = custom;
    }

    /// <summary>
    /// Single throws unless Load left exactly one file in the mod's folder.
    /// </summary>
    string ConfigFile => Directory.GetFiles(Path.Combine(custom, Loader.MODNAME)).Single();

    static DangerousPickupData Damage(bool enabled = true) =>
        new() { BigPickupId = Cell, PickupDoesDamage = true, DamagePerTick = 10, TimeBetweenDamageTick = 1, InternalEnabled = enabled };

    /// <summary>
    /// Writing after level enter has no effect until the next level enter, because the file is read
    /// there.
    /// </summary>
    void WriteConfig(params DangerousPickupData[] entries) => File.WriteAllText(ConfigFile, Json.Serialize(entries.ToList()));

    /// <summary>Load, managers set-up, the given config, level enter and a started expedition.</summary>
    void Start(params DangerousPickupData[] entries)
    {
        new Loader().Load();
        // Config is written after managers set-up but before level enter, which is when it is
        // read.
        EventAPI.OnManagersSetup();
        WriteConfig(entries);
        LevelAPI.OnEnterLevel();
        RundownManager.ExpeditionIsStarted = true;
    }

    /// <summary>Wields the item, or nothing for null, and steps half-second frames.</summary>
    void Wield(uint? item, int frames)
    {
        // A null item leaves nothing wielded.
        player.Inventory.WieldedItem = item is uint id ? new Item(id) : null;
        for (int i = 0; i < frames; i++)
        {
            MonoBehaviour.Step(0.5f);
        }
    }

    [Fact]
    public void Load_WritesOneDisabledEntryOnlyWhenNoConfigExists_AndLogs()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        new Loader().Load();
        var entry = Assert.Single(Json.Deserialize<DangerousPickupData[]>(File.ReadAllText(ConfigFile)));
        Assert.False(entry.InternalEnabled);
        Assert.Contains($"Plugin {Loader.MODNAME} Loaded!", log.ToString());

        // The second Load finds this file and leaves it as it is.
        File.WriteAllText(ConfigFile, "[]");
        new Loader().Load();
        Assert.Equal("[]", File.ReadAllText(ConfigFile));
    }

    [Fact]
    public void ManagersSetup_AddsTheComponentToTheGlobalObject_JoinedToLevelEvents()
    {
        new Loader().Load();
        EventAPI.OnManagersSetup();
        var component = Assert.Single(MonoBehaviour.All);
        Assert.Same(Global.Current.gameObject, component.gameObject);
        // The level handlers are methods of the added component, not static ones.
        Assert.Same(component, LevelAPI.OnEnterLevel.Target);
        Assert.Same(component, LevelAPI.OnLevelCleanup.Target);
    }

    [Fact]
    public void LevelEnter_ReadsTheFileLoadWrote_AndEditsApplyAtTheNextLevel()
    {
        new Loader().Load();
        EventAPI.OnManagersSetup();
        LevelAPI.OnEnterLevel();
        RundownManager.ExpeditionIsStarted = true;
        WriteConfig(Damage());
        Wield(Cell, 2);
        // The first level read the disabled entry Load wrote, so no damage yet.
        Assert.Equal(25, player.Damage.Health);

        LevelAPI.OnEnterLevel();
        Wield(Cell, 1);
        // One tick of 2.5 from 25, now that the enabled entry was read.
        Assert.Equal(22.5f, player.Damage.Health);
    }

    [Fact]
    public void LevelEnter_ThrowsWhenTheConfigIsMissing()
    {
        new Loader().Load();
        EventAPI.OnManagersSetup();
        File.Delete(ConfigFile);
        Assert.Throws<FileNotFoundException>(() => LevelAPI.OnEnterLevel());
    }

    [Fact]
    public void Damage_TakesAShareOfMaxHealthEachTick()
    {
        Start(Damage());
        Wield(Cell, 4);
        // Two seconds at one tick a second: 25 − 2 × 2.5 = 20.
        Assert.Equal(20, player.Damage.Health);
    }

    [Fact]
    public void Infection_AddsAHundredthOfTheValueEachTick()
    {
        Start(new DangerousPickupData { BigPickupId = Other, PickupDoesInfection = true, InfectionPerTick = 20, TimeBetweenInfectionTick = 0.5f, InternalEnabled = true });
        Wield(Other, 3);
        // Three ticks of 20 / 100 = 0.2 each give 0.6.
        Assert.Equal(0.6, player.Damage.Infection, 4);
    }

    [Theory]
    [InlineData(false, true, Cell)]
    [InlineData(true, false, Cell)]
    [InlineData(true, true, Other)]
    public void NothingHappens_ForADisabledEntry_OutsideAnExpedition_OrForAnotherItem(bool enabled, bool started, uint item)
    {
        Start(Damage(enabled));
        RundownManager.ExpeditionIsStarted = started;
        Wield(item, 4);
        Assert.Equal(25, player.Damage.Health);
    }

    [Theory]
    [InlineData(Other)]
    [InlineData(null)]
    public void Ticks_StopWhenAnotherItemOrNothingIsWielded_AndRestartOnce(uint? away)
    {
        Start(Damage());
        Wield(Cell, 1);
        Wield(away, 1);
        Wield(Cell, 3);
        Wield(away, 4);
        // Three ticks in all: one in the first frame, two after coming back; 25 − 3 × 2.5 = 17.5,
        // so the restart does not double the ticks.
        Assert.Equal(17.5f, player.Damage.Health);
    }

    [Fact]
    public void Ticks_StopAtLevelCleanup()
    {
        Start(Damage());
        Wield(Cell, 1);
        LevelAPI.OnLevelCleanup();
        RundownManager.ExpeditionIsStarted = false;
        Wield(Cell, 4);
        // Only the tick before cleanup landed.
        Assert.Equal(22.5f, player.Damage.Health);
    }

    [Fact]
    public void Ticks_StopWhenThePlayerDies()
    {
        var deadly = Damage();
        deadly.DamagePerTick = 100;
        deadly.PickupDoesInfection = true;
        deadly.InfectionPerTick = 20;
        deadly.TimeBetweenInfectionTick = 0.5f;
        Start(deadly);
        Wield(Cell, 4);
        Assert.False(player.m_alive);
        // 100 per tick takes the whole 25 at once; a single 0.2 infection tick shows the infection
        // ticks ended with the player's death.
        Assert.Equal(0.2, player.Damage.Infection, 4);
    }
}
