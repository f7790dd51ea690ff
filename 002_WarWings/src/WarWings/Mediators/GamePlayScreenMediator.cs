using System;
using System.Collections.Generic;
using WarWings.BuildingsControllers;
using WarWings.CameraControllers;
using WarWings.Controls;
using WarWings.Controllers;
using WarWings.Weapons;
using Random = System.Random;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Mediators
{
	/// <summary>
	/// Класс, содержащий ссылки на все необходимые для игровой сцены обьекты.
	/// Обеспечивает доступ к ним контроллерам, скриптам.
	/// </summary>
	public class GamePlayScreenMediator : MediatorBase
	{
		/// <summary>
		/// Starts as an empty list rather than null, so it can be iterated before any hangar is
		/// added.
		/// </summary>
		public List<HangarController> Hangars = new List<HangarController>();

		public JoyStickController Joystick; // ссылка на джойстик

		public FireButton			FireButton; // ссылка на контроллер кнопки стрельбы
		public AbilityButton		AbilityButton; // ссылка на контроллер кнопки активации способностей
		public StallingButton StallingButton;

		public GameObject			PlanesGroup; // ссылка на корневой элемент в иерархии, содержащий самолеты
		public GamePlayScreenControllerBase Controller; // базовый контроллер игровой сцены
		public Text					CountDownTimer; // ссылка на текст с таймером обратного отсчета
		public PoolManager			PoolManager; // ссылка на пулл (пулинг) - вспомогательная конструкция для оптимизации выделения памяти под временные объекты
		public SpawnPlanePanel		SpawnPlanePanel; // ссылка на панель выбора самолетов
		public GameObject			SpawnGUI; // ссылка на компонент для проигрывания анимации движения самолета из ангара до выбранной точки старта
		public GameObject			GameplayHUD; // ссылка на игровой HUD (интерфейс пользователя)
		public Image				TeamAPlanesHealth; // ссылка на объект отображающий ХП самолетов команды А
		public Image				TeamBPlanesHealth; // ссылка на объект отображающий ХП самолетов команды В
		public Image				TeamABuildingsHealth;
		public Image				TeamBBuildingsHealth;

		public List<GameObject> HangarPrefabs; // список префабов ангаров (для команды А и команда Б)

		public GameObject TeamAHangarPoint;
		public GameObject TeamBHangarPoint;

		public Transform			CanvasTransform; // Transfotm интерфейтного компонента

		public GameObject			PlayerLabelPrefab; // префаб надписи (никнейма игрока)
		public GameObject PlaneTargetPrefab;
		public GameObject BombTargetPrefab;
		public GameObject			BuildingLabelPrefab; // префаб надписи (никнейма "здания")
		public PlanesPanel MyTeamPlanes;
		public PlanesPanel EnemyTeamPlanes;

		public BuildingsPanel MyTeamHangars;
		public BuildingsPanel EnemyTeamHangars;

		public GameObject FlyingNumberPrefab;
		public WeaponCapacity		GunCapacity; //  ссылка на компонент, отображающий состояние обоймы пулемета
		public AbilityCapacity	AbilityCapacity; // ссылка на компонент, показывающий состояние способностей
		public PlayerHealthBar PlayerHealthBar; // ссылка на компонент, отображающий состояние показателей здоровья самолета игрока - его ХП (и брони)
		public Text					FpsCounter; // текст, отображающий FPS
		public Text PingCounter;
		public Text VelocityCounter;
		public GameObject			NoPlanesRemainingPanel; // ссылка на объект, содержащий панель, отображающую сообщение, при отсутствии у игрока в запасе самолетов (которые можно выбрать)
		public Text					PlaneCameraFollowingName; // ссылка на текст, с именем игрока, вид за самолетом которого, рассматривается
		public ResultsPanelBase ResultsPanel;
		public ConsumablesPanelInteractiveScript ConsumablesPanel; // ссылка на компонент, отображающий список расходуемых предметов
		public KillNotificationPanel KillNotificationanel;
		public InfoPanel			ChoosePlaneInfo; // ссылка на компонент, показывающий информационное сообщение о необходимости выбрать самолет
		public Text StallingText;
		public StatPanelScript StatPanel;

		/// <summary>
		/// Получить ссылку на компонент <see cref="StallingBorderController"/>
		/// </summary> 
		public StallingBorderController StallingBorderController
		{
			// Looked up by name on every access with no caching. It throws instead of returning
			// null, so callers need no null check.
			get
			{
				var go = GameObject.Find("StallingBorder");
				if (go == null)
				{
					throw new Exception("StallingBorderController was not found");
				}
				var res = go.GetComponent<StallingBorderController>();
				if (res == null)
				{
					throw new Exception("StallingBorderController component is missing");
				}
				return res;
			}
		}

		public RewardsScript RewardsPanel;

		/// <summary>
		/// Получить ссылку на компонент <see cref="CameraController"/>
		/// </summary> 
		[HideInInspector]
		public CameraController CameraController
		{
			// Like CloudMover, this needs an object named planeMainCamera carrying the component,
			// and it searches the scene on every access.
			get
			{
				var camera = GameObject.Find("planeMainCamera");
				if (camera == null)
				{
					throw new Exception("Main camera was not found");
				}

				var cc = camera.GetComponent<CameraController>();
				if (cc == null)
				{
					throw new Exception("CameraController component is missing on main camera");
				}

				return cc;
			}
		}

		public CloudMover CloudMover
		{
			get
			{
				var camera = GameObject.Find("planeMainCamera");
				if (camera == null)
				{
					throw new Exception("Main camera was not found");
				}

				var cm = camera.GetComponent<CloudMover>();
				if (cm == null)
				{
					throw new Exception("Cloud Mover component is missing on main camera");
				}

				return cm;
			}
		}

		public Image AbilityButtonImage;

		public GameObject BottomTerminator;
		public Text AutoSpawnText;
		public TutorialManager TutorialManager;
		public StaticTutorialPanel NpcTalkingPanel;

		public GameObject TopPanel;
		public BattleAdvicePanel AdvicePanel;
		public Text WaitingForOtherPlayersText;
		public GameObject BadInternet;

		/// <summary>
		/// Hidden because AdditionalAwake fills these six by name from the scene, replacing
		/// anything set in the inspector.
		/// </summary>
		[HideInInspector]
		public GameObject TeamASP1;
		[HideInInspector]
		public GameObject TeamASP2;
		[HideInInspector]
		public GameObject TeamASP3;
		[HideInInspector]
		public GameObject TeamBSP1;
		[HideInInspector]
		public GameObject TeamBSP2;
		[HideInInspector]
		public GameObject TeamBSP3;

		public float Factor = 0.065f;

		/// <summary>
		/// Maps a team and a spawn slot to its scene object. TeamA and TeamB accept only
		/// SpawnPoint1 to SpawnPoint3. Team C uses all six points: SpawnPoint1 to SpawnPoint3 map to
		/// TeamA's objects and SpawnPoint4 to SpawnPoint6 to TeamB's. Any other combination throws.
		/// </summary>
		public GameObject GetSpawnPointGO(Team team, SpawnPoint spawn)
		{
			switch (team)
			{
				case Team.TeamA:
				{
					switch (spawn)
					{
						case SpawnPoint.SpawnPoint1:
							return TeamASP1;
						case SpawnPoint.SpawnPoint2:
							return TeamASP2;
						case SpawnPoint.SpawnPoint3:
							return TeamASP3;
						default:
							throw new Exception("Unknow spawn type " + spawn);
					}
				}
				case Team.TeamB:
				{
					switch (spawn)
					{
						case SpawnPoint.SpawnPoint1:
							return TeamBSP1;
						case SpawnPoint.SpawnPoint2:
							return TeamBSP2;
						case SpawnPoint.SpawnPoint3:
							return TeamBSP3;
						default:
							throw new Exception("Unknow spawn type " + spawn);
					}
				}
				case Team.C:
				{
					switch (spawn)
					{
						case SpawnPoint.SpawnPoint1:
							return TeamASP1;
						case SpawnPoint.SpawnPoint2:
							return TeamASP2;
						case SpawnPoint.SpawnPoint3:
							return TeamASP3;
						case SpawnPoint.SpawnPoint4:
							return TeamBSP1;
						case SpawnPoint.SpawnPoint5:
							return TeamBSP2;
						case SpawnPoint.SpawnPoint6:
							return TeamBSP3;
						default:
							throw new Exception("Unknow spawn type " + spawn);
					}
				}
				default:
				{
					throw new Exception("Unknown team type " + team);
				} 
			}
		}

		/// <summary>
		/// Вызывается для инициализации необходимого окружения,
		/// перед вызовами методом Awake у конроллеров.
		/// </summary>
		protected override void AdditionalAwake()
		{
			// Each required reference is checked here, so a badly built scene fails at startup
			// rather than on first use.
			if (Joystick == null)
			{	
				throw new Exception("Joystick was not referenced by Mediator");
			}

			TeamASP1 = GameObject.Find("teamASP1");
			if (TeamASP1 == null)
			{
				throw new Exception("TeamASP1 was not found");
			}
			TeamASP2 = GameObject.Find("teamASP2");
			if (TeamASP2 == null)
			{
				throw new Exception("TeamASP2 was not found");
			}
			TeamASP3 = GameObject.Find("teamASP3");
			if (TeamASP3 == null)
			{
				throw new Exception("TeamASP3 was not found");
			}
			TeamBSP1 = GameObject.Find("teamBSP1");
			if (TeamBSP1 == null)
			{
				throw new Exception("TeamBSP1 was not found");
			}
			TeamBSP2 = GameObject.Find("teamBSP2");
			if (TeamBSP2 == null)
			{
				throw new Exception("TeamBSP2 was not found");
			}
			TeamBSP3 = GameObject.Find("teamBSP3");
			if (TeamBSP3 == null)
			{
				throw new Exception("TeamBSP3 was not found");
			}
			BottomTerminator = GameObject.Find("bottomTerminator");
			if (BottomTerminator == null)
			{
				throw new Exception("BottomTerminator was not found");
			}

		    // Unlike the lookups above, these two are not checked, so either stays null when the
		    // scene lacks that object.
		    TeamAHangarPoint = GameObject.Find("HangarsTeamA");
            TeamBHangarPoint = GameObject.Find("HangarsTeamB");

			// Both getters throw when the camera object or its components are missing. That aborts
			// the rest of this method, including creating the tutorial manager.
			CameraController.Init(this);
			CloudMover.Init(this);
            
			// создаем менеджер обучения
			TutorialManager = new TutorialManager(this);
		}
	}
}
