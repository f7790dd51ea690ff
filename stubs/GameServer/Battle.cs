// Part of the stand-in for the game's server: the fight of a started match, from the spawns to the rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using MS.Data;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using MS.Data.Entity.Wallet;

namespace GameServer
{
    /// <summary>
    /// Keeps the health of every plane in the air and every building (HangarHealth each, team A's
    /// hangars numbered first), applies the hits the clients report, raised by the attacker's
    /// damage boost and lowered by the target's shield while they last, and tells all the room the
    /// damage done, and the planes and buildings destroyed. A player's plane destroyed goes under
    /// repair. The bots are flown by the first client that is ready. A clock sends the seconds left
    /// (the "RoundSeconds" parameter) every second; the match ends when they run out, when a side
    /// has no planes left (in a death match, all but one player) or no buildings. Then each player
    /// in the room gets his statistics and the rewards of the data set for his result and rank,
    /// applied to the player kept here, with his daily goals' progress. Lock the match while using
    /// it.
    /// </summary>
    public class Battle
    {
        private readonly Server Server;
        private readonly Match Match;
        private readonly EconomyHandlers Economy;
        private readonly Dictionary<byte, Fighter> Fighters;
        private readonly float[] Buildings;
        private readonly List<string> ReadyPlayers = new List<string>();
        private int SecondsLeft;
        // The user id of the client that flies the bots.
        private string AiHost;

        public Battle(Server server, Match match)
        {
            Server = server;
            Match = match;
            Economy = new EconomyHandlers(server);
            Fighters = Parameters.Players.ToDictionary(p => p.PlayerUniqueIndex, p => new Fighter
            {
                Seat = p,
                Record = p.IsBot ? null : server.Players.All().First(r => r.Player.Id == p.PlayerId),
                Statistics = new GameStatistics { PlayerUniqueIndex = p.PlayerUniqueIndex, Team = p.Team }
            });
            Buildings = Enumerable.Repeat(Parameters.HangarHealth, Parameters.HangarsCount * 2).ToArray();
            Parameters.Statistics = Fighters.Values.Select(f => f.Statistics).ToList();
            Parameters.TeamAHealth = HealthOf(Team.TeamA);
            Parameters.TeamBHealth = HealthOf(Team.TeamB);
            Parameters.TotalPlayersHealth = Fighters.Values.Sum(PlanesHealth);
            SecondsLeft = Storage.GetParameterValue<int>("RoundSeconds");
            new Thread(Clock) { IsBackground = true }.Start();
        }

        public bool Over { get; private set; }

        private GameParameters Parameters => Match.Parameters;

        private MsStorage Storage => Server.Data.Storage;

        /// <summary>
        /// The plane the fighter at that index flies now, where he last said it was; null when
        /// there is none.
        /// </summary>
        public PlayerPlane PlaneOf(byte playerUniqueIndex)
        {
            PlayerPlane flown = Fighters.TryGetValue(playerUniqueIndex, out Fighter fighter) ? fighter.Plane : null;
            if (flown == null)
                return null;
            PlayerPlane plane = PlayerPlane.Deserialize(flown.Serialize());
            plane.PlanePosition = fighter.Position;
            return plane;
        }

        /// <summary>
        /// Ends the match now, as its clock or its last plane would.
        /// </summary>
        public void End(MatchEndReason reason)
        {
            Over = true;
            bool teams = Parameters.Mode == GameMode.TeamPlay;
            List<Fighter> ranked = Fighters.Values.OrderByDescending(f => !teams && f.PlanesLeft > 0)
                .ThenByDescending(f => f.Statistics.Kills).ThenBy(f => f.Statistics.Deaths).ToList();
            Parameters.EndReason = reason;
            Parameters.WinnerTeam = !teams ? Team.C
                : reason == MatchEndReason.BuildingsDestroyed ? Winner(BuildingsLeft)
                : Winner(PlanesLeft);
            // A death match that runs out of time is lost by every player, as its results show it.
            foreach (Fighter fighter in ranked)
            {
                fighter.Statistics.Place = ranked.IndexOf(fighter) + 1;
                fighter.Statistics.IsWinner = teams ? fighter.Seat.Team == Parameters.WinnerTeam
                    : fighter.Statistics.Place == 1 && reason != MatchEndReason.TimeUp;
            }

            Match.SetStatus(GameStatus.Finished);
            foreach (Fighter fighter in Fighters.Values.Where(f => f.Record != null && Match.Present.Contains(f.Seat.PlayerGameId)))
                Server.Push(fighter.Seat.PlayerGameId, Reward(fighter, reason));
        }

