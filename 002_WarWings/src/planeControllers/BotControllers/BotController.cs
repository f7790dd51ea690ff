/*
 * Drives a bot plane. AdditionalInit caches the transform and plane controller, prepares the
 * movement queue and picks an ability helper from the plane's ability type. StartAi then fills an
 * AI pipeline with action sequences built by a factory. FixedUpdate adds up physics time, and once
 * more than PreventCrashUpdateTime has gathered it passes that time to the pipeline and then to
 * the movement queue, so actions queue steering commands before the queue applies one. Bombers get
 * bombing sequences and the others get pursuit and ability ones. A bomber whose ability clip runs
 * empty is switched to fighter sequences, and switched back once it refills.
 */
using MS.Data.Entity;
using planeControllers.BotControllers.aiActions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Context;
using WarWings.Extensions;
using WarWings.PlaneControllers;

namespace planeControllers.BotControllers
{
    public class BotController : PlaneComponent
    {
        public Transform BotTransform { get; private set; }

        public PlaneController BotPlaneController { get; private set; }

        public BotConfig BotCfg { get; private set; }

        private AbilityBaseController AbilityBaseController { get; set; }

		private PlaneClass _planeClass;

        /// <summary>
        /// BotCfg is copied into the bombing actions when they are built, so it has to be set
        /// before StartAi runs.
        /// </summary>
        public void SetBotConfig(BotConfig cfg)
        {
            BotCfg = cfg;
        }

		/// <summary>
		/// Clearing _isStarted stops FixedUpdate from ticking a pipeline that is now null.
		/// </summary>
		void OnDestroy()
        {
            _pipeLine = null;
            _movementQueue = null;
            _isStarted = false;
        }

        /// <summary>
        /// Must run before StartAi: it gives the movement queue its list and controller, and
        /// StartAi hands AbilityBaseController to the ability action. Any ability type other than
        /// Rocket, Boost or Cloud gets the empty helper, so AbilityBaseController is not null after
        /// this.
        /// </summary>
        protected override void AdditionalInit()
        {
            BotTransform = this.transform;
            BotPlaneController = PlaneController;
            _movementQueue.Init(BotPlaneController.MovementController);

            var ability = PlaneController.PlaneParameters.AbilityParameters.AbilityType;
            switch (ability)
            {
                case AbilityType.Rocket:
                    AbilityBaseController = new RocketAbilityBotController();
                    break;
                case AbilityType.Boost:
                    AbilityBaseController = new BoostAbilityBotController();
                    break;
                case AbilityType.Cloud:
                    AbilityBaseController = new CloudAbilityBotController();
                    break;
                default:
                    AbilityBaseController = new EmptyAbilityBotController();
                    break;
            }
            AbilityBaseController.PlaneController = PlaneController;
        }

        void Start()
        {
            StartAi();
        }

        /// <summary>
        /// Time keeps adding up before StartAi has run, so the first tick carries all of it. With a
        /// fixed step of 0.02, three steps give 0.06, which is more than 0.05, so the pipeline and
        /// queue both get 0.06 and the sum resets.
        /// </summary>
        void FixedUpdate()
        {
            _delta += Time.fixedDeltaTime;
            if (_delta > PreventCrashUpdateTime && _isStarted)
            {
                // The pipeline runs first so its actions queue this tick's movement commands
                // before the queue picks one and then clears them.
                _pipeLine.UpdateAiState(_delta);
                _movementQueue.Update(_delta);

                ChangeBombBehaviorIfNoAmmo();
                _delta = 0;
            }
        }

