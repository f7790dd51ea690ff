/*
 * Holds the game's static configuration lists, keeps them in step with a backend version, and
 * links player objects to entries in those lists. CheckUpdates sets a lock and asks the backend
 * for the current version. The version callback either reports that storage is up to date or
 * requests the full compressed storage. GetHttpStorageCallback decompresses that storage, installs
 * it through InitStorage and its consistency check, and links the player before the lock is
 * released. Serialize and Deserialize share one fixed field order. Lookup helpers for planes,
 * evolutions, prices, parameters, currencies and normalized game modes mostly throw when a
 * required entry is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.BackEnd;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.BackEnd;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.GamePlay;
using MS.Data.Entity.Upgrades;
using MS.Data.Entity.Wallet;
using MS.Data.Extensions;
using MS.Data.Helpers;

namespace MS.Data
{
    /// <summary>
    /// An instance is either the live storage bound to a request sender and a player (the
    /// three-argument constructor) or a detached container built by Deserialize through the
    /// parameterless constructor.
    /// </summary>
    [Serializable]
    public class MsStorage
    {
        /// <summary>
        /// Stays null for instances made by the first two constructors. ResetStorage checks it
        /// before touching handlers, but the update and buy methods use it directly.
        /// </summary>
        private IServerRequestSender RequestSender = null;

        /// <summary>
        /// Default target for SetPlayerStaticData and SetPlaneParameters when no player is passed,
        /// and the target passed to CopyTo in SetPlayer.
        /// </summary>
        private Player Player = null;

        /// <summary>
        /// Used by Deserialize. It leaves the sender, the player and the shared static logger
        /// untouched.
        /// </summary>
        public MsStorage()
        {
            ResetStorage();
        }

        /// <summary>
        /// Static, so one logger is shared by every instance. Each constructor that takes logMethod
        /// overwrites it, even when null is passed, and that silences Log for all instances.
        /// </summary>
        private static Action<string, bool> LogMethod = null;

        private static Action<byte[]> GetStorageMethod = null;

        /// <summary>
        /// With no argument, new MsStorage() binds to the parameterless constructor, which is the
        /// C# overload rule. Only an explicit call here replaces the shared logger.
        /// </summary>
        public MsStorage(Action<string, bool> logMethod = null)
        {
            ResetStorage();
            LogMethod = logMethod;
        }

        /// <summary>
        /// Messages are dropped when no logger is set. The isError flag is forwarded unchanged.
        /// </summary>
        private static void Log(string message, bool isError = false)
        {
            if (LogMethod != null) LogMethod(message, isError);
        }

        /// <summary>
        /// ResetStorage runs while RequestSender is still null, so it skips handler removal here.
        /// The sender is attached afterwards and the two storage handlers are registered.
        /// </summary>
        public MsStorage(IServerRequestSender requestSender, Player player, Action<string, bool> logMethod = null, Action<byte[]> getStorageMethod = null)
        {
            ResetStorage();
            LogMethod = logMethod;
            GetStorageMethod = getStorageMethod;

            RequestSender = requestSender;
            Player = player;
            // Called before the two registrations below, so it cannot remove them.
            RequestSender.UnregisterAllStorageHandlers();
            // Version replies coming through this handler reach the same callback that
            // CheckUpdates uses, so they follow the same compare-and-fetch path. The failure
            // branch notifies the listener and then unlocks.
            RequestSender.RegisterProgressHandler((int) BackendOpCode.GetCurrentStorageVersion, GetCurrentStorageVersionCallback,
                r =>
                {
                    // The listener call is guarded so that an exception thrown inside it cannot
                    // skip the Unlock below.
                    try
                    {
                        RequestSender.OnStorageUpdateFailed(r);
                    }
                    catch (Exception e)
                    {
                        Log($"GetCurrentStorageVersion storage callback error: {e}");
                    }

                    Unlock();
                }, 100, false, true);

            // Both the success and the failure handler only release the lock. Nothing in them
            // reads the response.
            RequestSender.RegisterProgressHandler((int) BackendOpCode.StorageVersionWasChanged, r =>
            {
                Unlock();
            }, r =>
            {
                Unlock();
            }, 100, false, true);
        }

        /// <summary>
        /// A single flag guards one outstanding operation. A second CheckUpdates or Buy made while
        /// one is pending throws instead of waiting, so callers check IsLocked first.
        /// </summary>
        private void Lock()
        {
            if (IsLocked()) throw new Exception("Storage is locked - some operation is under processing. Use IsLocked() operator to check storage status");
            IsStorageLocked = true;
        }

        /// <summary>
        /// Unconditional and idempotent. Every completion path of a locked operation ends here.
        /// </summary>
        private void Unlock()
        {
            IsStorageLocked = false;
        }

        /// <summary>
        /// Notifies the listener with its exception guarded, then releases the lock.
        /// </summary>
        private void StorageVersionWasChaged(byte[] obj)
        {
            try
            {
                RequestSender.OnStorageVersionChanged();
            }
            catch (Exception e)
            {
                Log($"StorageVersionWasChaged storage callback error: {e}");
            }

            Unlock();
        }

        public bool IsLocked() => IsStorageLocked;

        /// <summary>
        /// Compared by plain string equality with the backend's current version in
        /// GetCurrentStorageVersionCallback. ResetStorage clears it.
        /// </summary>
        public string DatabaseVersion { get; set; }
        public List<Localization> Localizations { get; set; }
        public List<PlayerLevel> PlayerLevels { get; set; }
        public List<Plane> Planes { get; set; }
        public List<BotConfig> BotsConfigs { get; set; }
        public List<League> Leagues { get; set; }
        public List<Consumable> Consumables { get; set; }
        public List<DailyGoal> DailyGoals { get; set; }
        public List<ShopItem> ShopItems { get; set; }
        private bool IsStorageLocked { get; set; }
        /// <summary>
        /// Set to true only at the end of InitStorage, after ConsistencyCheck has passed.
        /// ResetStorage clears it, and SetPlayer reads it.
        /// </summary>
        public bool IsInitialized { get; private set; }
        public List<Box> Boxes { get; set; }
        public List<UpgradeSlotPrice> UpgradeSlotPrices { get; set; }
        public List<GameParameters> GameParameters { get; set; }
        public List<GlobalParameter> Parameters { get; set; }
        public List<Map> Maps { get; set; }
        public List<UpgradeCard> UpgradeCards { get; set; }
        public List<BoxSequence> BoxSequences { get; set; }
        public List<CurrencyNew> Currencies { get; set; }
        public List<SandboxPoints> SandboxPoints { get; set; }
        public List<SandboxModifiers> SandboxModifiers { get; set; }

        /// <summary>
        /// Writes every field in a fixed order that Deserialize must mirror exactly. A new list has
        /// to go at the same position in both methods, and into ResetStorage and InitStorage too.
        /// BinaryWriter.Write(string) throws on a null DatabaseVersion.
        /// </summary>
        public byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(DatabaseVersion);
                writer.WriteList(ShopItems);
                writer.WriteList(PlayerLevels);
                writer.WriteList(Localizations);
                writer.WriteList(Planes);
                writer.WriteList(BotsConfigs);
                writer.WriteList(Leagues);
                writer.WriteList(Consumables);
                writer.WriteList(DailyGoals);
                writer.WriteList(Boxes);
                writer.WriteList(UpgradeSlotPrices);
                writer.WriteList(GameParameters);
                writer.WriteList(Parameters);
                writer.WriteList(Maps);
                writer.WriteList(UpgradeCards);
                writer.WriteList(BoxSequences);
                writer.WriteList(Currencies);
                writer.WriteList(SandboxPoints);
                writer.WriteList(SandboxModifiers);
                // Flushing before ToArray puts every written byte in the stream before the buffer
                // is copied and compressed.
                writer.Flush();
                return stream.ToArray().Compress();
            }
        }

        /// <summary>
        /// Reverses Serialize: it decompresses, then reads the fields in the same order. The result
        /// has no sender and IsInitialized is false, so it is meant to be passed to InitStorage.
        /// Truncated data makes BinaryReader throw EndOfStreamException.
        /// </summary>
        public static MsStorage Deserialize(byte[] param)
        {
            param = param.Decompress();
            MsStorage storage = new MsStorage();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                storage.DatabaseVersion = reader.ReadString();
                storage.ShopItems = reader.ReadList<ShopItem>();
                storage.PlayerLevels = reader.ReadList<PlayerLevel>();
                storage.Localizations = reader.ReadList<Localization>();
                storage.Planes = reader.ReadList<Plane>();
                storage.BotsConfigs = reader.ReadList<BotConfig>();
                storage.Leagues = reader.ReadList<League>();
                storage.Consumables = reader.ReadList<Consumable>();
                storage.DailyGoals = reader.ReadList<DailyGoal>();
                storage.Boxes = reader.ReadList<Box>();
                storage.UpgradeSlotPrices = reader.ReadList<UpgradeSlotPrice>();
                storage.GameParameters = reader.ReadList<GameParameters>();
                storage.Parameters = reader.ReadList<GlobalParameter>();
                storage.Maps = reader.ReadList<Map>();
                storage.UpgradeCards = reader.ReadList<UpgradeCard>();
                storage.BoxSequences = reader.ReadList<BoxSequence>();
                storage.Currencies = reader.ReadList<CurrencyNew>();
                storage.SandboxPoints = reader.ReadList<SandboxPoints>();
                storage.SandboxModifiers = reader.ReadList<SandboxModifiers>();
                return storage;
            }
        }

        /// <summary>
        /// Gives every list a new empty instance, so callers still holding the old lists keep the
        /// old contents. Because InitStorage calls this method, installing a storage on a bound
        /// instance also unregisters every handler that GetAllRegisteredProgressHandlers returns.
        /// </summary>
        public void ResetStorage()
        {
            IsInitialized = false;
            DatabaseVersion = string.Empty;
            ShopItems = new List<ShopItem>();
            PlayerLevels = new List<PlayerLevel>();
            Localizations = new List<Localization>();
            Planes = new List<Plane>();
            BotsConfigs = new List<BotConfig>();
            Leagues = new List<League>();
            Consumables = new List<Consumable>();
            DailyGoals = new List<DailyGoal>();
            Boxes = new List<Box>();
            UpgradeSlotPrices = new List<UpgradeSlotPrice>();
            GameParameters = new List<GameParameters>();
            Parameters = new List<GlobalParameter>();
            Maps = new List<Map>();
            UpgradeCards = new List<UpgradeCard>();
            BoxSequences = new List<BoxSequence>();
            Currencies = new List<CurrencyNew>();
            SandboxPoints = new List<SandboxPoints>();
            SandboxModifiers = new List<SandboxModifiers>();
            if (RequestSender != null)
            {
                List<Action<MsOperationResponse>> handlers = RequestSender.GetAllRegisteredProgressHandlers();
                foreach (var handler in handlers)
                    RequestSender.UnregisterProgressHandler(handler);
            }
        }

        /// <summary>
        /// Scales the instant price by the fraction of time left and rounds, with a floor of 1.
        /// Example: 30 of 120 seconds left at price 10 gives 2.5, and Math.Round's default to-even
        /// rule makes that 2. With 90 seconds left the result is 7.5, which becomes 8. With 0
        /// seconds left the result is still 1. A totalSeconds of zero yields a float infinity or
        /// NaN before the int cast.
        /// </summary>
        public int CalcRemainingPrice(int secondsRemaining, int instantPrice, int totalSeconds)
        {
            int remainingTimePrice = (int)Math.Round(secondsRemaining * (float)instantPrice / totalSeconds, 0);
            return remainingTimePrice < 1 ? 1 : remainingTimePrice;
        }

        /// <summary>
        /// Takes over the source's list references rather than copying elements, so the source and
        /// this instance share the same lists afterwards. ResetStorage runs first and clears
        /// IsInitialized. If ConsistencyCheck then throws, the new lists stay assigned but
        /// IsInitialized remains false.
        /// </summary>
        public void InitStorage(MsStorage storage)
        {
            Log("Start storage initialization...");
            ResetStorage();
            DatabaseVersion = storage.DatabaseVersion;
            ShopItems = storage.ShopItems;
            PlayerLevels = storage.PlayerLevels;
            Localizations = storage.Localizations;
            Planes = storage.Planes;
            BotsConfigs = storage.BotsConfigs;
            Leagues = storage.Leagues;
            Consumables = storage.Consumables;
            DailyGoals = storage.DailyGoals;
            Boxes = storage.Boxes;
            UpgradeSlotPrices = storage.UpgradeSlotPrices;
            GameParameters = storage.GameParameters;
            Parameters = storage.Parameters;
            Maps = storage.Maps;
            UpgradeCards = storage.UpgradeCards;
            BoxSequences = storage.BoxSequences;
            Currencies = storage.Currencies;
            SandboxPoints = storage.SandboxPoints;
            SandboxModifiers = storage.SandboxModifiers;
            Log("Start storage consistency check...");
            ConsistencyCheck();
            Log("Storage is consistent, initialization ended");
            IsInitialized = true;
        }

        public void GetHttpStorageCallback(MsOperationResponse response)
        {
            // stResponse is null when the response has another type, so the failure listener can
            // receive null here.
            GetStorageHttpResponse stResponse = response as GetStorageHttpResponse;
            if (!response.Success || stResponse == null)
            {
                try
                {
                    RequestSender.OnStorageUpdateFailed(stResponse);
                }
                catch (Exception e)
                {
                    Log($"OnStorageUpdateFailed storage callback error: {e}");
                }

                Unlock();
                return;
            }

            // Player data can only be linked after InitStorage has replaced the lists, because
            // SetPlayerStaticData looks cards, consumables and currencies up in them. A storage
            // that can't be read or linked fails the update and releases the lock.
            try
            {
                InitStorage(Deserialize(stResponse.SerializedAndCompressedStorage));
                SetPlayerStaticData();
            }
            catch (Exception e)
            {
                // Logged as an error, unlike the listener exceptions elsewhere, which are logged
                // without the error flag.
                Log($"Storage initialization error: {e}", true);
                try
                {
                    RequestSender.OnStorageUpdateFailed(stResponse);
                }
                catch (Exception le)
                {
                    Log($"OnStorageUpdateFailed storage callback error: {le}");
                }

                Unlock();
                return;
            }

            try
            {
                RequestSender.OnStorageUpdateSuccess();
            }
            catch (Exception e)
            {
                Log($"OnStorageUpdateSuccess storage callback error: {e}");
            }

            Unlock();
        }

        /// <summary>
        /// Handles both the reply to CheckUpdates and version replies delivered through the
        /// constructor's registration. Every branch either releases the lock or hands the lock on
        /// to GetHttpStorageCallback.
        /// </summary>
        public void GetCurrentStorageVersionCallback(MsOperationResponse response)
        {
            GetCurrentStorageVersionResponse resp = response as GetCurrentStorageVersionResponse;
            if (!response.Success || resp == null)
            {
                try
                {
                    // Unlike the HTTP callback, this passes on the original response object, even
                    // when the cast failed.
                    RequestSender.OnStorageUpdateFailed(response);
                }
                catch (Exception e)
                {
                    Log($"GetCurrentStorageVersion storage callback error: {e}");
                }

                Unlock();
                return;
            }

            Log($"Storage version received {resp.CurrentVersion} current version is {DatabaseVersion}");
            // On a mismatch the lock stays set and is released only once GetHttpStorageCallback
            // finishes. The request asks for the exact version the server reported.
            if (DatabaseVersion != resp.CurrentVersion)
            {
                Log("Versions are different, sending GetStorage request");
                GetStorageHttpRequest request = new GetStorageHttpRequest(resp.CurrentVersion);
                RequestSender.SendToBackEnd(request, GetHttpStorageCallback);
                return;
            }

            Log("Versions are same, no need for update");
            try
            {
                RequestSender.OnStorageIsUpToDate();
            }
            catch (Exception e)
            {
                Log($"OnStorageIsUpToDate storage callback error: {e}");
            }

            Unlock();
        }

        /// <summary>
        /// Lock throws before any request is sent if another operation is pending. Release happens
        /// only in the callbacks.
        /// </summary>
        public void CheckUpdates()
        {
            Log("Locking storage before update from server");
            Lock();
            Log("Sending GetCurrentStorageVersionRequest");
            RequestSender.SendToBackEnd(new GetCurrentStorageVersionRequest(), GetCurrentStorageVersionCallback);
        }

        public int GetModelId(int planeId)
        {
            // Takes the first plane with a matching Id; any later duplicates are ignored.
            Plane plane = Planes.FirstOrDefault(p => p.Id == planeId);
            if (plane == null) throw new Exception($"Plane {planeId} was not found");
            return plane.ModelId;
        }

        /// <summary>
        /// Rejects a plane missing any of its four parameter blocks. The returned PlayerPlane
        /// references the storage's own Plane object and starts with zero cards. Its Id is not set
        /// here.
        /// </summary>
        public PlayerPlane AssemblePlayerPlane(int playerId, int planeId, bool unlocked = false)
        {
            Plane plane = Planes.FirstOrDefault(p => p.Id == planeId);
            if (plane == null) throw new Exception($"Plane construction is failed - no plane with Id {planeId}");
            BodyParameters bodyParameters = plane.BodyParameters;
            FlightParameters flightParameters = plane.FlightParameters;
            WeaponParameters weaponParameters = plane.WeaponParameters;
            AbilityParameters abilityParameters = plane.AbilityParameters;
            if (bodyParameters == null) throw new Exception($"Body parameters were not found for plane {planeId}");
            if (flightParameters == null) throw new Exception($"Flight parameters were not found for plane {planeId}");
            if (weaponParameters == null) throw new Exception($"Gun parameters were not found for plane {planeId}");
            if (abilityParameters == null) throw new Exception($"Ability parameters were not found for plane {planeId}");
            return new PlayerPlane
              {
                  Plane = plane,
                  PlaneId = plane.Id,
                  PlayerId = playerId,
                  CardsCollected = 0,
                  Unlocked = unlocked
              };
        }

        public PlayerPlane AssembleBotPlane(int planeId)
        {
            // A player id of -1 marks the owner; the plane is left locked.
            return AssemblePlayerPlane(-1, planeId);
        }

        /// <summary>
        /// The byte is promoted to int before the +1, so level 255 does not wrap. Example: with
        /// MaxPlaneLevel 5, level 4 looks for level 5 of the same model, while level 5 returns
        /// false at once. It throws if the MaxPlaneLevel parameter is missing.
        /// </summary>
        public bool IsNextEvolutionExists(int modelId, byte currentPlaneLevel)
        {
            if (currentPlaneLevel >= GetParameterValue<int>("MaxPlaneLevel")) return false;
            Plane plane = Planes.FirstOrDefault(p => p.ModelId == modelId && p.PlaneLevel == currentPlaneLevel + 1);
            if (plane == null) return false;
            return true;
        }

        /// <summary>
        /// Uses the same lookup as IsNextEvolutionExists but throws instead of returning false. The
        /// error message reports the current level, not the level searched for.
        /// </summary>
        public Plane GetNextEvolution(int modelId, byte currentPlaneLevel)
        {
            if (currentPlaneLevel >= GetParameterValue<int>("MaxPlaneLevel")) throw new Exception("Max level reached");
            Plane plane = Planes.FirstOrDefault(p => p.ModelId == modelId && p.PlaneLevel == currentPlaneLevel + 1);
            if (plane == null) throw new Exception($"Plane {modelId} level {currentPlaneLevel} not found");
            return plane;
        }

        public Plane GetEvolution(int modelId, byte planeLevel)
        {
            Plane plane = Planes.FirstOrDefault(p => p.ModelId == modelId && p.PlaneLevel == planeLevel);
            if (plane == null) throw new Exception($"Plane {modelId} level {planeLevel} not found");
            return plane;
        }

        /// <summary>
        /// The player check runs before Lock, so a missing player or GuestId throws without setting
        /// the lock. This overload goes through SendToServer and takes no callback.
        /// </summary>
        public void Buy(int shopItemId, string vendorToken = null, int quantity = 1, string vendorReceipt = "")
        {
            if (Player == null || string.IsNullOrEmpty(Player.GuestId)) throw new Exception("Player object is null");
            Lock();
            RequestSender.SendToServer(new BuyRequest { Quantity = quantity, shopItemId = shopItemId, VendorToken = vendorToken, VendorReceipt = vendorReceipt}, true);
        }

        /// <summary>
        /// Skips the player check. Unlock runs before the callback so that the callback can start
        /// another locked operation. The callback receives null when the result is not a
        /// BuyResponse.
        /// </summary>
        public void Buy(int shopItemId, Action<BuyResponse> callback, string vendorToken = null, int quantity = 1, string vendorReceipt = "")
        {
            Lock();
            RequestSender.SendToBackEnd(new BuyRequest { Quantity = quantity, shopItemId = shopItemId, VendorToken = vendorToken, VendorReceipt = vendorReceipt }, r =>
            {
                Unlock();
                BuyResponse response = r as BuyResponse;
                callback.Invoke(response);
            });
        }

        /// <summary>
        /// Returns the key itself when no entry exists or the locale is neither English nor
        /// Russian. A found entry returns its En or Ru field as stored.
        /// </summary>
        public string GetLocalizedString(string str, Locales locale)
        {
            Localization localization = Localizations.FirstOrDefault(l => l.Key == str);
            if (localization == null) return str;
            switch (locale)
            {
                case Locales.English:
                    return localization.En;
                case Locales.Russian:
                    return localization.Ru;
            }

            return str;
        }

        /// <summary>
        /// For each plane it repeats the AssembleBotPlane check MaxPlaneLevel times. The first
        /// failure is rethrown with a prefix and the original exception attached, which makes
        /// InitStorage throw and leaves IsInitialized false. An empty plane list passes without
        /// reading the parameter.
        /// </summary>
        public void ConsistencyCheck()
        {
            foreach (Plane plane in Planes)
            {
                try
                {
                    for (byte level = 1; level <= GetParameterValue<int>("MaxPlaneLevel"); level++)
                        AssembleBotPlane(plane.Id);
                }
                catch (Exception e)
                {
                    throw new Exception($"Storage is inconsistent: {e.Message}", e);
                }
            }
        }

        /// <summary>
        /// Resolves the base plane only when it is not already set. It then attaches the Card
        /// objects of the player's cards whose PlayerPlaneId matches this plane. Those Card links
        /// must already exist, which SetPlayerStaticData does first.
        /// </summary>
        public void SetPlaneParameters(PlayerPlane playerPlane, Player player = null)
        {
            if (player == null) player = Player;
            if (playerPlane.Plane == null)
            {
                Plane basePlane = Planes.FirstOrDefault(p => p.Id == playerPlane.PlaneId);
                if (basePlane == null) throw new Exception($"Assign upgrades error: no plane with ID = {playerPlane.PlaneId} in storage");
                playerPlane.Plane = basePlane;
            }

            if (player.UpgradeCards != null)
            {
                playerPlane.SetUpgrades((from c in player.UpgradeCards where c.PlayerPlaneId == playerPlane.Id select c.Card).ToList());
            }
        }

        /// <summary>
        /// The order matters: cards are linked first because plane upgrades read c.Card. A card,
        /// plane or consumable type missing from storage throws. A wallet currency with no match is
        /// silently set to null.
        /// </summary>
        public void SetPlayerStaticData(Player player = null)
        {
            if (player == null) player = Player;
            if (player.UpgradeCards != null)
            {
                foreach (PlayerUpgradeCard card in player.UpgradeCards)
                {
                    UpgradeCard upgradeCard = UpgradeCards.FirstOrDefault(c => c.Id == card.UpgradeCardId);
                    if (upgradeCard == null) throw new Exception($"Card {card.UpgradeCardId} was not found in storage");
                    card.Card = upgradeCard;
                }
            }

            if (player.Planes != null)
            {
                foreach (PlayerPlane playerPlane in player.Planes)
                {
                    SetPlaneParameters(playerPlane, player);
                    if (player.UpgradeCards != null)
                        playerPlane.SetUpgrades((from c in player.UpgradeCards where c.PlayerPlaneId == playerPlane.Id select c.Card).ToList());
                }
            }

            if (player.Consumables != null)
            {
                // Takes the first consumable of each type; all three types must exist.
                player.Consumables.DamageConsumable = Consumables.FirstOrDefault(c => c.Type == ConsumableType.Damage) ??
                                                      throw new Exception("Damage consumable is missing");
                player.Consumables.SpeedConsumable = Consumables.FirstOrDefault(c => c.Type == ConsumableType.Speed) ??
                                                     throw new Exception("Speed consumable is missing");
                player.Consumables.ShieldConsumable = Consumables.FirstOrDefault(c => c.Type == ConsumableType.Shield) ??
                                                      throw new Exception("Shield consumable is missing");
            }
            if (player.Wallet != null)
            {
                foreach (var item in player.Wallet.Items)
                {
                    item.Currency = Currencies.FirstOrDefault(c => c.Id == item.CurrencyId);
                }
            }
        }

        /// <summary>
        /// Copies the incoming data into the stored Player under the given rules. Static links are
        /// rebuilt only after initialization, since lookups into empty lists would throw.
        /// </summary>
        public void SetPlayer(Player player, SerializationRules rules)
        {
            player.CopyTo(Player, rules);
            if (IsInitialized) SetPlayerStaticData();
        }

        /// <summary>
        /// Rolls 0 to 100 inclusive, which is 101 values. A chance of 30 succeeds on 31 of them,
        /// and a chance of 0 still succeeds on a roll of 0. A new Random is created on every call.
        /// </summary>
        public bool ShowRepairAd()
        {
            var rnd = new Random();
            int roll = rnd.Next(0, 101);
            if (roll <= GetParameterValue<int>("RepairForAdChance")) return true;
            return false;
        }

        /// <summary>
        /// Supports int, string, float and bool. Any other T throws, and so does a string parameter
        /// whose GetStringValue returns null, because the null result takes the unknown-type path.
        /// For value types the final cast unboxes.
        /// </summary>
        public T GetParameterValue<T>(string parameterName)
        {
            GlobalParameter parameter = Parameters.FirstOrDefault(p => p.Name == parameterName);
            if (parameter == null) throw new Exception($"Parameter {parameterName} was not found");
            object result = null;
            if (typeof(T) == typeof(int)) result = parameter.GetIntValue();
            if (typeof(T) == typeof(string)) result = parameter.GetStringValue();
            if (typeof(T) == typeof(float)) result = parameter.GetFloatValue();
            if (typeof(T) == typeof(bool)) result = parameter.GetBoolValue();
            if (result != null) return (T)result;
            throw new Exception($"Unknown parameter type {typeof(T)}");
        }

        /// <summary>
        /// The price is the slot's base install price times the player level's coefficient, in the
        /// slot's currency. If no slot row matches, GetUpgradeSlotPrice returns null and the member
        /// access throws NullReferenceException.
        /// </summary>
        public Price GetInstallCardPrice(byte playerLevel, int planeId, byte slot)
        {
            PlayerLevel level = PlayerLevels.FirstOrDefault(l => l.Level == playerLevel);
            if (level == null) throw new Exception($"Player level {playerLevel} was not found in storage");
            UpgradeSlotPrice slotPrice = GetUpgradeSlotPrice(slot, planeId);
            return new Price(slotPrice.InstallUpgradeCardCurrency, slotPrice.InstallUpgradeCardPrice * level.UpgradePriceCoefficient);
        }

        /// <summary>
        /// Same scheme as the install price, using the slot's remove fields.
        /// </summary>
        public Price GetRemoveCardPrice(byte playerLevel, int planeId, byte slot)
        {
            PlayerLevel level = PlayerLevels.FirstOrDefault(l => l.Level == playerLevel);
            if (level == null) throw new Exception($"Player level {playerLevel} was not found in storage");
            UpgradeSlotPrice slotPrice = GetUpgradeSlotPrice(slot, planeId);
            return new Price(slotPrice.RemoveUpgraedCardCurrency, slotPrice.RemoveUpgradeCardPrice * level.UpgradePriceCoefficient);
        }

        /// <summary>
        /// Ordering by PlaneId descending makes a plane-specific row win over the default row with
        /// PlaneId 0. Example: for slot 2 on plane 7, with rows (0,2) and (7,2), row (7,2) is
        /// returned. It returns null when neither row exists.
        /// </summary>
        public UpgradeSlotPrice GetUpgradeSlotPrice(byte slot, int planeId)
        {
            return (from s in UpgradeSlotPrices.OrderByDescending(s => s.PlaneId) where s.PlaneId == 0 && s.Slot == slot || s.PlaneId == planeId && s.Slot == slot select s).FirstOrDefault();
        }

        /// <summary>
        /// These currency getters return the first currency of the requested type and throw when
        /// none exists.
        /// </summary>
        public CurrencyNew GetHC()
        {
            CurrencyNew ret = Currencies.FirstOrDefault(c => c.Type == CurrencyType.HC);
            if (ret == null) throw new Exception("HC was not found in storage");
            return ret;
        }

        public CurrencyNew GetSC()
        {
            CurrencyNew ret = Currencies.FirstOrDefault(c => c.Type == CurrencyType.SC);
            if (ret == null) throw new Exception("SC was not found in storage");
            return ret;
        }

        public CurrencyNew GetSmallBoxTokens()
        {
            CurrencyNew ret = Currencies.FirstOrDefault(c => c.Type == CurrencyType.SmallBoxTokens);
            if (ret == null) throw new Exception("Small tokens was not found in storage");
            return ret;
        }

        public CurrencyNew GetLargeBoxTokens()
        {
            CurrencyNew ret = Currencies.FirstOrDefault(c => c.Type == CurrencyType.LargeBoxTokens);
            if (ret == null) throw new Exception("Large tokens was not found in storage");
            return ret;
        }
        /// <summary>
        /// Multiplayer modes return the id unchanged. SinglePlay and Tutorial map to the first
        /// TeamPlay row, and SinglePlayDeathMatch maps to the first DeathMatch row. Any other mode
        /// throws.
        /// </summary>
        public int GetNormalizedGameParametersId(int gameParametersId)
        {
            GameParameters currentGameMode =
              GameParameters.FirstOrDefault(p => p.Id == gameParametersId);
            if (currentGameMode == null) throw new Exception($"GameParameters {gameParametersId} was not found in storage");
            switch (currentGameMode.Mode)
            {
                case GameMode.TeamPlay:
                case GameMode.DeathMatch:
                case GameMode.DeathMatchWithBoosters:
                    return gameParametersId;
                case GameMode.SinglePlay:
                case GameMode.Tutorial:
                    GameParameters TeamPlay =
                      GameParameters.FirstOrDefault(p => p.Mode == GameMode.TeamPlay);
                    if (TeamPlay == null) throw new Exception($"GameParameters {GameMode.TeamPlay} was not found in storage");
                    return TeamPlay.Id;
                case GameMode.SinglePlayDeathMatch:
                    GameParameters DeathMatch =
                      GameParameters.FirstOrDefault(p => p.Mode == GameMode.DeathMatch);
                    if (DeathMatch == null) throw new Exception($"GameParameters {GameMode.DeathMatch} was not found in storage");
                    return DeathMatch.Id;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Maps only SinglePlay to TeamPlay. Tutorial and SinglePlayDeathMatch map to themselves
        /// here, unlike in GetNormalizedGameParametersId.
        /// </summary>
        public GameMode GetNormalizedGameMode(GameMode gameMode)
        {
            switch (gameMode)
            {
                case GameMode.TeamPlay:
                case GameMode.DeathMatch:
                case GameMode.DeathMatchWithBoosters:
                    return gameMode;
                case GameMode.SinglePlay:
                    return GameMode.TeamPlay;
                case GameMode.Tutorial:
                    return GameMode.Tutorial;
                case GameMode.SinglePlayDeathMatch:
                    return GameMode.SinglePlayDeathMatch;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