        /// <summary>
        /// Takes the events that change the fight: a player who is ready, a spawn (passed on with
        /// the player's plane; a bot's is the battle's own), a boost (taken from the player, and
        /// active from the spawn it comes with), a move, fire, and the hits, which the battle
        /// answers in place of passing them on.
        /// </summary>
        internal void Raised(PhotonClient client, PhotonFrame frame)
        {
            if (Over)
                return;
            switch (frame.OperationSubCode)
            {
                case WwGameOperationSubCode.PlayerIsReadyEvent:
                    Ready(client);
                    break;
                case WwGameOperationSubCode.SpawnedEvent:
                    SpawnedEvent spawned = SpawnedEvent.Deserialize(frame.Data);
                    frame.Data = null;
                    if (!Fighters.TryGetValue(spawned.PlayerUniqueIndex, out Fighter player) || player.Record == null)
                        break;
                    player.Plane = player.Record.Player.Planes.First(p => p.PlaneId == spawned.PlaneId);
                    player.Health = player.Plane.Health;
                    spawned.PlayerPlane = player.Plane;
                    frame.Data = spawned.Serialize();
                    break;
                case WwGameOperationSubCode.ConsumableActivatedEvent:
                    ConsumableActivatedEvent boost = ConsumableActivatedEvent.Deserialize(frame.Data);
                    lock (client.Player)
                        client.Player.Player.Consumables.RemoveQuantity(boost.Type, 1);
                    Consumable consumable = Storage.Consumables.FirstOrDefault(c => c.Type == boost.Type);
                    if (consumable != null && Fighters.TryGetValue(boost.PlayerUniqueIndex, out Fighter boosted))
                        boosted.Seat.ActivateConsumable(consumable);
                    break;
                case WwGameOperationSubCode.PlaneDataEvent:
                    PlaneDataEvent moved = PlaneDataEvent.Deserialize(frame.Data);
                    if (Fighters.TryGetValue(moved.PlayerUniqueIndex, out Fighter mover))
                        mover.Position = moved.Position;
                    break;
                case WwGameOperationSubCode.StartFireEvent:
                    if (Fighters.TryGetValue(StartFireEvent.Deserialize(frame.Data).PlayerUniqueIndex, out Fighter firing) && firing.Plane != null)
                        firing.FiringSince = DateTime.UtcNow;
                    break;
                case WwGameOperationSubCode.StopFireEvent:
                    if (Fighters.TryGetValue(StopFireEvent.Deserialize(frame.Data).PlayerUniqueIndex, out Fighter stopped) && stopped.FiringSince != null && stopped.Plane != null)
                    {
                        stopped.Shots += (DateTime.UtcNow - stopped.FiringSince.Value).TotalSeconds * stopped.Plane.GunFireRate;
                        stopped.FiringSince = null;
                    }
                    break;
                case WwGameOperationSubCode.DamageEvent:
                    Hit(DamageEvent.Deserialize(frame.Data));
                    frame.Data = null;
                    break;
                case WwGameOperationSubCode.DestructibleObjectDamageEvent:
                    HitBuilding(DestructibleObjectDamageEvent.Deserialize(frame.Data));
                    frame.Data = null;
                    break;
            }
        }

