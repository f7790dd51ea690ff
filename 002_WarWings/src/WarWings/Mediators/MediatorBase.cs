/*
 * Base component for UI screens that connects each scene to shared objects and serves localized
 * text, sprites and reward cards from them. ForceAwake finds or creates the resource controller,
 * network manager and connection manager by GameObject name, and optionally the plane and reward
 * factories. It then subscribes to settings changes, applies the current language, and finally
 * calls the subclass's AdditionalAwake hook. Most other methods read NetworkManager.Storage and
 * ResourceController as ForceAwake assigned them, so they expect it to have run first; Localize
 * throws while NetworkManager is null. ResetMediator drops the settings subscription and destroys
 * the network manager object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.Upgrades;
using WarWings.Context;
using WarWings.Extensions;
using WarWings.Helpers;
using WarWings.Network;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Mediators
{
    public abstract class MediatorBase : MonoBehaviour
    {
        #region Fields, Properties
    
        [Header("Localization")] public StaticResourceController ResourceController;
        /// <summary>
        /// Localized components whose Text is rewritten on each language change; AddLocalized
        /// appends to this list at runtime.
        /// </summary>
        [Header("Localization")] public List<Localized> ForLocalize = null;
        [Header("Sound")] public SoundSource OpenChestSound;
        public SoundSource UIClick;
        public SoundSource UIAlternativeClick;
        /// <summary>
        /// Used only when the found or created NetworkManager has no ServerSettings of its own;
        /// ForceAwake throws if both are missing.
        /// </summary>
        public ServerSettings ServerSettings = null;
        /// <summary>
        /// When true, ForceAwake finds or creates a PlaneFactory and gives it a reference to this
        /// mediator; when false, it destroys any existing PlaneFactory object, and the PlaneFactory
        /// property throws. UseRewardFactory works the same way for RewardFactory, without the
        /// back-reference.
        /// </summary>
        public bool UsePlaneFactory = false;
        public bool UseRewardFactory = false;
        
        /// <summary>
        /// Assigned by ForceAwake from the GameObject named NetworkManager, so it is not set in the
        /// inspector.
        /// </summary>
        [HideInInspector] public NetworkManager NetworkManager = null;

        public ConnectionManager ConnectionManager;

        /// <summary>
        /// Stay null unless the matching Use flag was set when ForceAwake ran; the properties below
        /// throw rather than hand out null.
        /// </summary>
        private PlaneFactory _planeFactory;
        private RewardFactory _rewardFactory;
        public PlaneFactory PlaneFactory
        {
            get
            {
                if (_planeFactory == null)
                {
                    throw new Exception("PlaneFactory not initialized, check Mediator setup");
                }
                return _planeFactory;
            }
        }

        public RewardFactory RewardFactory
        {
            get
            {
                if (_rewardFactory == null)
                {
                    throw new Exception("RewardFactory not initialized, check Mediator setup");
                }
                return _rewardFactory;
            }
        }

        #endregion

        #region Specific (per-Mediator) setup

        /// <summary>
        /// Called as the last step of ForceAwake, after shared objects, factories and localization
        /// are set up, so overrides can rely on them.
        /// </summary>
        protected abstract void AdditionalAwake();

        #endregion

        #region Common Logic Methods
        
        /// <summary>
        /// Subscribed to ConnectionManager.OnReconnect only when ForceAwake creates that manager;
        /// it resets the whole game through GameContext.
        /// </summary>
        private void Reconnect()
        {
            GameContext.ResetGame();
        }
        /// <summary>
        /// Maps each of the three consumable types to its sprite; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Sprite GetCOnsumableSprite(ConsumableType type)
        {
            switch (type)
            {
                case ConsumableType.Speed:
                    return ResourceController.BoostConsumableSprite;
                case ConsumableType.Damage:
                    return  ResourceController.DamageConsumableSprite;
                case ConsumableType.Shield:
                    return  ResourceController.ShieldConsumableSprite;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }
        
        /// <summary>
        /// Mine and Bombs share the bomb sprite, and GuidedMissiles reuses the rocket sprite.
        /// Unlike the consumable and box lookups, an unlisted type falls back to the boost sprite
        /// instead of throwing.
        /// </summary>
        public Sprite GetAbilitySprite(AbilityType type)
        {
            switch (type)
            {
                case AbilityType.Boost:
                    return ResourceController.BoostSprite;
                case AbilityType.BarrelRoll:
                    return  ResourceController.BarellRollSprite;
                case AbilityType.Rocket:
                    return  ResourceController.RocketSprite;
                case AbilityType.Cloud:
                    return  ResourceController.CloudSprite;
                case AbilityType.Mine:
                case AbilityType.Bombs:
                    return  ResourceController.BombSprite;
                case AbilityType.Hover:
                    return  ResourceController.HoverSprite;
                case AbilityType.Laser:
                    return  ResourceController.LaserSprite;

                case AbilityType.KeroseneBlow:
                    return ResourceController.KerosineBlowSprite;
                case AbilityType.AeroGrenades:
                   return ResourceController.GrenadeSprite;
                case AbilityType.FireBuff:
                    return ResourceController.FireBuffSprite;
                case AbilityType.GuidedMissiles:
                   return ResourceController.RocketSprite;
                case AbilityType.StunCloud:
                    return ResourceController.StunCloudSprite;
                case AbilityType.AeroMines:
                    return ResourceController.MineSprite;
                case AbilityType.Flamethrower:
                    return ResourceController.FlamethrowerSprite;
                default:
                    return  ResourceController.BoostSprite;
            }
        }

        /// <summary>
        /// Small, SmallUncommon and the tutorial box, opened from the small box button, share the
        /// small gold box sprite. Any other box type throws.
        /// </summary>
        public Sprite GetBoxSprite(BoxType boxType)
        {
            switch (boxType)
            {
                case BoxType.Large:
                    return ResourceController.GoldBoxSprite;
                case BoxType.Small:
                case BoxType.SmallUncommon:
                case BoxType.FirstTutorialBox:
                    return ResourceController.SmallGoldBoxSprite;
                case BoxType.Elite:
                    return ResourceController.EliteBoxSprite;
                default:
                    throw new ArgumentOutOfRangeException("Box Type");
            }
        }

        /// <summary>
        /// Must run before the lookup methods that use NetworkManager or ResourceController. Each
        /// shared object is looked up by exact GameObject name and, when absent, created from a
        /// Resources prefab of the same name, so mediators in later scenes reuse one instance.
        /// </summary>
        public void ForceAwake()
        {
            var goRc = GameObject.Find("StaticResourceController");
            if (goRc == null)
            {
                goRc = Instantiate(Resources.Load("StaticResourceController", typeof(GameObject))) as GameObject;
                 // Instantiate gives clones a "(Clone)" suffix; renaming back lets later
                 // GameObject.Find calls locate this instance instead of creating another.
                 goRc.name = "StaticResourceController";
            }
            ResourceController = goRc.GetComponent<StaticResourceController>();
            
            GameObject goNw = GameObject.Find("NetworkManager");
            if (goNw == null)
            {
                goNw = Instantiate(Resources.Load("NetworkManager", typeof(GameObject))) as GameObject;
                goNw.name = "NetworkManager";
            }
            NetworkManager = goNw.GetComponent<NetworkManager>();

            // A found object without the component, or a prefab lacking it, stops setup here with
            // an exception.
            if (NetworkManager == null)
            {
                throw new Exception("NetworkManager component was not found on GO");
            }
            // Settings already on the NetworkManager win; the mediator's own ServerSettings only
            // fill in for an instance that has none.
            if (NetworkManager.ServerSettings == null)
            {
                if (ServerSettings == null)
                {
                    throw new Exception("ServerSettings object is not set on Mediator");
                }
                NetworkManager.ServerSettings = ServerSettings;
            }
            
            GameObject goCm = GameObject.Find("ConnectionManager");
            if (goCm == null)
            {
                goCm = Instantiate(Resources.Load("ConnectionManager", typeof(GameObject))) as GameObject;
                goCm.name = "ConnectionManager";
                // Init and the reconnect subscription run only when the ConnectionManager is
                // created here; when an existing one is found, both steps are skipped.
                ConnectionManager = goCm.GetComponent<ConnectionManager>();
                ConnectionManager.Init(NetworkManager);
                ConnectionManager.OnReconnect.Subscribe(Reconnect);
            }
            // Assigned again for both the found and the newly created object, then stored on
            // GameContext.Instance.
            ConnectionManager = goCm.GetComponent<ConnectionManager>();
            GameContext.Instance.ConnectionManager = ConnectionManager;
            
            if (ConnectionManager == null)
            {
                throw new Exception("ConnectionManager component was not found on GO");
            }
            
            if (UsePlaneFactory)
            {
                GameObject goPf = GameObject.Find("PlaneFactory");
                if (goPf == null)
                {
                    // Passing the component type to the GameObject constructor attaches a
                    // PlaneFactory immediately, so the GetComponent below succeeds on both paths.
                    goPf = new GameObject("PlaneFactory", typeof(PlaneFactory));
                }

                _planeFactory = goPf.GetComponent<PlaneFactory>();
                // The factory's Mediator ends up as the mediator that most recently ran ForceAwake
                // with UsePlaneFactory set.
                _planeFactory.Mediator = this;
            }
            else
            {
                // With the flag off, any existing PlaneFactory object is destroyed and
                // _planeFactory stays null.
                GameObject goPf = GameObject.Find("PlaneFactory");
                if (goPf != null)
                {
                    Destroy(goPf);
                }
            }
            
            if (UseRewardFactory)
            {
                GameObject goRf = GameObject.Find("RewardFactory");
                if (goRf == null)
                {
                    goRf = new GameObject("RewardFactory", typeof(RewardFactory));
                }
                _rewardFactory = goRf.GetComponent<RewardFactory>();
            }
            else
            {
                GameObject goRf = GameObject.Find("RewardFactory");
                if (goRf != null)
                {
                    Destroy(goRf);
                }
            }

            // LanguageChanged reruns on every SettingsChanged event until ResetMediator
            // unsubscribes. The direct call right after applies the current locale to ForLocalize
            // without waiting for an event.
            GameContext.Instance.SettingsChanged.Subscribe(LanguageChanged);
            
            LanguageChanged();
            
            // Runs last, so subclass setup sees ResourceController, NetworkManager,
            // ConnectionManager and the factories already assigned.
            AdditionalAwake();

        }
        
        
        /// <summary>
        /// Registers the object's Localized component, if any, for later language changes. Its text
        /// is not set until the next LanguageChanged run.
        /// </summary>
        public void AddLocalized(GameObject goWithLocalizedComponent)
        {
            Localized loc = goWithLocalizedComponent.GetComponent<Localized>();
            if (loc != null)
                ForLocalize.Add(loc);
        }

        /// <summary>
        /// Entries with an empty LocKey or no Text are left unchanged; otherwise the Text gets
        /// Localize(string) for the current locale.
        /// </summary>
        void Localize(Localized loc)
        {
            if (!string.IsNullOrEmpty(loc.LocKey))
            {
                Text text = loc.GetText();
                if (text != null)
                {
                    text.text = Localize(loc.LocKey);
                }
            }
        }

        void LanguageChanged()
        {
            foreach (var loc in ForLocalize)
            {
                // Skips null slots and components whose objects were destroyed, which Unity's
                // overloaded null comparison reports as null. Such entries stay in the list and
                // are skipped on every pass.
                if (loc != null && loc.gameObject != null)
                {
                    Localize(loc);
                }
            }
        }

        /// <summary>
        /// Reverses the SettingsChanged subscription made in ForceAwake and destroys the
        /// NetworkManager's GameObject.
        /// </summary>
        public void ResetMediator()
        {
            GameContext.Instance.SettingsChanged.Unsubscribe(LanguageChanged);
            Destroy(NetworkManager.gameObject);
        }

        /// <summary>
        /// Resolves the storage plane by Id and loads its card sprite by ModelId: a plane with Id
        /// 12 and ModelId 3 loads planes/3/cardSprite. An unknown Id logs an error and returns
        /// null.
        /// </summary>
        public Sprite GetPlaneImageFromResourceByPlaneId(int PlaneId)
        {
            var plane = NetworkManager.Storage.Planes.FirstOrDefault(p => p.Id == PlaneId);
            if (plane == null)
            {
                MyLogger.LogError("Plane was not found in storage ID = " + PlaneId);
                return null;
            }
            return Resources.Load<Sprite>("planes/" + plane.ModelId + "/cardSprite");
        }
        
        /// <summary>
        /// Builds the same path straight from the model id, without a storage lookup; GetCard uses
        /// it for plane cards.
        /// </summary>
        public Sprite GetPlaneImageFromResourceByModelId(int modelId)
        {
            return Resources.Load<Sprite>("planes/" + modelId+ "/cardSprite");
        }
        
        /// <summary>
        /// Same Id-to-ModelId lookup as the card sprite, but loads
        /// planes/&lt;ModelId&gt;/planePrefab as a GameObject. Returns null on an unknown Id or
        /// when the loaded asset is not a GameObject.
        /// </summary>
        public GameObject GetPlanePrefabFromResource(int PlaneId)
        {
            var plane = NetworkManager.Storage.Planes.FirstOrDefault(p => p.Id == PlaneId);
            if (plane == null)
            {
                MyLogger.LogError("Plane was not found in storage ID = " + PlaneId);
                return null;
            }
            return Resources.Load("planes/" + plane.ModelId + "/planePrefab", typeof(GameObject)) as GameObject;
        }

        /// <summary>
        /// Searches Storage.Localizations linearly for an exact key match. A missing key, or a
        /// locale other than English or Russian, returns a marker string instead of throwing: key
        /// hc_name missing under English gives no_loc_English:hc_name.
        /// </summary>
        public string Localize(string key)
        {
            if (NetworkManager == null)
            {
                throw new Exception("Localization error: networkManager is null");
            }

            Locales currentLocale = GameContext.Instance.Locale;

            Localization localization = NetworkManager.Storage.Localizations.FirstOrDefault(m => m.Key.Equals(key));
            if (localization == null)
            {
                return "no_loc_" + currentLocale + ":" + key;
            }

            switch (currentLocale)
            {
                case Locales.English:
                    return localization.En;
                case Locales.Russian:
                    return localization.Ru;
                default:
                    return "no_loc_" + currentLocale+ ":" + key;
            }
        }

        /// <summary>
        /// Returns null for None and for any unlisted parameter, so the upgrade card can receive a
        /// null icon.
        /// </summary>
        private Sprite GetSPriteByUpgradeType(UpgradeParameter upgradeParameter)
        {
            switch (upgradeParameter)
            {
                case UpgradeParameter.None:
                    return null;
                case UpgradeParameter.Speed:
                    return ResourceController.SpeedSprite;
                case UpgradeParameter.CriticalChance:
                    return ResourceController.CriticalChanceSprite;
                case UpgradeParameter.ClipSize:
                    return ResourceController.ClipSizeSprite;
                case UpgradeParameter.FireRate:
                    return ResourceController.FireRateSprite;
                case UpgradeParameter.ReloadTime:
                    return ResourceController.ReloadTimeSprite;
                case UpgradeParameter.ProjectileCone:
                    return ResourceController.ProjectileConeSprite;
                case UpgradeParameter.StallingHeight:
                    return ResourceController.StallingHeightSprite;
                case UpgradeParameter.AbilityReload:
                    return ResourceController.AbilityReloadSprite;
                case UpgradeParameter.AbilityEffectValue:
                    return ResourceController.AbilityEffectValueSprite;
                case UpgradeParameter.AbilityNumberOfUses:
                    return ResourceController.AbilityNumberOfUsesSprite;
                case UpgradeParameter.Health:
                    return ResourceController.HealthSprite;
                case UpgradeParameter.Damage:
                    return ResourceController.DamageSprite;
                case UpgradeParameter.GunArmor:
                    return ResourceController.GunArmorSprite;
                case UpgradeParameter.CannonArmor:
                    return ResourceController.CannonArmorSprite;
                case UpgradeParameter.RocketArmor:
                    return ResourceController.RocketArmorSprite;
                case UpgradeParameter.CloudArmor:
                    return ResourceController.CloudArmorSprite;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks the CardPrefabs entry whose Type matches itemType, fills it through the card
        /// component for that type, sets its scale, and returns that entry's GameObject. itemId
        /// means the consumable type value for Consumable, the plane ModelId for PlaneCard and the
        /// upgrade Id for UpgradeCard. Other types ignore it. Lookups that miss log an error and
        /// return null; an unhandled item type throws.
        /// </summary>
        public GameObject GetCard(ShopItemType itemType, int quantity, int itemId, float scale = 1f)
        {
            var prefab = ResourceController.CardPrefabs.FirstOrDefault(c => c.Type == itemType);
            if (prefab == null)
            {
                MyLogger.LogError("Card was not found in Mediator collection: " + itemType);
                return null;
            }

            var card = prefab.gameObject;
            switch (itemType)
            {
                case ShopItemType.SmallBoxTokens:
                    card.GetComponent<TokensCard>()
                        .Init(Localize("small_box_tokens"), 
                            quantity, 
                            ResourceController.SmallBoxTokenSprite);
                    break;
                case ShopItemType.LargeBoxTokens:
                    card.GetComponent<TokensCard>()
                        .Init(Localize("large_box_tokens"), 
                            quantity, 
                            ResourceController.LargeBoxTokenSprite);
                    break;
                case ShopItemType.HC:
                    card.GetComponent<CurrencyCard>()
                        .Init(Localize("hc_name"), 
                            quantity,
                            ResourceController.HcSprite);
                    break;
                case ShopItemType.SC:
                    card.GetComponent<CurrencyCard>()
                        .Init(Localize("sc_name"),
                            quantity, 
                            ResourceController.ScSprite);
                    break;
                case ShopItemType.Consumable:
                    // itemId is compared with the consumable's enum value cast to int, not with an
                    // entity id.
                    var cons = NetworkManager.Storage.Consumables.FirstOrDefault(c => (int)c.Type == itemId);

                    if (cons == null)
                    {
                        MyLogger.LogError("Consumable was not found in storage collection: " + itemId);
                        return null;
                    }
                    switch (cons.Type)
                    {
                        case ConsumableType.Speed:
                            card.GetComponent<BoosterCard>()
                                .Init(Localize("consumable_speed_name"), 
                                    Localize("consumable_speed_description"), 
                                    Localize("power_up"), 
                                    quantity, 
                                ResourceController.BoostConsumableSprite,
                                    ResourceController.BoostCardColor);
                            break;
                        case ConsumableType.Damage:
                            card.GetComponent<BoosterCard>()
                                .Init(Localize("consumable_damage_name"), 
                                    Localize("consumable_damage_description"), 
                                    Localize("power_up"), 
                                    quantity, 
                                    ResourceController.DamageConsumableSprite,
                                    ResourceController.DamageCardColor);
                            break;
                        case ConsumableType.Shield:
                            card.GetComponent<BoosterCard>()
                                .Init(Localize("consumable_shield_name"), 
                                    Localize("consumable_shield_description"), 
                                    Localize("power_up"),
                                    quantity, 
                                    ResourceController.ShieldConsumableSprite, 
                                    ResourceController.ShieldCardColor);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                case ShopItemType.PlaneCard:
                    // Plane cards are keyed by ModelId, unlike the plane image and prefab lookups,
                    // which take plane Id.
                    var plane = NetworkManager.Storage.Planes.FirstOrDefault(b => b.ModelId == itemId);
                    if (plane == null)
                    {
                        MyLogger.LogError("Plane was not found in storage collection: " + itemId);
                        return null;
                    }

                    // Keys are built from the ability enum name: ability type Rocket looks up
                    // Rocket_ability and Rocket_ability_name.
                    string desc = Localize(string.Format("{0}_ability", plane.AbilityParameters.AbilityType));
                    string abilityName = Localize(string.Format("{0}_ability_name", plane.AbilityParameters.AbilityType));
                    string planeClass = Localize(plane.PlaneClass.ToString().ToLower());

                    var playerPlane = Context.GameContext.Instance.Player.Planes.FirstOrDefault(p => p.ModelId == itemId);

                    // count and total start as the player's collected cards, and level stays 0
                    // when the player lacks this plane. If an evolution for level+1 exists, total
                    // becomes the EvolveCards that GetNextEvolution returns for the current level.
                    // For example, 7 cards at level 2 with 20 required gives count 7 and total 20.
                    int count = 0;
                    int total = 0;
                    byte level = 0;

                    if (playerPlane != null)
                    { 
                        count = playerPlane.CardsCollected;
                        total = playerPlane.CardsCollected;
                        level = playerPlane.PlaneLevel;
                    }
                    if (NetworkManager.Storage.IsNextEvolutionExists(plane.ModelId, (byte)(level + 1)))
                    {
                        total = NetworkManager.Storage.GetNextEvolution(plane.ModelId, level).EvolveCards;
                    }
                    // Keeps total at least 1 for FlyingStuffSpawner. A plane the player lacks,
                    // with no evolution for level 1, reaches here with 0 and leaves with 1.
                    if (total == 0)
                    {
                        total = 1;
                    }
                    
                    card.GetComponent<PlaneCard>()
                        .Init(plane.UiName, 
                            quantity, 
                            GetPlaneImageFromResourceByModelId(plane.ModelId), 
                            GetAbilitySprite(plane.AbilityParameters.AbilityType), 
                            abilityName, 
                            desc, 
                            planeClass);
                    
                    // Receives this mediator along with the collected count, the target total and
                    // the quantity shown on the card.
                    card.GetComponent<FlyingStuffSpawner>().Init(this, count, total, quantity);
                    break;
                case ShopItemType.UpgradeCard:
                    var entity = NetworkManager.Storage.UpgradeCards.FirstOrDefault(b => b.Id == itemId);

                    if (entity == null)
                    {
                        MyLogger.LogError("Upgrade was not found in storage collection: " + itemId);
                        return null;
                    }

                    Color color;
                    // Only Common, Uncommon and Rare have colors; any other rarity throws.
                    switch (entity.Rarity)
                    {
                        case Rarity.Common:
                            color = ResourceController.CommonColor;
                            break;
                        case Rarity.Uncommon:
                            color = ResourceController.UncommonColor;
                            break;
                        case Rarity.Rare:
                            color = ResourceController.RareColor;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }


                    // The rarity label is only the first character of the localized rarity name,
                    // uppercased: a localized "rare" gives R, so that string must be non-empty.
                    // Only Parameter1 chooses the icon.
                    card.GetComponent<PlaneUpgradeCard>().Init(
                        Localize(entity.NameKey),
                        Localize(entity.Rarity.ToString().ToLower())[0].ToString().ToUpper(),
                        entity.GetParametersText(this), entity.GetClassName(this),
                        entity.MinSlot.ToString(),
                        color,
                        entity.IsMultiClass(),
                        GetSPriteByUpgradeType(entity.Parameter1));

                    break;
                case ShopItemType.Rating:
                    // Only quantities above zero get the positive color; zero and negative values
                    // get the negative one.
                    Color ratingColor = (quantity > 0) ? ResourceController.PositiveRatingColor : ResourceController.NegativeRatingColor;

                    card.GetComponent<RatingCard>()
                        .Init(Localize("rating"), 
                            quantity, 
                            ResourceController.RatingSprite,
                            ratingColor);
                    break;
                case ShopItemType.Xp:
                    card.GetComponent<XpCard>()
                        .Init(Localize("experience"),
                            quantity,
                            ResourceController.XpSprite);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // The same scale factor is applied on all three axes.
            card.transform.localScale = new Vector3(scale, scale, scale);
            return card;
        }

        /// <summary>
        /// desert and desertdm share the Arizona assets. This switch, GetBillboardSprite and
        /// GetLocalizedMapName accept the same four names and throw ArgumentException on any other,
        /// so a new map must be added to all three.
        /// </summary>
        public Sprite GetMapBackgroundSprite(string mapName)
        {
            switch (mapName)
            {
                case "desert":
                case "desertdm":
                    return ResourceController.ArizonaMapImage;
                case "cave":
                    return ResourceController.GolkondaMapImage;
                case "iceberg":
                    return ResourceController.VostokMapImage;
                default:
                    throw new ArgumentException("mapName " + mapName + " not found");
            }
        }

        public Sprite GetBillboardSprite(string mapName)
        {
            switch (mapName)
            {
                case "desert":
                case "desertdm":
                    return ResourceController.ArizonaBillboard;
                case "cave":
                    return ResourceController.GolkondaBillboard;
                case "iceberg":
                    return ResourceController.VostokBillboard;
                default:
                    throw new ArgumentException("mapName " + mapName + " not found");
            }
        }

        public string GetLocalizedMapName(string mapName)
        {
            switch (mapName)
            {
                case "desert":
                case "desertdm":
                    return Localize("desert_level_name");
                case "cave":
                    return Localize("cave_level_name");
                case "iceberg":
                    return Localize("ice_level_name");
                default:
                    throw new ArgumentException("mapName " + mapName + " not found");
            }
        }
        
        /// <summary>
        /// Unity calls this on pause and on resume. Services are reinitialized only on resume,
        /// while the IronSource agent is told about both transitions.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if(!pauseStatus)
            {
                GameContext.Instance.InitializeServices();
            }

            IronSource.Agent.onApplicationPause(pauseStatus);
        }
        #endregion


    }
}
