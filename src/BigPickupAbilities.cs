/*
 * Watches the local player's wielded item every frame and, while it matches an enabled configured
 * big pickup, keeps applying damage and/or infection on timers. LevelStarted loads the config list
 * and the player. Update compares the wielded item's persistent ID against each entry, sets the
 * holding flags and starts a self-rescheduling TakeDamage or TakeInfection chain. Each chain ends
 * once Update clears its flag, because the next scheduled call then returns without rescheduling.
 */
using Player;
using System.IO;
using UnityEngine;
using GTFO.API;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace DangerousBigPickups
{
    internal class BigPickupAbilities : MonoBehaviour
    {

        private PlayerAgent player;

        /// <summary>
        /// Config entries loaded in LevelStarted; Update walks them every frame, so this must be
        /// filled before the expedition starts.
        /// </summary>
        List<DangerousPickupData> source;

        public bool holdingDamage;
        public bool holdingInfection;

        /// <summary>
        /// Persistent ID of the pickup whose damage chain is running; wielding an item with any
        /// other ID clears holdingDamage.
        /// </summary>
        public uint damagingUint;
        public uint infectingUint;

        public float timeBetweenDamage;
        public float timeBetweenInfection;

        float damagePerTick;
        float infectionPerTick;

        public void LevelStarted()
        {
            source = ReadData();
            player = GetPA();
            holdingDamage = false;
            holdingInfection = false;
        }

        public void LevelCleanup()
        {
            holdingDamage = false;
            holdingInfection = false;
        }

        public void Update()
        {
            // Re-fetch the local player if it was not yet available when the level started.
            if (player == null)
            {
                player = GetPA();
            }

            if (!RundownManager.ExpeditionIsStarted || !player.m_alive)
            {
                return;
            }

            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].InternalEnabled)
                {
                    if (player.Inventory.WieldedItem == null)
                    {
                        // With nothing wielded, the flags are cleared.
                        holdingDamage = false;
                        holdingInfection = false;
                        // Returning ends the loop, so no later entries are checked this frame.
                        return;
                    }
                    if (player.Inventory.WieldedItem.ItemDataBlock.persistentID == source[i].BigPickupId)
                    {
                        // The flag check starts the chain once per time the pickup is wielded, not
                        // once per frame.
                        if (source[i].PickupDoesInfection && !holdingInfection)
                        {
                            holdingInfection = true;
                            infectingUint = source[i].BigPickupId;
                            timeBetweenInfection = source[i].TimeBetweenInfectionTick;
                            // Dividing by 100 turns the configured value into the amount passed to
                            // ModifyInfection: InfectionPerTick 5 becomes 0.05 per tick.
                            infectionPerTick = source[i].InfectionPerTick / 100;
                            // Cancelling any pending call first keeps only one infection chain
                            // running.
                            CancelInvoke("TakeInfection");
                            TakeInfection();
                        }
                        if (source[i].PickupDoesDamage && !holdingDamage)
                        {
                            holdingDamage = true;
                            damagingUint = source[i].BigPickupId;
                            timeBetweenDamage = source[i].TimeBetweenDamageTick;
                            // Treats DamagePerTick as a percentage of max health: with HealthMax
                            // 25, 100 / 25 = 4, so DamagePerTick 10 deals 2.5 health per tick.
                            damagePerTick = source[i].DamagePerTick / (100 / player.Damage.HealthMax);
                            CancelInvoke("TakeDamage");
                            TakeDamage();
                        }
                    }
                    // Switching to a different item clears the flag, and the pending TakeDamage
                    // call then stops without rescheduling.
                    if (player.Inventory.WieldedItem.ItemDataBlock.persistentID != damagingUint && holdingDamage)
                    {
                        holdingDamage = false;
                    }
                    if (player.Inventory.WieldedItem.ItemDataBlock.persistentID != infectingUint && holdingInfection)
                    {
                        holdingInfection = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one tick through FallDamage, then schedules itself after timeBetweenDamage
        /// seconds. It stops when holdingDamage is false or the player is dead.
        /// </summary>
        public void TakeDamage()
        {
            if (!holdingDamage || !player.m_alive)
            {
                return;
            }
            player.Damage.FallDamage(damagePerTick);
            Invoke("TakeDamage", timeBetweenDamage);
        }

        /// <summary>
        /// Adds one tick of infection in Add mode with no effect, then reschedules after
        /// timeBetweenInfection seconds. It stops under the same conditions as TakeDamage.
        /// </summary>
        public void TakeInfection()
        {
            if (!holdingInfection || !player.m_alive)
            {
                return;
            }
            player.Damage.ModifyInfection(new pInfection() { amount = infectionPerTick, effect = pInfectionEffect.None, mode = pInfectionMode.Add }, true, true);
            Invoke("TakeInfection", timeBetweenInfection);
        }


        /// <summary>
        /// Reads the JSON list from the mod's folder under the MTFO custom path, which Loader.Load
        /// creates with a default file. Deserialization goes through GTFO.API's serializer.
        /// </summary>
        private static List<DangerousPickupData> ReadData()
        {
            var datapath = Path.Combine(MTFO.Managers.ConfigManager.CustomPath, Loader.MODNAME, "DangerousPickupConfig.Json");
            var text = File.ReadAllText(datapath);
            var jopt = new JsonSerializerOptions()
            {
                IncludeFields = false,
                ReadCommentHandling = JsonCommentHandling.Skip,
                PropertyNameCaseInsensitive = true,
                WriteIndented = true
            };
            jopt.Converters.Add(new JsonStringEnumConverter());
            return GTFO.API.JSON.JsonSerializer.Deserialize<List<DangerousPickupData>>(text);
        }

        private PlayerAgent GetPA()
        {
            return PlayerManager.GetLocalPlayerAgent();
        }
    }
}