        /// <summary>
        /// The others are told how many planes he takes with him; they are lost.
        /// </summary>
        internal void Leave(PhotonClient client)
        {
            ReadyPlayers.Remove(client.UserId);
            Fighter fighter = Fighters.Values.FirstOrDefault(f => f.Record == client.Player);
            if (Over || fighter == null)
                return;
            Match.Send(new PlayerLeftEvent { PlayerUniqueIndex = fighter.Seat.PlayerUniqueIndex, PlanesCount = (byte)fighter.PlanesLeft });
            fighter.Plane = null;
            fighter.PlanesLost = fighter.Seat.PlayerPlanesIds.Count;
            if (AiHost == client.UserId)
            {
                AiHost = ReadyPlayers.FirstOrDefault();
                foreach (Fighter bot in Fighters.Values.Where(f => f.Record == null && f.Plane != null && AiHost != null))
                    Server.Push(AiHost, Link(bot));
            }

            CheckEnd();
        }

        /// <summary>
        /// The battle screens count the team planes on the match's step into its countdown, which
        /// they never see, as the lobby loads them when the match starts: a player who says he is
        /// ready gets that step again, then the start, and the bots in the air. The first to be
        /// ready flies the bots, which take off now.
        /// </summary>
        private void Ready(PhotonClient client)
        {
            GameStatus status = Parameters.GameStatus;
            GameStatus previous = Parameters.PrevGameStatus;
            Parameters.GameStatus = GameStatus.Countdown;
            Parameters.PrevGameStatus = GameStatus.InLobby;
            Server.Push(client.UserId, new RoomDataEvent { GameParameters = Parameters });
            Parameters.GameStatus = status;
            Parameters.PrevGameStatus = previous;
            Server.Push(client.UserId, new RoomDataEvent { GameParameters = Parameters });

            ReadyPlayers.Add(client.UserId);
            foreach (Fighter bot in Fighters.Values.Where(f => f.Record == null && f.Plane != null))
                Server.Push(client.UserId, new SpawnBotEvent { PlayerUniqueIndex = bot.Seat.PlayerUniqueIndex, PlaneId = bot.Plane.PlaneId });
            if (AiHost != null)
                return;
            AiHost = client.UserId;
            foreach (Fighter bot in Fighters.Values.Where(f => f.Record == null))
                Spawn(bot);
        }

        /// <summary>
        /// The bot's next plane, at its spawn point, flown by the AI host.
        /// </summary>
        private void Spawn(Fighter bot)
        {
            bot.Plane = Storage.AssembleBotPlane(bot.Seat.PlayerPlanesIds[bot.PlanesLost]);
            bot.Health = bot.Plane.Health;
            Match.Send(new SpawnBotEvent { PlayerUniqueIndex = bot.Seat.PlayerUniqueIndex, PlaneId = bot.Plane.PlaneId });
            Server.Push(AiHost, Link(bot));
        }

        private static LinkBotEvent Link(Fighter bot)
        {
            return new LinkBotEvent { PlayerUniqueIndex = bot.Seat.PlayerUniqueIndex, BotConfigId = int.Parse(bot.Seat.PlayerGameId), PlaneId = bot.Plane.PlaneId };
        }