        /// <summary>
        /// Reads the plane class once; every later class check uses this cached value. Every action
        /// is built for each plane, but only those added below reach the pipeline: bombers get the
        /// bombing pair, all other classes the pursuit and ability pair.
        /// </summary>
        public void StartAi()
        {
            _planeClass = PlaneController.PlaneParameters.Plane.PlaneClass;
            var factory = new AiActionsFactory(); //вспомогательная фабрика

			//экшены общих действий для самолетов
			var fireSequenceAction = factory.CreateFireSequence(this, FireUpdateTime);
            var randomMovementOnStartAction = factory.CreateRandomMovementOnStart(this, RandomMovementOnStartTime);
			var moveToAction = factory.CreateMoveTo(this, MoveToTime, MoveToUpdateTime);
			var randomMovementIfCloseAction = factory.CreateRandomMovemenIfTooClose(this, RandomMovementMinRadius, RandomMovementIfCloseTime, RandomMovementIfCloseUpdateTime);
			var abilityAction = factory.CreateUseAbility(this, AbilityBaseController, AbilityUpdateTime);
			// экшены ботов-бомбардировщиков
			var moveToBombingPoint = factory.CreateMoveToBombintPoint(this, MoveToBombUpdateTime, MoveToBombTime);
			var openBombFireAction = factory.CreateOpenBombFire(this, BombDropUpdateTime);
            //экшены ботам - не дать улететь за экран
            var preventCrashAction = factory.CreatePreventCrash(this, PreventCrashTime, PreventCrashUpdateTime);
            var preventCrashFromRockAction = factory.CreatePreventCrashFromRock(this, PreventCrashFromRockTime, PreventCrashFromRockUpdateTime);

			//добавляем всем самолетам общие экшены
			_pipeLine.AddSequence(fireSequenceAction);
            _pipeLine.AddSequence(randomMovementOnStartAction);
            _pipeLine.AddSequence(preventCrashAction);
            _pipeLine.AddSequence(randomMovementIfCloseAction);

            // в зависимости от класса самолета добавляем для истребителей и бомберов специфичные действия
            if (_planeClass == PlaneClass.Bomber)
            {
                _pipeLine.AddSequence(moveToBombingPoint);
                _pipeLine.AddSequence(openBombFireAction);
            }
            else
            {
                _pipeLine.AddSequence(moveToAction);
                _pipeLine.AddSequence(abilityAction);
            }

			//управление ботом
			_pipeLine.AddSequence(preventCrashFromRockAction);
            _isStarted = true;
        }
        
        /// <summary>
        /// Runs on every AI tick. The flag starts false, as StartAi gives a bomber its bombing
        /// sequences, so only a bomber that ran out of bombs and got them back is switched back.
        /// </summary>
        private void ChangeBombBehaviorIfNoAmmo()
        {
            if (_planeClass != PlaneClass.Bomber)
            {
                return;
            }

            if (IsNoBombs())
            {
                // Switched once; the fighter sequences are then already in the pipeline.
                if (!isBomberBotIsFighterBeh)
                {
                    SwitchBomberBehaviorToFighter();
                }
            }
            else if (isBomberBotIsFighterBeh)
            {
                SwitchFighterBehaviorToBomber();
            }
        }

        /// <summary>
        /// A bomber's bombs are counted in AbilityClipSize, so a count of zero or below means
        /// empty.
        /// </summary>
        private bool IsNoBombs()
        {
            return PlaneController.PlaneParameters.AbilityClipSize <= 0;
        }

        /// <summary>
        /// Drops the two bombing sequences and adds pursuit and random-movement sequences next to
        /// the ones StartAi gave every plane.
        /// </summary>
        private void SwitchBomberBehaviorToFighter()
        {
            _pipeLine.RemoveSequence(typeof(MoveToBombingLocation));
            _pipeLine.RemoveSequence(typeof(OpenBombFire));

			var factory = new AiActionsFactory();
			var moveToAction = factory.CreateMoveTo(this, MoveToTime, MoveToUpdateTime);
			var randomMovementIfCloseAction = factory.CreateRandomMovemenIfTooClose(this, RandomMovementMinRadius, RandomMovementIfCloseTime, RandomMovementIfCloseUpdateTime);

			_pipeLine.AddSequence(moveToAction);
            _pipeLine.AddSequence(randomMovementIfCloseAction);

            isBomberBotIsFighterBeh = true;
        }
        
