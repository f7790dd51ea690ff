/*
 * Holds one player's owned plane: ownership and repair fields saved in a small binary format,
 * upgrade-card totals and timed debuffs that scale the base Plane's stats, and the runtime gun and
 * ability firing cycle. Stat properties read the Plane's parameters, which are swapped for the
 * ability's override parameters while an ability is active. They then multiply by upgrade factors
 * built by SetUpgrades and debuff factors from GetDebuff. Firing and ability use run on
 * System.Threading.Timer callbacks that decrement clip counters, raise GameEvent notifications and
 * start reloads when a clip runs out. Plane must be assigned before most members are read, and
 * SetUpgrades called before stats reflect cards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MS.Data.Entity.Upgrades;
using MS.Data.Helpers;
using Position = MS.Data.DTO.Request.Events.Position;

namespace MS.Data.Entity
{
    [Serializable]
    public class PlayerPlane : SerializableEntity
    {
        public int Id { get; set; }
        public int PlayerId { get; set; }
        public int PlaneId { get; set; }
        
        public ushort CardsCollected { get; set; }
        public DateTime? RepairStartedOn { get; set; }
        public int RepairSecondsRemaining { get; set; }
        public bool Unlocked { get; set; }

        /// <summary>
        /// Maps each upgrade parameter to the summed value of all cards touching it. SetUpgrades
        /// replaces it wholesale, and GetUpgradeParameterChange turns an entry into a multiplier.
        /// </summary>
        private Dictionary<UpgradeParameter, float> UpgradesParameters { get; set; } = new Dictionary<UpgradeParameter, float>();

        /// <summary>
        /// Unique effects granted by cards, with one parameter set per effect.
        /// </summary>
        private Dictionary<UpgradeUniqueEffect, UniqueEffectParameters> UpgradesEffects { get; set; } = new Dictionary<UpgradeUniqueEffect, UniqueEffectParameters>();

        /// <summary>
        /// Lock object taken for every access to Debuffs, since timer callbacks and callers may run
        /// on different threads.
        /// </summary>
        private object _syncDebuffs = new object();

        /// <summary>
        /// Active debuffs; several can share a parameter, and their values add up in GetDebuff.
        /// </summary>
        private List<Debuff> Debuffs { get; set; } = new List<Debuff>();
        
        public Plane Plane { get; set; }

        public bool HasUpgrade(UpgradeParameter parameter)
        {
            if (UpgradesParameters == null || UpgradesParameters.Count == 0)
                return false;

            return UpgradesParameters.Any(u => u.Key == parameter);
        }

        public bool HasEffect(UpgradeUniqueEffect effect)
        {
            if (UpgradesEffects == null || UpgradesEffects.Count == 0)
                return false;

            return UpgradesEffects.ContainsKey(effect);
        }
        
        public UniqueEffectParameters GetEffectValues(UpgradeUniqueEffect effect)
        {
            if (!HasEffect(effect))
                return null;

            return UpgradesEffects[effect];
        }

        public void AddDebuff(Debuff debuff)
        {
            lock (_syncDebuffs)
            {
                Debuffs.Add(debuff);
            }
        }
        
        public void RemoveDebuff(string id)
        {
            lock (_syncDebuffs)
            {
                // Removes every debuff carrying that id, so duplicates added under one id all go
                // at once.
                Debuffs.RemoveAll(d => d.Id == id);
            }
        }
        
        public Debuff GetDebuffObject(string id)
        {
            lock (_syncDebuffs)
            {
                return Debuffs.FirstOrDefault(d => d.Id == id);
            }
        }

        /// <summary>
        /// Returns a multiplier in which the summed values of matching debuffs act as a percent
        /// reduction. Example: Speed debuffs of 10 and 15 give (100 - 25) / 100 = 0.75.
        /// </summary>
        public float GetDebuff(DebuffParameter parameter)
        {
            float debuffSum;
            lock (_syncDebuffs)
            {
                // Early exit for an empty list. A list holding only other parameters still reaches
                // the sum, which is then 0 and also gives 1.
                if (!Debuffs.Any()) return 1f;

                debuffSum = Debuffs.Where(d => d.Parameter == parameter).Sum(d => d.Value);
            }

            return (100f - debuffSum) / 100f;
        }

        /// <summary>
        /// Rebuilds parameter sums and effects from scratch on each call. Of two cards with the same
        /// unique effect in one list, the later one's parameters are kept.
        /// </summary>
        public void SetUpgrades(List<UpgradeCard> upgradeCards)
        {
            // Fresh dictionaries, so values from an earlier call don't accumulate on top of the
            // new cards.
            UpgradesParameters = new Dictionary<UpgradeParameter, float>();
            UpgradesEffects = new Dictionary<UpgradeUniqueEffect, UniqueEffectParameters>();

            // Each card contributes three parameter/value pairs, and pairs naming the same
            // parameter add up, within one card or across cards. Example: two cards with Speed 5
            // and Speed 10 leave Speed at 15.
            foreach (var card in upgradeCards)
            {
                if (UpgradesParameters.ContainsKey(card.Parameter1))
                {
                    UpgradesParameters[card.Parameter1] += card.Value1;
                }
                else
                {
                    UpgradesParameters.Add(card.Parameter1, card.Value1);
                }

                if (UpgradesParameters.ContainsKey(card.Parameter2))
                {
                    UpgradesParameters[card.Parameter2] += card.Value2;
                }
                else
                {
                    UpgradesParameters.Add(card.Parameter2, card.Value2);
                }

                if (UpgradesParameters.ContainsKey(card.Parameter3))
                {
                    UpgradesParameters[card.Parameter3] += card.Value3;
                }
                else
                {
                    UpgradesParameters.Add(card.Parameter3, card.Value3);
                }

                // None marks a card with no effect. Indexer assignment lets a later card overwrite
                // an earlier card's parameters for the same effect.
                if (card.UniqueEffect != UpgradeUniqueEffect.None)
                {
                    UpgradesEffects[card.UniqueEffect] = card.GetEffectParameters();
                }
            }
        }

        /// <summary>
        /// Raw summed value, 0 when absent. It is used where the value is added rather than
        /// multiplied, as for ability uses in AbilityClipSize.
        /// </summary>
        public float GetUpgradeParameterChangeToSum(UpgradeParameter parameter)
        {
            if (UpgradesParameters == null || UpgradesParameters.Count == 0)
                return 0.0f;

            if (!UpgradesParameters.TryGetValue(parameter, out var result))
                return 0.0f;

            return result;
        }
        
        /// <summary>
        /// Multiplier form: 1 when the parameter is absent, so base stats stay unchanged; otherwise
        /// the summed value is passed through GetFromPercent.
        /// </summary>
        public float GetUpgradeParameterChange(UpgradeParameter parameter)
        {
            if (UpgradesParameters == null || UpgradesParameters.Count == 0)
                return 1.0f;

            if (!UpgradesParameters.TryGetValue(parameter, out var result))
                return 1.0f;

            return result.GetFromPercent();
        }

        public bool IsUnderRepair()
        {
            // Repair state is only whether a start time is set; nothing in this class clears it.
            return RepairStartedOn.HasValue;
        }

        /// <summary>
        /// Remaining time is start + Plane.RepairSeconds - now, rounded to whole seconds. Example:
        /// started 100 s ago with RepairSeconds 300 gives 200. The result turns negative once the
        /// repair time has passed, and the start time is compared with UtcNow.
        /// </summary>
        public int GetRepairRemainingTime()
        {
            if (!RepairStartedOn.HasValue) return 0;

            var end = RepairStartedOn.Value.AddSeconds(Plane.RepairSeconds);
            return (int) Math.Round(end.Subtract(DateTime.UtcNow).TotalSeconds, 0);
        }

        /// <summary>
        /// Prices the remaining time as a share of the full repair price, with a floor of 1.
        /// Example: RepairPrice 60, RepairSeconds 300 and 150 s left give round(150 * 60 / 300) =
        /// 30; with 1 s left, round(0.2) = 0 is raised to 1.
        /// </summary>
        public int CalcRepairRemainingPrice(int secondsRemaining)
        {
            int costPerTime = Plane.RepairPrice;
            int totalTime = Plane.RepairSeconds;

            int price = (int) Math.Round((secondsRemaining * (float) costPerTime / totalTime), 0);

            return price < 1 ? 1 : price;
        }

        /// <summary>
        /// Parks all five timers with Infinite due time and period, so no further fire, reload or
        /// ability callback runs.
        /// </summary>
        public void OnDestroy()
        {
            _projectileAbilitySpawnTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _reloadTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _abilityActiveTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _reloadAbilityTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _projectileSpawnTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }
        
        /// <summary>
        /// Current hit points; Serialize doesn't write this.
        /// </summary>
        public int CurrentHealth { get; set; }

        [NonSerialized]
        public GameEvent OnAbilityStartedEvent = new GameEvent();
        
        /// <summary>
        /// Arguments are the ability duration, the uses left after this one, and the full clip
        /// size.
        /// </summary>
        [NonSerialized]
        public GameEvent<float, ushort, float> OnAbilityUseEvent = new GameEvent<float, ushort, float>();
        
        [NonSerialized]
        public GameEvent OnAbilityUseEndedEvent = new GameEvent();

        [NonSerialized]
        public GameEvent OnAbilityEndedEvent = new GameEvent();

        /// <summary>
        /// Arguments are the reload time in seconds and the clip size after the reload.
        /// </summary>
        [NonSerialized]
        public GameEvent<float, int> OnReloadAbilityStartedEvent = new GameEvent<float, int>();

        [NonSerialized]
        public GameEvent<int> OnReloadAbilityEndedEvent = new GameEvent<int>();

        [NonSerialized]
        public GameEvent OnEmptyAbilityClipEvent = new GameEvent();

        /// <summary>
        /// True from the start of ReloadAbility until its timer fires. It blocks UseAbility,
        /// StartAbility and nested ability reloads.
        /// </summary>
        private bool _isAbilityReloading;

        /// <summary>
        /// Set while a timed ability runs. It switches BodyParameters and FlightParameters, and for
        /// FireBuff also WeaponParameters, to the ability's overrides.
        /// </summary>
        public bool IsAbilityActive;

        /// <summary>
        /// True between StartAbility and StopAbility. An ability reload that finishes while it is
        /// set raises OnAbilityStartedEvent again.
        /// </summary>
        public bool IsAbilityFiring;

        private DateTime AbilityStartedOn { get; set; }

        public Position PlanePosition { get; set; }

        public ushort CurrentAbilityClipSize;

        /// <summary>
        /// Time of the last consumed ability use; MinValue lets the first call pass the rate check.
        /// </summary>
        private DateTime _lastAbilityShotOn = DateTime.MinValue;

        [NonSerialized]
        private System.Threading.Timer _reloadAbilityTimer = null;

        [NonSerialized]
        private System.Threading.Timer _projectileAbilitySpawnTimer = null;
        
        [NonSerialized]
        private System.Threading.Timer _abilityActiveTimer = null;

        [NonSerialized]
        public GameEvent OnShootingStartedEvent = new GameEvent();

        /// <summary>
        /// Arguments are the rounds left and the full clip size.
        /// </summary>
        [NonSerialized]
        public GameEvent<int, int> OnProjectileSpawnedEvent = new GameEvent<int, int>();

        [NonSerialized]
        public GameEvent OnShootingEndedEvent = new GameEvent();
        
        [NonSerialized]
        public GameEvent<float, int> OnReloadGunStartedEvent = new GameEvent<float, int>();

        [NonSerialized]
        public GameEvent<int> OnReloadGunEndedEvent = new GameEvent<int>();

        [NonSerialized]
        public GameEvent OnEmptyClipEvent = new GameEvent();

        /// <summary>
        /// True during a gun reload; spawn-timer ticks do nothing while it is set.
        /// </summary>
        private bool _isReloading;

        public bool IsFiring;

        /// <summary>
        /// Rounds left. It stays 0 until LoadGun, and StartFire on 0 reloads instead of firing.
        /// </summary>
        public ushort CurrentClipSize;

        /// <summary>
        /// Time of the last spawn tick; MinValue lets the first StartFire pass the rate check.
        /// </summary>
        private DateTime _lastShotOn = DateTime.MinValue;

        [NonSerialized]
        private System.Threading.Timer _reloadTimer = null;

        [NonSerialized]
        private System.Threading.Timer _projectileSpawnTimer = null;

        public PlayerPlane()
        {
            OnAbilityStartedEvent = new GameEvent();
            OnAbilityUseEvent = new GameEvent<float, ushort, float>();
            OnAbilityUseEndedEvent = new GameEvent();
            OnAbilityEndedEvent = new GameEvent();
            OnReloadAbilityStartedEvent = new GameEvent<float, int>();
            OnReloadAbilityEndedEvent = new GameEvent<int>();
            OnEmptyAbilityClipEvent = new GameEvent();
            OnShootingStartedEvent = new GameEvent();
            OnProjectileSpawnedEvent = new GameEvent<int, int>();
            OnShootingEndedEvent = new GameEvent();
            OnReloadGunStartedEvent = new GameEvent<float, int>();
            OnReloadGunEndedEvent = new GameEvent<int>();
            OnEmptyClipEvent = new GameEvent();
        }
        
        /// <summary>
        /// While an ability is active, the first of the three ability parameter slots that holds
        /// BodyParameters replaces the plane's own. If no slot matches, or no ability is active,
        /// the base parameters are used.
        /// </summary>
        public BodyParameters BodyParameters
        {
            get
            {
                if (IsAbilityActive)
                {
                    if (Plane.AbilityParameters.PlaneParameters1 is BodyParameters bodyModifierParameter1)
                        return bodyModifierParameter1;
                    if (Plane.AbilityParameters.PlaneParameters2 is BodyParameters bodyModifierParameter2)
                        return bodyModifierParameter2;
                    if (Plane.AbilityParameters.PlaneParameters3 is BodyParameters bodyModifierParameter3)
                        return bodyModifierParameter3;
                }

                return Plane.BodyParameters;
            }
        }

        public FlightParameters FlightParameters
        {
            get
            {
                if (IsAbilityActive)
                {
                    if (Plane.AbilityParameters.PlaneParameters1 is FlightParameters flightModifierParameter1)
                        return flightModifierParameter1;
                    if (Plane.AbilityParameters.PlaneParameters2 is FlightParameters flightModifierParameter2)
                        return flightModifierParameter2;
                    if (Plane.AbilityParameters.PlaneParameters3 is FlightParameters flightModifierParameter3)
                        return flightModifierParameter3;
                }

                return Plane.FlightParameters;
            }
        }

        /// <summary>
        /// Unlike body and flight, weapon overrides also require the ability type to be FireBuff.
        /// </summary>
        public WeaponParameters WeaponParameters
        {
            get
            {
                if (IsAbilityActive && AbilityType == AbilityType.FireBuff)
                {
                    if (Plane.AbilityParameters.PlaneParameters1 is WeaponParameters weaponModifierParameter1)
                        return weaponModifierParameter1;
                    if (Plane.AbilityParameters.PlaneParameters2 is WeaponParameters weaponModifierParameter2)
                        return weaponModifierParameter2;
                    if (Plane.AbilityParameters.PlaneParameters3 is WeaponParameters weaponModifierParameter3)
                        return weaponModifierParameter3;
                }

                return Plane.WeaponParameters;
            }
        }

        public int ModelId => Plane.ModelId;

        public byte PlaneLevel => Plane.PlaneLevel;

        /// <summary>
        /// Base health scaled by the Health upgrade multiplier and truncated to ushort. It reads
        /// Plane.BodyParameters directly, so ability overrides don't change it, and HealthPure
        /// skips the upgrade as well.
        /// </summary>
        public ushort Health => (ushort)(Plane.BodyParameters.AssertNotNull().Health * GetUpgradeParameterChange(UpgradeParameter.Health));
        
        public ushort HealthPure => Plane.BodyParameters.AssertNotNull().Health;

        /// <summary>
        /// Returns the fraction of incoming damage that gets through for a weapon class. The
        /// upgrade multiplier is turned back into armor points, (multiplier * 100 - 100), added to
        /// the body's armor for that class and capped at 100. Example: multiplier 1.2 and body
        /// armor 30 give 20 + 30 = 50, so 0.5 of the damage passes. A class with no case returns 1,
        /// full damage.
        /// </summary>
        public float GetArmoredDamage(WeaponClass weaponClass)
        {
            float UpgradeArmor = 0;
            switch (weaponClass)
            {
                case WeaponClass.MachineGun:
                    UpgradeArmor = GetUpgradeParameterChange(UpgradeParameter.GunArmor);
                    break;
                case WeaponClass.Rocket:
                    UpgradeArmor = GetUpgradeParameterChange(UpgradeParameter.RocketArmor);
                    break;
                case WeaponClass.Cloud:
                    UpgradeArmor = GetUpgradeParameterChange(UpgradeParameter.CloudArmor);
                    break;
                case WeaponClass.Cannon:
                    UpgradeArmor = GetUpgradeParameterChange(UpgradeParameter.CannonArmor);
                    break;
                default:
                    return 1f;
            }
            
            float armor = UpgradeArmor * 100f - 100f;
            // Reads the BodyParameters property, so an active ability's body override also changes
            // armor.
            float currentArmor = BodyParameters.GetArmor(weaponClass);
            float maxArmorByCard = armor + currentArmor > 100f ? 100 : armor + currentArmor;
            
            return (100f - maxArmorByCard) / 100f;
        }

        public int StealthRange => Plane.BodyParameters.AssertNotNull().StealthRange;

        /// <summary>
        /// Speed-type stats multiply the flight value by the Speed upgrade multiplier and the Speed
        /// debuff multiplier. Example: 100 * 1.1 * 0.75 = 82.5.
        /// </summary>
        public float RotationSpeed => FlightParameters.AssertNotNull().RotationSpeed * GetUpgradeParameterChange(UpgradeParameter.Speed) * GetDebuff(DebuffParameter.Speed);

        public float MaxSpeed => FlightParameters.MaxSpeed * GetUpgradeParameterChange(UpgradeParameter.Speed)* GetDebuff(DebuffParameter.Speed);

        /// <summary>
        /// Skips upgrades and debuffs but still follows ability overrides through FlightParameters.
        /// </summary>
        public float MaxSpeedPure => FlightParameters.MaxSpeed;

        public float MinSpeed => FlightParameters.AssertNotNull().MinSpeed * GetUpgradeParameterChange(UpgradeParameter.Speed) * GetDebuff(DebuffParameter.Speed);

        public float CompensatedGravity => FlightParameters.AssertNotNull().CompensatedGravity;

        public float UpDIrectionGravityCompensation => FlightParameters.AssertNotNull().UpDirectionGravityCompensation;

        public float AirFriction => FlightParameters.AssertNotNull().AirFriction;

        public float HorizontalPull => FlightParameters.AssertNotNull().HorizontalPull;

        public float BarrelRollSpeed => FlightParameters.AssertNotNull().BarrelRollSpeed * GetUpgradeParameterChange(UpgradeParameter.Speed)* GetDebuff(DebuffParameter.Speed);

        public float StallingHeight => FlightParameters.AssertNotNull().StallingHeight * GetUpgradeParameterChange(UpgradeParameter.StallingHeight);

        public float CollisionDamageSelfFoe => FlightParameters.AssertNotNull().CollisionDamageSelfFoe;

        public float CollisionDamageSelfBuilding => FlightParameters.AssertNotNull().CollisionDamageSelfBuilding;

        public float CollisionDamageFoeMin => FlightParameters.AssertNotNull().CollisionDamageFoeMin * GetUpgradeParameterChange(UpgradeParameter.Damage);

        public float CollisionDamageFoeMax => FlightParameters.AssertNotNull().CollisionDamageFoeMax * GetUpgradeParameterChange(UpgradeParameter.Damage);

        public float CollisionDamageBuilding => FlightParameters.AssertNotNull().CollisionDamageBuilding * GetUpgradeParameterChange(UpgradeParameter.Damage);

        /// <summary>
        /// The int cast truncates: a Damage of 15 with multiplier 1.1 gives 16.5, which becomes 16.
        /// </summary>
        public int GunDamage => (int)(WeaponParameters.AssertNotNull().Damage * GetUpgradeParameterChange(UpgradeParameter.Damage));

        public int GunDamagePure => WeaponParameters.AssertNotNull().Damage;

        public byte GunCriticalHitChance => (byte)(WeaponParameters.AssertNotNull().CriticalHitChance * GetUpgradeParameterChange(UpgradeParameter.CriticalChance));

        public byte GunCriticalHitValue => WeaponParameters.AssertNotNull().CriticalHitValue;

        public int GunRange => WeaponParameters.AssertNotNull().Range;

        public ushort GunClipSize => (ushort)(WeaponParameters.AssertNotNull().ClipSize * GetUpgradeParameterChange(UpgradeParameter.ClipSize));

        public float GunFireRate => WeaponParameters.AssertNotNull().FireRate * GetUpgradeParameterChange(UpgradeParameter.FireRate);

        public float GunFireRatePure => WeaponParameters.AssertNotNull().FireRate;

        /// <summary>
        /// Damage per second from the upgraded stats; DpsPure uses the base ones.
        /// </summary>
        public float Dps => GunDamage * GunFireRate;

        public float DpsPure => GunDamagePure * GunFireRatePure;

        public float GunReloadTime => WeaponParameters.AssertNotNull().ReloadTime * GetUpgradeParameterChange(UpgradeParameter.ReloadTime);

        public byte GunProjectileCone => (byte)(WeaponParameters.AssertNotNull().ProjectileCone * GetUpgradeParameterChange(UpgradeParameter.ProjectileCone));

        /// <summary>
        /// Accuracy is 100 minus the upgraded cone, so a cone of 20 gives 80.
        /// </summary>
        public byte Accuracy => (byte)(100 - GunProjectileCone);
        
        public byte AccuracyPure => (byte)(100 - WeaponParameters.AssertNotNull().ProjectileCone);

        public float GunProjectileSpeed => WeaponParameters.AssertNotNull().ProjectileSpeed;

        public float GunProjectileGravity => WeaponParameters.AssertNotNull().ProjectileGravity;

        public float GunProjectileExplosionRadius => WeaponParameters.AssertNotNull().ProjectileExplosionRadius;

        public float AbilityReloadTime => Plane.AbilityParameters.AssertNotNull().ReloadTime * GetUpgradeParameterChange(UpgradeParameter.AbilityReload);

        public float AbilityDuration => Plane.AbilityParameters.AssertNotNull().Duration;

        public short AbilityReloadsCount => Plane.AbilityParameters.AssertNotNull().ReloadsCount;

        public AbilityParameters AbilityParameters => Plane.AbilityParameters;

        /// <summary>
        /// Ability weapon stats come only from the first parameter slot and read 0 when that slot
        /// isn't WeaponParameters.
        /// </summary>
        public int AbilityDamage
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return (int)(currentAbilityParameters.AssertNotNull().Damage * GetUpgradeParameterChange(UpgradeParameter.AbilityEffectValue));
            }
        }

        public byte AbilityCriticalHitChance
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return currentAbilityParameters.AssertNotNull().CriticalHitChance;
            }
        }

        public byte AbilityCriticalHitValue
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return currentAbilityParameters.AssertNotNull().CriticalHitValue;
            }
        }

        public int AbilityRange
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return currentAbilityParameters.AssertNotNull().Range;
            }
        }

        /// <summary>
        /// The getter adds the raw AbilityNumberOfUses sum to the base clip size, so a base of 2
        /// plus an upgrade of 1 gives 3. The setter writes the base value on the Plane's ability
        /// parameters, not on this instance.
        /// </summary>
        public byte AbilityClipSize
        {
            get
            {
                byte clip = 0;
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    clip = (byte)(Plane.AbilityParameters.ClipSize + GetUpgradeParameterChangeToSum(UpgradeParameter.AbilityNumberOfUses));
                else
                    clip = (byte)(currentAbilityParameters.AssertNotNull().ClipSize + GetUpgradeParameterChangeToSum(UpgradeParameter.AbilityNumberOfUses));
                
                return clip;
            }
            set
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    Plane.AbilityParameters.ClipSize = value;
                else currentAbilityParameters.AssertNotNull().ClipSize = value;
            }
        }

        /// <summary>
        /// When slot one isn't a weapon, the rate comes from AbilityParameters itself. UseAbility
        /// and StartAbility divide by this value.
        /// </summary>
        public float AbilityFireRate
        {
            get
            {
                float fireRate = 0;
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    fireRate = Plane.AbilityParameters.FireRate;
                else fireRate = currentAbilityParameters.AssertNotNull().FireRate;
                
                return fireRate;
            }
        }

        public byte AbilityProjectileCone
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return currentAbilityParameters.AssertNotNull().ProjectileCone;
            }
        }

        public float AbilityProjectileSpeed
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return currentAbilityParameters.AssertNotNull().ProjectileSpeed;
            }
        }

        public float AbilityProjectileGravity
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return currentAbilityParameters.AssertNotNull().ProjectileGravity;
            }
        }

        public float AbilityProjectileExplosionRadius
        {
            get
            {
                if (!(Plane.AbilityParameters.PlaneParameters1 is WeaponParameters currentAbilityParameters))
                    return 0;
                return currentAbilityParameters.AssertNotNull().ProjectileExplosionRadius;
            }
        }

        public PlaneClass PlaneClass => Plane.PlaneClass;

        public AbilityType AbilityType => Plane.AbilityParameters.AbilityType;

        /// <summary>
        /// Fills the ability clip directly, without events or a timer.
        /// </summary>
        public void LoadAbility()
        {
            CurrentAbilityClipSize = AbilityClipSize;
        }

        /// <summary>
        /// Refills the counter at once but holds off ability use for AbilityReloadTime through
        /// _isAbilityReloading. It does nothing when already reloading or already full. Example: a
        /// reload time of 2.5 gives a one-shot timer of 2500 ms.
        /// </summary>
        public void ReloadAbility()
        {
            if (_isAbilityReloading)
                return;

            if (CurrentAbilityClipSize == AbilityClipSize)
                return;
            
            _isAbilityReloading = true;
            CurrentAbilityClipSize = AbilityClipSize;

            OnReloadAbilityStartedEvent?.Invoke(AbilityReloadTime, AbilityClipSize);

            _reloadAbilityTimer = new System.Threading.Timer(async (state) =>
            {
                _isAbilityReloading = false;
                OnReloadAbilityEndedEvent?.Invoke(AbilityClipSize);

                // Raises the started event again if the player is still holding the ability.
                if (IsAbilityFiring)
                    OnAbilityStartedEvent?.Invoke();
            }, null, (int) (AbilityReloadTime * 1000), Timeout.Infinite);
        }

        /// <summary>
        /// When no uses remain, signals an empty clip and the end of the ability, then starts a
        /// reload.
        /// </summary>
        private void CheckAndReloadAbility()
        {
            if (!(CurrentAbilityClipSize > 0))
            {
                OnEmptyAbilityClipEvent?.Invoke();
                OnAbilityEndedEvent?.Invoke();
                
                ReloadAbility();
            }
        }

        /// <summary>
        /// Consumes one use. It is blocked while reloading or while a timed ability runs, and
        /// limited to one use per 1 / AbilityFireRate seconds; a fire rate of 0.5 needs 2 s since
        /// the last use.
        /// </summary>
        public void UseAbility()
        {
            if (_isAbilityReloading)
                return;

            if (IsAbilityActive)
                return;

            if((DateTime.UtcNow - _lastAbilityShotOn).TotalSeconds < 1 / AbilityFireRate)
                return;
            
            if (CurrentAbilityClipSize > 0)
            {
                CurrentAbilityClipSize--;
                OnAbilityUseEvent?.Invoke(AbilityDuration, CurrentAbilityClipSize, AbilityClipSize);
                
                // A duration above 0 makes a timed ability: the stat overrides stay on until its
                // one-shot timer clears IsAbilityActive.
                if (AbilityDuration > 0)
                {
                    IsAbilityActive = true;
                    
                    _abilityActiveTimer = new System.Threading.Timer(async (state) =>
                    {
                        IsAbilityActive = false;
                        
                        OnAbilityUseEndedEvent?.Invoke();
                        
                        CheckAndReloadAbility();
                    }, null, (int) (AbilityDuration * 1000), Timeout.Infinite);
                }
                else
                {
                    // A timed ability runs the empty check when its timer ends, an instant one
                    // here.
                    CheckAndReloadAbility();
                }
                // Updated only when a use was actually consumed.
                _lastAbilityShotOn = DateTime.UtcNow;
            }
            else
            {
                CheckAndReloadAbility();
            }
        }

        /// <summary>
        /// Starts repeated use: the spawn timer calls UseAbility at once and then every 1000 /
        /// AbilityFireRate ms, until StopAbility or OnDestroy. Example: a rate of 4 gives 250 ms.
        /// </summary>
        public void StartAbility()
        {
            if (IsAbilityActive)
                return;

            if (IsAbilityFiring)
                return;

            if (_isAbilityReloading)
                return;
            
            if((DateTime.UtcNow - _lastAbilityShotOn).TotalSeconds < 1 / AbilityFireRate)
                return;

            IsAbilityFiring = true;

            // With an empty clip this raises empty and ended and starts a reload before the
            // started event. Timer ticks then return early until the reload ends.
            CheckAndReloadAbility();
            OnAbilityStartedEvent?.Invoke();

            _projectileAbilitySpawnTimer = new System.Threading.Timer(async (state) =>
            {
                UseAbility();
            }, null, 0, (int) (1000 / AbilityFireRate));
        }

        /// <summary>
        /// Stops the repeat timer and reloads only if the clip is empty.
        /// </summary>
        public void StopAbility()
        {
            IsAbilityFiring = false;

            _projectileAbilitySpawnTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            
            OnAbilityEndedEvent?.Invoke();
            
            if (!(CurrentAbilityClipSize > 0))
            {
                OnEmptyAbilityClipEvent?.Invoke();
                ReloadAbility();
            }
        }
        
        /// <summary>
        /// Fills the gun clip directly, without events.
        /// </summary>
        public void LoadGun()
        {
            CurrentClipSize = GunClipSize;
        }

        /// <summary>
        /// Refills the counter at once but blocks shooting for GunReloadTime seconds. It does
        /// nothing when already reloading or already full.
        /// </summary>
        public void ReloadGun()
        {
            if (_isReloading)
                return;

            if (CurrentClipSize == GunClipSize)
                return;
            
            _isReloading = true;
            CurrentClipSize = GunClipSize;
            OnReloadGunStartedEvent.Invoke(GunReloadTime, GunClipSize);

            _reloadTimer = new System.Threading.Timer(async (state) =>
            {
                _isReloading = false;
                OnReloadGunEndedEvent.Invoke(GunClipSize);

                // The spawn timer keeps ticking during a reload, so shots resume on their own;
                // this only raises the started event again if fire is still held.
                if (IsFiring)
                    OnShootingStartedEvent.Invoke();
            }, null, (int) (GunReloadTime * 1000), Timeout.Infinite);
        }

        /// <summary>
        /// Starts automatic fire. It is rejected if already firing, reloading, or within 1 /
        /// GunFireRate seconds of the last tick. Example: a GunFireRate of 10 gives a 100 ms
        /// period.
        /// </summary>
        public void StartFire()
        {
            if (IsFiring)
                return;

            if (_isReloading)
                return;

            if ((DateTime.UtcNow - _lastShotOn).TotalSeconds < 1 / GunFireRate)
                return;

            IsFiring = true;
            // An empty clip starts no timer and reloads instead.
            if (CurrentClipSize == 0)
            {
                IsFiring = false;
                OnEmptyClipEvent.Invoke();
                ReloadGun();
                return;
            }

            OnShootingStartedEvent.Invoke();

            // The period is computed once here, so a fire-rate change, such as a FireBuff ability
            // ending, applies only on the next StartFire.
            _projectileSpawnTimer = new System.Threading.Timer(async (state) =>
            {
                if (_isReloading)
                {
                    return;
                }

                if (CurrentClipSize > 0)
                {
                    CurrentClipSize--;
                    OnProjectileSpawnedEvent.Invoke(CurrentClipSize, GunClipSize);
                    
                    // The last round raises empty and ended and starts a reload right away rather
                    // than on the next tick.
                    if (!(CurrentClipSize > 0))
                    {
                        OnEmptyClipEvent.Invoke();
                        OnShootingEndedEvent.Invoke();
                        
                        ReloadGun();
                    }
                }
                else
                {
                    OnEmptyClipEvent.Invoke();
                    OnShootingEndedEvent.Invoke();
                    ReloadGun();
                }

                // Set on every tick not skipped for reloading, including ticks that found the clip
                // empty.
                _lastShotOn = DateTime.UtcNow;
            }, null, 0, (int) (1000 / GunFireRate));
        }

        /// <summary>
        /// Stops the spawn timer but lets a running reload finish.
        /// </summary>
        public void StopFire()
        {
            IsFiring = false;

            _projectileSpawnTimer?.Change(Timeout.Infinite, Timeout.Infinite);

            OnShootingEndedEvent.Invoke();
        }

        /// <summary>
        /// Writes only the saved fields, in a fixed order that Deserialize mirrors: three ints, a
        /// ushort, an int and a bool, 19 bytes in all. Repair start time, health, upgrades and
        /// runtime state are not included.
        /// </summary>
        public override byte[] Serialize()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                var writer = new BinaryWriter(ms);

                writer.Write(Id);
                writer.Write(PlayerId);
                writer.Write(PlaneId);
                writer.Write(CardsCollected);
                writer.Write(RepairSecondsRemaining);
                writer.Write(Unlocked);

                writer.Flush();

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Input shorter than 19 bytes throws EndOfStreamException. The result has no Plane, so
        /// Plane-dependent members need one assigned first.
        /// </summary>
        public static PlayerPlane Deserialize(byte[] param)
        {
            PlayerPlane data = new PlayerPlane();

            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                data.Id = reader.ReadInt32();
                data.PlayerId = reader.ReadInt32();
                data.PlaneId = reader.ReadInt32();
                // Reading an Int16 and casting back keeps the bits written for the ushort, so
                // counts above 32767 come back unchanged.
                data.CardsCollected = (ushort)reader.ReadInt16();
                data.RepairSecondsRemaining = reader.ReadInt32();
                data.Unlocked = reader.ReadBoolean();
            }

            return data;
        }
    }
}