        /// <summary>
        /// A plane in the air takes a hit of an enemy's, or of its own in a collision; at no health
        /// left it is destroyed, with its boost: a player's plane goes under repair, and a bot
        /// takes its next plane.
        /// </summary>
        private void Hit(DamageEvent hit)
        {
            if (!Fighters.TryGetValue(hit.PlayerUniqueIndex, out Fighter attacker) || !Fighters.TryGetValue(hit.TargetUniqueIndex, out Fighter target)
                || attacker.Plane == null || target.Plane == null || (attacker != target && !Enemies(attacker.Seat.Team, target.Seat.Team)))
                return;
            float damage = Damage(attacker.Plane, hit.WeaponClass, false, target.Health, out bool critical) * target.Plane.GetArmoredDamage(hit.WeaponClass);
            if (attacker != target)
            {
                damage *= (1 + Boost(attacker, ConsumableType.Damage) / 100f) * (1 - Boost(target, ConsumableType.Shield) / 100f);
                attacker.DamageToPlanes += (int)Math.Min(damage, target.Health);
            }
            if (hit.WeaponClass == WeaponClass.MachineGun)
                attacker.Hits++;
            target.Health -= damage;
            Match.Send(new DamageEvent(hit.PlayerUniqueIndex, hit.TargetUniqueIndex, hit.WeaponClass, hit.Distance) { Damage = (ushort)damage, IsCrit = critical });
            if (target.Health > 0)
                return;

            if (target.Record != null)
                lock (target.Record)
                    PlaneHandlers.StartRepair(target.Plane);
            if (attacker != target)
            {
                attacker.Statistics.Kills++;
                attacker.Downed.Add(target.Plane.Plane.PlaneClass);
            }

            target.Plane = null;
            target.Seat.DeactivateConsumable();
            target.PlanesLost++;
            target.Statistics.Deaths++;
            Match.Send(new DestroyEvent
            {
                PlayerUniqueIndex = hit.PlayerUniqueIndex,
                TargetUniqueIndex = hit.TargetUniqueIndex,
                WeaponClass = hit.WeaponClass,
                TeamAPlanes = (byte)PlanesLeft(Team.TeamA),
                TeamBPlanes = (byte)PlanesLeft(Team.TeamB)
            });
            if (!CheckEnd() && target.Record == null && target.PlanesLeft > 0)
                Spawn(target);
        }

        private void HitBuilding(DestructibleObjectDamageEvent hit)
        {
            int building = hit.TargetUniqueIndex;
            if (!Fighters.TryGetValue(hit.PlayerUniqueIndex, out Fighter attacker) || attacker.Plane == null || building >= Buildings.Length
                || Buildings[building] <= 0 || !Enemies(attacker.Seat.Team, TeamOf(building)))
                return;
            float damage = Damage(attacker.Plane, hit.WeaponClass, true, Buildings[building], out bool _) * (1 + Boost(attacker, ConsumableType.Damage) / 100f);
            attacker.DamageToBuildings += (int)Math.Min(damage, Buildings[building]);
            if (hit.WeaponClass == WeaponClass.MachineGun)
                attacker.Hits++;
            Buildings[building] -= damage;
            Match.Send(new DestructibleObjectDamageEvent(hit.PlayerUniqueIndex, hit.TargetUniqueIndex, hit.WeaponClass, (ushort)damage, hit.Distance));
            if (Buildings[building] > 0)
                return;

            attacker.Statistics.BuildingsDestroyed++;
            Match.Send(new DestructibleObjectDestroyEvent
            {
                PlayerUniqueIndex = hit.PlayerUniqueIndex,
                TargetUniqueIndex = hit.TargetUniqueIndex,
                WeaponClass = hit.WeaponClass,
                TeamABuildings = (byte)BuildingsLeft(Team.TeamA),
                TeamBBuildings = (byte)BuildingsLeft(Team.TeamB)
            });
            CheckEnd();
        }

        /// <summary>
        /// What a plane does with the weapon class, by MS.Data's parameters of the plane: its gun's
        /// damage, its ability weapon's (for bombs, rockets, clouds and the rest), or its flight's
        /// collision damages for a ram (a crash into the ground takes all the health left); a gun
        /// or ability hit is critical by its chance and adds its critical value in percent.
        /// </summary>
        private static float Damage(PlayerPlane plane, WeaponClass weaponClass, bool building, float healthLeft, out bool critical)
        {
            critical = false;
            switch (weaponClass)
            {
                case WeaponClass.Ram:
                    return building ? plane.CollisionDamageBuilding
                        : plane.CollisionDamageFoeMin + (float)Random.Shared.NextDouble() * (plane.CollisionDamageFoeMax - plane.CollisionDamageFoeMin);
                case WeaponClass.RamSelfFoe:
                    return plane.CollisionDamageSelfFoe;
                case WeaponClass.RamSelfBuilding:
                    return plane.CollisionDamageSelfBuilding;
                case WeaponClass.Terminator:
                    return healthLeft;
                case WeaponClass.MachineGun:
                case WeaponClass.Cannon:
                    critical = Random.Shared.Next(100) < plane.GunCriticalHitChance;
                    return plane.GunDamage * (critical ? 1 + plane.GunCriticalHitValue / 100f : 1);
                default:
                    critical = Random.Shared.Next(100) < plane.AbilityCriticalHitChance;
                    return plane.AbilityDamage * (critical ? 1 + plane.AbilityCriticalHitValue / 100f : 1);
            }
        }