		/// <summary>
		/// Removes the sequence types that SwitchBomberBehaviorToFighter added and rebuilds the
		/// bombing pair.
		/// </summary>
		private void SwitchFighterBehaviorToBomber()
        {
            _pipeLine.RemoveSequence(typeof(MoveToTransform));
            _pipeLine.RemoveSequence(typeof(RandomMovementIfTooClose));
            var factory = new AiActionsFactory();

            var moveToBombingPoint = factory.CreateMoveToBombintPoint(this, MoveToUpdateTime, MoveToTime);
			var openBombFireAction = factory.CreateOpenBombFire(this, BombDropUpdateTime);

            _pipeLine.AddSequence(moveToBombingPoint);
			_pipeLine.AddSequence(openBombFireAction);

            isBomberBotIsFighterBeh = false;
        }

        /// <summary>
        /// Both overloads forward to the movement queue. A command only counts in the tick it is
        /// added in, because the queue clears its list after every update.
        /// </summary>
        public void AddMovement(float angle, float time, MovementQueue.MovementPriority priority)
        {
            _movementQueue.Add(angle, time, priority);
        }

        public void AddMovement(Vector3 direction, float time, MovementQueue.MovementPriority priority)
        {
            _movementQueue.Add(direction, time, priority);
        }

        /// <summary>
        /// Keeps the cached target until Unity reports it null or destroyed, so a closer enemy
        /// never replaces a living target. Only then is the nearest enemy looked up again, and that
        /// lookup may also return null.
        /// </summary>
        public GameObject GetTarget()
        {
            if (_target != null && !_target.Equals(null))
            {
                return _target;
            }

            _target = GetNearestEnemyPlane();

            return _target;
        }

        /// <summary>
        /// Uses the same caching as GetTarget, for the nearest enemy hangar.
        /// </summary>
        public GameObject GetLandTarget()
        {
            if (_targetBuilding != null && !_targetBuilding.Equals(null))
            {
                return _targetBuilding;
            }

            _targetBuilding = GetNearestLandTarget();


            return _targetBuilding;
        }

        /// <summary>
        /// Enemy planes of the bot's team, without the bot itself. In DeathMatch and TeamPlay
        /// the local player is also dropped unless BotsTargetPlayer is set.
        /// </summary>
        public List<GameObject> GetAliveEnemyWarplanes()
        {
            var planes = new List<GameObject>();
            var enemies = Mediator.Controller.GetEnemyPlanes(PlaneController.Team).Where(p => p.GetPlaneController().PlayerUniqueIndex != BotPlaneController.PlayerUniqueIndex).ToList();

            if (GameContext.Instance.GameMode == GameMode.DeathMatch || GameContext.Instance.GameMode == GameMode.TeamPlay)
            {
                if (!GameContext.Instance.MatchContext.GameParameters.BotsTargetPlayer)
                {
                    enemies.RemoveAll(e =>e.GetPlaneController().PlayerUniqueIndex == GameContext.Instance.MatchContext.MyUniqueIndex);
                }
            }

            // Null entries are dropped, and each call builds a new list.
            foreach (var p in enemies)
            {
                if (p != null)
                {
                    planes.Add(p);
                }
            }

            return planes;
        }

        /// <summary>
        /// Joins the lists GetEnemyPlanes gives for TeamA and TeamB. A plane from the second list
        /// is skipped when one with the same PlayerUniqueIndex is already in, so a plane found in
        /// both appears once.
        /// </summary>
        public List<GameObject> GetAllAlivePlanes()
        {
            var planes = new List<GameObject>();

            foreach (var p in Mediator.Controller.GetEnemyPlanes(Team.TeamA))
            {
                if (p != null)
                {
                    planes.Add(p);
                }
            }

            foreach (var p in Mediator.Controller.GetEnemyPlanes(Team.TeamB))
            {
                if (p != null)
                {
                    if (planes.FirstOrDefault(r => r.GetPlaneController().PlayerUniqueIndex == p.GetPlaneController().PlayerUniqueIndex) == null)
                    {
                        planes.Add(p);
                    }
                }
            }


            return planes;
        }

