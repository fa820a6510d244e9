// Plays the loader's and the game's part for the plug-in with the stand-ins in stubs/, and no more:
// dotnet run --project example -- <Custom folder> <itemId:seconds>...
using System;
using System.Linq;
using DangerousBigPickups;
using GTFO.API;
using MTFO.Managers;
using Player;
using UnityEngine;

if (args.Length < 2)
{
    Console.WriteLine("usage: dotnet run --project example -- <Custom folder> <itemId:seconds>...");
    return;
}
const int FramesPerSecond = 16;

ConfigManager.CustomPath = args[0];
new Loader().Load();
EventAPI.OnManagersSetup?.Invoke();
var player = PlayerManager.LocalPlayer = new PlayerAgent(25);
LevelAPI.OnEnterLevel?.Invoke();
RundownManager.ExpeditionIsStarted = true;

int frame = 0;
foreach (var step in args.Skip(1).Select(s => s.Split(':')))
{
    player.Inventory.WieldedItem = new Item(uint.Parse(step[0]));
    for (int end = frame + (int)(float.Parse(step[1]) * FramesPerSecond); frame < end;)
    {
        MonoBehaviour.Step(1f / FramesPerSecond);
        if (++frame % FramesPerSecond == 0)
        {
            var damage = player.Damage;
            Console.WriteLine($"{frame / FramesPerSecond}s wielded {step[0]}: health {damage.Health}/{damage.HealthMax}, infection {damage.Infection:0.###}, alive {player.m_alive}");
        }
    }
}
LevelAPI.OnLevelCleanup?.Invoke();