        /// <summary>
        /// The Percent of the fighter's boost of that type while it lasts, its ActiveTime in
        /// milliseconds from the spawn, as the game reads it; 0 without one. A boost whose time is
        /// over ends here.
        /// </summary>
        private static int Boost(Fighter fighter, ConsumableType type)
        {
            PlayerGameData seat = fighter.Seat;
            if (seat.IsConsumableActive && seat.ConsumableStartedOn.Value.AddMilliseconds(seat.ActiveConsumable.ActiveTime) < DateTime.UtcNow)
                seat.DeactivateConsumable();
            return seat.IsConsumableActive && seat.ActiveConsumable.Type == type ? seat.ActiveConsumable.Percent : 0;
        }

        /// <summary>
        /// True when the match has ended now.
        /// </summary>
        private bool CheckEnd()
        {
            if (Over)
                return false;
            if (Parameters.Mode != GameMode.TeamPlay ? Fighters.Values.Count(f => f.PlanesLeft > 0) <= 1 : PlanesLeft(Team.TeamA) == 0 || PlanesLeft(Team.TeamB) == 0)
                End(MatchEndReason.PlanesDestroyed);
            else if (Buildings.Length > 0 && (BuildingsLeft(Team.TeamA) == 0 || BuildingsLeft(Team.TeamB) == 0))
                End(MatchEndReason.BuildingsDestroyed);
            return Over;
        }

        /// <summary>
        /// A second of the round, until it is over or the room is empty.
        /// </summary>
        private void Clock()
        {
            while (true)
            {
                Thread.Sleep(1000);
                lock (Match)
                {
                    if (Over || Match.Present.Count == 0)
                        return;
                    Match.Send(new RoundTimerEvent { TimerValue = --SecondsLeft });
                    if (SecondsLeft == 0)
                        End(MatchEndReason.TimeUp);
                }
            }
        }