        /// <summary>
        /// Scans for the smallest squared distance, which avoids square roots. MinDist acts as a
        /// squared-distance ceiling: a plane about 3162 units or more away (3162 squared is about
        /// 9999999) is never picked. An empty list gives null.
        /// </summary>
        private GameObject GetNearestEnemyPlane(List<GameObject> enemiesList)
        {
            float nearestSqrDistance = BotController.MinDist;
            GameObject result = null;

            foreach (var enemy in enemiesList)
            {
                float currentSqrMagnitude = (BotTransform.position - enemy.transform.position).sqrMagnitude;
                if (currentSqrMagnitude < nearestSqrDistance)
                {
                    result = enemy;
                    nearestSqrDistance = currentSqrMagnitude;
                }
            }

            return result;
        }

        /// <summary>
        /// Prefers enemies of the bot's own class and falls back to all of them only when none
        /// match. For example, a fighter bot facing a near bomber and a far fighter picks the
        /// fighter.
        /// </summary>
        private GameObject GetNearestEnemyPlane()
        {
            var enemies = GetAliveEnemyWarplanes();
            var sameClassEnemies = enemies.Where(p => p.GetComponent<PlaneController>().PlaneParameters.Plane.PlaneClass == _planeClass).ToList();
            return GetNearestEnemyPlane(sameClassEnemies.Count == 0 ? enemies : sameClassEnemies);
        }

        /// <summary>
        /// Runs the same nearest search over hangars that are not on the bot's team, skipping null
        /// or destroyed ones.
        /// </summary>
        private GameObject GetNearestLandTarget()
        {
            float nearestSqrDistance = BotController.MinDist;
            GameObject result = null;
            foreach (HangarController enemy in Mediator.Hangars.Where(b => b != null && b.gameObject != null && b.Team != PlaneController.Team))
            {
                float currentSqrMagnitude = (enemy.gameObject.transform.position - BotTransform.position).sqrMagnitude;
                if (currentSqrMagnitude < nearestSqrDistance)
                {
                    result = enemy.gameObject;
                    nearestSqrDistance = currentSqrMagnitude;
                }
            }
            return result;
        }

        private const float MinDist = 9999999.0f;

        private AiPipeLine _pipeLine = new AiPipeLine();
        private MovementQueue _movementQueue = new MovementQueue();
        private GameObject _target;
        private GameObject _targetBuilding;
        private float _delta;
        private bool _isStarted;

        private const float FireUpdateTime = 0.075f;

        private const float MoveToBombUpdateTime = 0.075f;
        private const float MoveToBombTime = 0.0f;

        private const float BombDropUpdateTime = 2f;

        private const float MoveToUpdateTime = 0.075f;
        private const float MoveToTime = 0.0f;

        private const float RandomMovementOnStartTime = 0.5f;

        private const float RandomMovementMinRadius = 5.0f;
        private const float RandomMovementIfCloseTime = 0.75f;
        private const float RandomMovementIfCloseUpdateTime = 2.5f;

        private const float PreventCrashTime = 1.25f;
        /// <summary>
        /// Also serves as the AI tick interval in FixedUpdate.
        /// </summary>
        private const float PreventCrashUpdateTime = 0.05f;

        private const float PreventCrashFromRockTime = 0.5f;
        private const float PreventCrashFromRockUpdateTime = 0.1f;

        private const float AbilityUpdateTime = 0.2f;

        /// <summary>
        /// True while a bomber with no bombs runs fighter sequences; ChangeBombBehaviorIfNoAmmo
        /// reads it so each switch happens once.
        /// </summary>
        private bool isBomberBotIsFighterBeh = false;
    }
}
