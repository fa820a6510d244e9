// Stand-in for the game's own types that the plug-in touches: the global object, the local
// player with its inventory and health, and the expedition state. Not the game.
using System;
using UnityEngine;

namespace Globals
{
    public class Global : MonoBehaviour
    {
        public static Global Current { get; } = new Global { gameObject = new GameObject() };
    }
}

namespace Player
{
    public class PlayerAgent
    {
        public bool m_alive = true;
        public PlayerInventory Inventory { get; } = new();
        public PlayerDamage Damage { get; }

        public PlayerAgent(float healthMax) => Damage = new PlayerDamage(this, healthMax);
    }

    public class PlayerInventory
    {
        public Item WieldedItem { get; set; }
    }

    public class Item
    {
        public ItemDataBlock ItemDataBlock { get; }

        public Item(uint persistentID) => ItemDataBlock = new ItemDataBlock { persistentID = persistentID };
    }

    public class ItemDataBlock
    {
        public uint persistentID;
    }

    public class PlayerDamage
    {
        readonly PlayerAgent owner;

        public float HealthMax { get; }
        public float Health { get; private set; }
        public float Infection { get; private set; }

        public PlayerDamage(PlayerAgent owner, float healthMax)
        {
            this.owner = owner;
            HealthMax = Health = healthMax;
        }

        /// <summary>Takes the amount from health; the player dies at 0.</summary>
        public void FallDamage(float amount)
        {
            Health = Math.Max(0, Health - amount);
            if (Health == 0)
            {
                owner.m_alive = false;
            }
        }

        public void ModifyInfection(pInfection data, bool sync, bool updatePageMap)
        {
            if (data.mode == pInfectionMode.Add)
            {
                Infection += data.amount;
            }
        }
    }
}

public static class PlayerManager
{
    /// <summary>Set by the host when it makes the local player.</summary>
    public static Player.PlayerAgent LocalPlayer;

    public static Player.PlayerAgent GetLocalPlayerAgent() => LocalPlayer;
}

public static class RundownManager
{
    public static bool ExpeditionIsStarted;
}

public enum pInfectionEffect { None }

public enum pInfectionMode { Add }

public struct pInfection
{
    public float amount;
    public pInfectionEffect effect;
    public pInfectionMode mode;
}