        /// <summary>
        /// The player's result and rank, and the rewards they give, added to his player: the
        /// result's SC (times his level's ScCoeff), experience and rating, and the rank's box
        /// tokens, the small ones within what he may still get today. The small ones are kept for
        /// an ad to give again. Then the match counts toward his daily goals.
        /// </summary>
        private FightRewardsEvent Reward(Fighter fighter, MatchEndReason reason)
        {
            Team team = fighter.Seat.Team;
            MatchResult result = team == Team.C ? (fighter.Statistics.IsWinner ? MatchResult.Win : MatchResult.Lose)
                : Parameters.WinnerTeam == Team.None ? MatchResult.Tie
                : Parameters.WinnerTeam == team ? MatchResult.Win : MatchResult.Lose;
            int enemyHealth = team == Team.C ? Parameters.TotalPlayersHealth : team == Team.TeamA ? Parameters.TeamBHealth : Parameters.TeamAHealth;
            float enemyBase = Parameters.HangarHealth * Parameters.HangarsCount;
            float planesRate = enemyHealth == 0 ? 0 : fighter.DamageToPlanes / (float)enemyHealth;
            float baseRate = enemyBase == 0 ? 0 : fighter.DamageToBuildings / enemyBase;
            MissionRank rank = Server.Data.MissionRanks.Where(r => r.Mode == Parameters.Mode).OrderBy(r => r.Rank)
                .First(r => planesRate >= r.EnemyPlanesRate && baseRate >= r.EnemyBaseRate);
            MatchRewards given = Server.Data.ResultRewards[result];
            Player player = fighter.Record.Player;
            List<Fighter> side = Fighters.Values.Where(f => f == fighter || (team != Team.C && f.Seat.Team == team)).ToList();
            FightRewardsEvent rewards = new FightRewardsEvent
            {
                EndReason = reason,
                MatchResult = result,
                TotalDamageToPlanesDone = side.Sum(f => f.DamageToPlanes),
                DamageToPlanesByMe = fighter.DamageToPlanes,
                TotalDamageToBuildingsDone = side.Sum(f => f.DamageToBuildings),
                DamageTobuildingsByMe = fighter.DamageToBuildings,
                Accuracy = fighter.Shots < 1 ? 0 : (int)Math.Min(100, fighter.Hits * 100 / fighter.Shots)
            };
            lock (fighter.Record)
            {
                int smallTokens = Math.Min(rank.SmallBoxTokens, player.DailySmallBoxTokensRemaining);
                byte level = player.Level;
                rewards.Rewards = new MatchRewards
                {
                    Rank = rank.Rank,
                    SC = (int)(given.SC * Storage.PlayerLevels.First(l => l.Level == player.Level).ScCoeff),
                    Experience = given.Experience,
                    Rating = given.Rating,
                    Currencies = new List<CurrencyValue>
                    {
                        new CurrencyValue { CurrencyId = Storage.GetSmallBoxTokens().Id, Value = (uint)smallTokens },
                        new CurrencyValue { CurrencyId = Storage.GetLargeBoxTokens().Id, Value = rank.LargeBoxtokens }
                    }
                };
                Economy.AddCurrency(player, Storage.GetSC(), rewards.Rewards.SC);
                Economy.AddCurrency(player, Storage.GetSmallBoxTokens(), smallTokens);
                Economy.AddCurrency(player, Storage.GetLargeBoxTokens(), rank.LargeBoxtokens);
                Economy.AddExperience(player, given.Experience);
                player.Rating += given.Rating;
                player.TutorialStatus |= TutorialHandlers.MatchEnded;
                player.DailySmallBoxTokensRemaining -= smallTokens;
                fighter.Record.PrizeTokens = smallTokens;
                DailyGoalCounter.Count(fighter.Record, fighter, rewards.Rewards.SC, player.Level - level);
            }

            return rewards;
        }

        private static bool Enemies(Team one, Team other)
        {
            return one == Team.C || one != other;
        }

        /// <summary>
        /// The side with more left wins; none on a tie.
        /// </summary>
        private static Team Winner(Func<Team, int> left)
        {
            return left(Team.TeamA) > left(Team.TeamB) ? Team.TeamA : left(Team.TeamB) > left(Team.TeamA) ? Team.TeamB : Team.None;
        }

        private int PlanesLeft(Team team)
        {
            return Fighters.Values.Where(f => f.Seat.Team == team).Sum(f => f.PlanesLeft);
        }

        private int BuildingsLeft(Team team)
        {
            return Enumerable.Range(0, Buildings.Length).Count(b => TeamOf(b) == team && Buildings[b] > 0);
        }

        private Team TeamOf(int building)
        {
            return building < Parameters.HangarsCount ? Team.TeamA : Team.TeamB;
        }

        /// <summary>
        /// The health of all the planes the team's fighters bring.
        /// </summary>
        private int HealthOf(Team team)
        {
            return Fighters.Values.Where(f => f.Seat.Team == team).Sum(PlanesHealth);
        }

        private int PlanesHealth(Fighter fighter)
        {
            return fighter.Seat.PlayerPlanesIds.Sum(id => (int)(fighter.Record?.Player.Planes.First(p => p.PlaneId == id) ?? Storage.AssembleBotPlane(id)).Health);
        }
    }
}
