/*
 * Gathers the main menu scene's interface references for the controllers. Header attributes group
 * them into global, main panel, spinner, message box, tutorial and training sections. The
 * Inspector fills most fields. The tutorial manager is the one object built at runtime, in
 * AdditionalAwake. The current plane prefab is looked up by name on demand.
 */
using MS.Data.Entity;
using WarWings.Controllers;
using WarWings.Controls;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Utils;

namespace WarWings.Mediators
{
    /// <summary>
    /// Медиатор главного меню. Содержит ссылки на основные интерфейсные компоненты. Сцена main_s.unity
    /// </summary>
    public class MainMenuMediator : MediatorBase
    {
        /// <summary>
        /// Header only labels a group in the Inspector and has no effect at runtime.
        /// </summary>
        [Header("Global")]
        public GameObject StandartPlanePrefab;
        public GameObject NotificationsPanel;
        public MainMenuController Controller;
        public PanelController PanelController;

        [Header("Main Panel")]
        public Button SpinButton;
        public Text SpinButtonText;
        public FireteamPanelScript FireteamPanel;

        public GameObject PlaneUIContent; // Plane UI
        public GameObject Carousel; // Carousel
        public Text PlaneName; // PlaneName
        public CardsPanelWithEvolveScript CardsPanelWithEvolve; // Cards Panel
        public RepairPanelScript RepairPanel; // Repair Panel
        public StarsPanelScript StarsPanel;
        public GameObject UpgradeButton;
        public CarouselRotator rotator;
        public LastFireteamInviteScript LastFireteamInvite;
        public GameObject DailyGoalsAlert;
        public GameObject GameModeIncomeAlert;
        public GameObject SmallBoxAlert;
        public GameObject LargeBoxAlert;
        public Text DeathMatchTimerText;
        public Button DeathMatchButton;
        public GameObject PlayerSubPanel;
        public int RateBCountToShowRateUs;
        public Text SmallTokensOnPlayerButtonCounter;
        public Image LevelButtonImage;
        public Text GameModeName;

        [Header("Spinner Panel")]
        public GameObject SpinContent; // Spin UI
        public GameObject SpinCarousel; // Carousel
        public CarouselRotator SpinRotator;
        public CarouselRotator rouletRotator;

        [Header("MessageBoxes")]
        public InfoPanel EnterPlayerIDError;
        public InfoPanel FriendRequestSended;
        public GameObject ChangeNamePanel;
        public InputField ChangeNameInput;
        public Text ChangeNameError;
        public ClaimGoalMessageBoxScript ClaimGoalMessage;
        public PlaneIsRepairingMessage PlaneIsRepairingMessage;
        public InfoPanel PlanesGroupInfoPanel;
        public InfoPanel EmptyBoxInfo;

        [Header("Old Upgrade Panel")]
        public UpgradePanelScript UpgradePanel;

        [Header("Tutorials")]
        [HideInInspector]
        public TutorialManager TutorialManager;
        public StaticTutorialPanel LeftUpperTutorialPanel;

        [Header("Training")]
		public Button TrainingButton;
		public GameObject TrainingLockPanel;

        /// <summary>
        /// The manager gets this mediator so it can reach the panels above, which Unity has already
        /// filled from the scene by the time Awake runs.
        /// </summary>
        protected override void AdditionalAwake()
        {
            TutorialManager = new TutorialManager(this);
        }

        /// <summary>
        /// Получить ссылку на GameObject префаба текущего активного самолета
        /// </summary> 
        public GameObject GetCurrentPlanePrefubFromScene()
        {
            // GameObject.Find searches the scene by name on every call and sees only active
            // objects. It returns null when no active object is named planePrefab, and caching the
            // result is cheaper than calling it repeatedly.
            return GameObject.Find("planePrefab");
        }
    }
}
