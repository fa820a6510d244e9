// Stand-in for the two game libraries the plug-in uses (GTFO.API's events and JSON, MTFO's
// ConfigManager): only the members it calls. The host raises an event by invoking its field.
using System;
using System.Text.Json;

namespace GTFO.API
{
    public static class EventAPI
    {
        public static Action OnManagersSetup;
    }

    public static class LevelAPI
    {
        public static Action OnEnterLevel;
        public static Action OnLevelCleanup;
    }
}

namespace GTFO.API.JSON
{
    /// <summary>Hands on to System.Text.Json; comments in a file are skipped.</summary>
    public static class JsonSerializer
    {
        static readonly JsonSerializerOptions Options = new() { ReadCommentHandling = JsonCommentHandling.Skip, WriteIndented = true };

        public static string Serialize<T>(T value) => System.Text.Json.JsonSerializer.Serialize(value, Options);

        public static T Deserialize<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, Options);
    }
}

namespace MTFO.Managers
{
    public static class ConfigManager
    {
        /// <summary>The game's Custom folder: a setting that the host points at a folder of this machine.</summary>
        public static string CustomPath { get; set; }
    }
}
