/*
 * Plugin entry point that registers BigPickupAbilities with IL2CPP and attaches one instance to
 * the global game object once managers are set up. It hooks that instance's LevelStarted and
 * LevelCleanup to level enter and cleanup events. It also makes sure the config folder and a
 * default config file exist before any level reads them.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using GTFO.API;
using Il2CppInterop.Runtime.Injection;
using System.Collections.Generic;
using System.IO;
using GTFO.API.JSON;
using MTFO.Managers;
using static DangerousBigPickups.Loader;

namespace DangerousBigPickups
{
    [BepInPlugin(GUID, MODNAME, VERSION)]
    public class Loader : BasePlugin
    {
        public const string MODNAME = "DangerousBigPickups";
        public const string AUTHOR = "Eldevia";
        public const string GUID = "com.Eldevia.DangerousBigPickups";
        public const string VERSION = "1.0.0";


        public override void Load()
        {
            // Registration has to come before AddComponent so the managed type exists on the
            // IL2CPP side.
            ClassInjector.RegisterTypeInIl2Cpp<BigPickupAbilities>();
            EventAPI.OnManagersSetup += () =>
            {
                var abilities = Globals.Global.Current.gameObject.AddComponent<BigPickupAbilities>();
                LevelAPI.OnEnterLevel += abilities.LevelStarted;
                LevelAPI.OnLevelCleanup += abilities.LevelCleanup;
            };

            Directory.CreateDirectory(Path.Combine(ConfigManager.CustomPath, MODNAME));
            if (!File.Exists(Path.Combine(ConfigManager.CustomPath, MODNAME, "DangerousPickupConfig.Json")))
            {
                // An existing file is left untouched; the default holds one entry with constructor
                // values, so it stays disabled.
                File.WriteAllText(Path.Combine(ConfigManager.CustomPath, MODNAME, "DangerousPickupConfig.Json"), JsonSerializer.Serialize(new List<DangerousPickupData>() { new DangerousPickupData() }));
            }
            Log.LogInfo($"Plugin {MODNAME} Loaded! :)");
        }
    }
}
