/*
 * One configured big pickup as deserialized from the JSON list, with constructor defaults filling
 * any property the file leaves out.
 */
namespace DangerousBigPickups
{
    public class DangerousPickupData
    {
        public uint BigPickupId { get; set; }

        public bool PickupDoesInfection { get; set; }

        public float InfectionPerTick { get; set; }

        public float TimeBetweenInfectionTick { get; set; }

        public bool PickupDoesDamage { get; set; }

        /// <summary>
        /// Percentage of the player's max health removed per tick.
        /// </summary>
        public float DamagePerTick { get; set; }

        /// <summary>
        /// Seconds between ticks, used as the Unity Invoke delay.
        /// </summary>
        public float TimeBetweenDamageTick { get; set; }

        /// <summary>
        /// An entry is ignored by Update unless this is true.
        /// </summary>
        public bool InternalEnabled { get; set; }

        public string DebugName { get; set; }

        public DangerousPickupData()
        {
            BigPickupId = 0;
            PickupDoesInfection = false;
            TimeBetweenInfectionTick = 0;
            InfectionPerTick = 0;
            PickupDoesDamage = false;
            TimeBetweenDamageTick = 0;
            DamagePerTick = 0;
            InternalEnabled = false;
            DebugName = "";
        }

    }
}
