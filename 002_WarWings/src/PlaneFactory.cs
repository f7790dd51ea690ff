/*
 * Builds a playable plane object. It reuses a pooled instance keyed by model id or loads the
 * model's prefab from Resources, places it at the spawn transform and sets its layer by team. It
 * then adds controllers and wires them to parts held by the prefab's PlaneSetupController. The
 * plane's ability type picks one ability controller. The flags then add local-player input, GUI
 * and network sending, network-driven input, bot AI, or canvas labels. Last, movement is pointed
 * along the spawn's right axis.
 */
using System;
using UnityEngine;
using MS.Data.Entity;
using WarWings.Extensions;
using System.Linq;
using UnityEngine.Analytics;
using WarWings.Context;
using WarWings.Helpers;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;
using Team = MS.Data.Entity.Team;
// ReSharper disable PossibleNullReferenceException

public class PlaneFactory : MonoBehaviour
{
    /// <summary>
    /// Supplies NetworkManager.Storage for plane and bot lookups. When it is a
    /// GamePlayScreenMediator, it also supplies the label and marker prefabs and the canvas they go
    /// under.
    /// </summary>
    public MediatorBase Mediator;

    /// <summary>
    /// Resolves PlaneId through storage to its ModelId, which names the Resources folder: ModelId 7
    /// loads "planes/7/planePrefab".
    /// </summary>
    private GameObject GetPlanePrefabFromResource(int PlaneId)
    {
        var plane = Mediator.NetworkManager.Storage.Planes.FirstOrDefault(p => p.Id == PlaneId);

        if (plane == null)
        {
            MyLogger.LogError($"Plane was not found in storage ID = {PlaneId}");
        }

        // ReSharper disable once PossibleNullReferenceException
        return (GameObject) Resources.Load($"planes/{plane.ModelId}/planePrefab", typeof(GameObject));
    }

    public GameObject InstantiatePlane(PlayerPlane plane, Transform spawnTransform, byte playerUniqueIndex, GameObject parent, Team team, bool isBot = false, bool isReflection = false, int botId = 0, bool isMyPlane = false, bool enableBoosters = false)
    {
        // A null result means no pooled instance is free, so a fresh copy of the prefab is
        // instantiated instead.
        PoolUnit pooledPlane = TryGetPlaneFromPool(plane, spawnTransform);

        GameObject gameObjectPlane = pooledPlane == null ? Instantiate(GetPlanePrefabFromResource(plane.PlaneId)) : pooledPlane.gameObject;

        gameObjectPlane.transform.position = spawnTransform.position;
        gameObjectPlane.transform.rotation = spawnTransform.rotation;

        // Each team maps to a layer of the same name. NameToLayer returns -1 for a name the
        // project lacks. A team value not listed leaves the layer unchanged.
        switch (team)
        {
            case Team.None:
                gameObjectPlane.SetLayer(LayerMask.NameToLayer("TeamNone"));
                break;

            case Team.TeamA:
                gameObjectPlane.SetLayer(LayerMask.NameToLayer("TeamA"));
                break;

            case Team.TeamB:
                gameObjectPlane.SetLayer(LayerMask.NameToLayer("TeamB"));
                break;
        }

        // Every controller added below takes its transforms and tuning values from this component,
        // so a prefab without it cannot be built.
        var setupController = gameObjectPlane.GetComponent<PlaneSetupController>();

        if (setupController == null)
        {
            throw new Exception("Setup controller is not set");
        }


        var flashController = gameObjectPlane.AddComponent<NewFlashController>();
        flashController.SetupController = setupController;
        var soundController = gameObjectPlane.AddComponent<sound.NewPlaneSoundController>();
        soundController.SetupController = setupController;
        var gunController = gameObjectPlane.AddComponent<NewGunController>();
        gunController.GunsTransform = setupController.Gun.transform;
        // The plane data's gun and ability are loaded before the ability switch reads
        // plane.AbilityType and before gunController.Init runs.
        plane.LoadGun();
        plane.LoadAbility();

        // ReSharper disable once InconsistentNaming
        var animation = setupController.AnimatedPart.AddComponent<PlaneAnimationTweens>();

        animation._swayMaxAngle = setupController.SwayMaxAngle;
        animation._fullSwaySpeed = setupController.FullSwaySpeed;
        animation._oscillateAmplitude = setupController.OscillateAmplitude;
        animation._fullOscillateSpeed = setupController.FullOscillateSpeed;

        var flameController = gameObjectPlane.AddComponent<planeControllers.FlameController>();

        var trailController = gameObjectPlane.AddComponent<TrailController>();
        trailController.NormalTrail = setupController.NormalTrail;
        trailController.SpeedTrail = setupController.SpeedTrail;
        trailController.SmokeTrail = setupController.SmokeTrail;

        ShieldController shieldController = gameObjectPlane.AddComponent<ShieldController>();
        shieldController.Shield = setupController.Shield;

        gameObjectPlane.AddComponent<PoolUnit>();

        var controller = gameObjectPlane.AddComponent<PlaneController>();
        controller.Init();
        controller.PlaneParameters = plane;
        controller.PlayerUniqueIndex = playerUniqueIndex;
        controller.IsReflection = isReflection;
        controller.IsBot = isBot;
        controller.Team = team;
        controller.IsMine = isMyPlane;
        // Health starts full, at the plane's Health value.
        controller.CurrentHealth = plane.Health;
        controller.FlashController = flashController;
        controller.PlaneSoundController = soundController;
        controller.NewGunController = gunController;
        controller.AreBoostersEnabled = enableBoosters;

        // With boosters on, the plane starts with its speed trail already shown.
        if (enableBoosters)
        {
            controller.TrailController.EnableSpeedTrail();
        }

        // The collision controller is added first and then fetched back with GetComponent to be
        // initialized.
        gameObjectPlane.AddComponent<CollisionController>();
        gameObjectPlane.GetComponent<CollisionController>().Init();

        var movementController = gameObjectPlane.AddComponent<PlaneMovementController>();
        movementController.Init();

        // The speed trail is optional. It is spawned only when the prefab has a SpeedTrailPoint,
        // as that point's child, and its renderer is handed to the plane controller.
        if (setupController.SpeedTrailPoint != null)
        {
            var trail = Instantiate(
                (GameObject) Resources.Load("PlaneComponents/SpeedTrail", typeof(GameObject)),
                setupController.SpeedTrailPoint.transform
            );
            controller.SpeedTrailRenderer = trail.GetComponent<TrailRenderer>();
        }

        // Each ability type adds exactly one controller, wired to the setup parts it needs: gun,
        // bomb dropper, flame or laser containers, or animated part. An unlisted type throws,
        // leaving the plane half built.
        switch (plane.AbilityType)
        {
            case AbilityType.Ram:
                gameObjectPlane.AddComponent<NewRamAbilityController>().Init();
                break;
            case AbilityType.Cloud:
                gameObjectPlane.AddComponent<NewCloudController>().Init();
                break;
            case AbilityType.Bombs:
                var bombController = gameObjectPlane.AddComponent<NewBombController>();
                bombController.BombDropperTransform = setupController.BombDropper.transform;
                bombController.Init();
                break;
            case AbilityType.Rocket:
                var rocketController = gameObjectPlane.AddComponent<NewRocketController>();
                rocketController.Gun = setupController.Gun.transform;
                rocketController.Init();
                break;
            case AbilityType.BarrelRoll:
                var abilityController = gameObjectPlane.AddComponent<BarrelRollAbilityController>();
                abilityController.AnimatedPart = setupController.AnimatedPart.transform;
                abilityController.Animation = animation;
                abilityController.Init();
                break;
            case AbilityType.Flamethrower:
                var flameThrowerController = gameObjectPlane.AddComponent<NewFlameThrowerController>();
                // Every flame container contributes its transform as one gun point. The laser case
                // does the same with its own containers.
                flameThrowerController.GunTransforms.AddRange(setupController.FlameContainers.Select(l => l.transform).ToList());
                flameThrowerController.Init();
                break;
            case AbilityType.Laser:
                var laserController = gameObjectPlane.AddComponent<NewLaserController>();
                laserController.GunTransforms.AddRange(setupController.LaserContainers.Select(l => l.transform).ToList());
                laserController.Init();
                break;
            case AbilityType.KeroseneBlow:
                var keroseneController = gameObjectPlane.AddComponent<NewKeroseneBlowController>();
                keroseneController.BombTransform = setupController.BombDropper.transform;
                keroseneController.Init();
                break;
            case AbilityType.AeroGrenades:
                var aeroGrenadeController = gameObjectPlane.AddComponent<NewAeroGrenadeController>();
                aeroGrenadeController.BombDropperTransform = setupController.BombDropper.transform;
                aeroGrenadeController.Init();
                break;
            case AbilityType.FireBuff:
                var fireBuffAbilityController = gameObjectPlane.AddComponent<NewFireBuffAbilityController>();
                // The fire buff drives the setup's Walrus trail, tube flames and tube smoke.
                fireBuffAbilityController.speedTrail = setupController.WalrusSpeedTrail.GetComponent<TrailRenderer>();
                fireBuffAbilityController.tubeFlames = setupController.WalrusTubeFlames;
                fireBuffAbilityController.tubeSmoke = setupController.WalrusTubeSmoke;
                fireBuffAbilityController.Init();
                break;
            case AbilityType.GuidedMissiles:
                var guidedRocketController = gameObjectPlane.AddComponent<NewGuidedRocketController>();
                guidedRocketController.Gun = setupController.Gun.transform;
                guidedRocketController.Init();
                break;
            case AbilityType.AeroMines:
                var bombMineController = gameObjectPlane.AddComponent<NewMineController>();
                bombMineController.BombTransform = setupController.BombDropper.transform;
                bombMineController.Init();
                break;
            case AbilityType.StunCloud:
                gameObjectPlane.AddComponent<NewStunCloudController>().Init();
                break;
            default:
                throw new ArgumentOutOfRangeException("AbilityType", plane.AbilityType, null);
        }

        gunController.Init();

        // The local player's plane gets the audio listener and source registered with
        // SoundManager. It also gets manual input and a GUI started with the gun and ability clip
        // sizes, plus a network sender and a stalling controller.
        if (isMyPlane)
        {
            SoundManager.Instance.SetPlayerPlaneAudioListener(
                gameObjectPlane.AddComponent<AudioListener>(),
                gameObjectPlane.AddComponent<AudioSource>()
            );
            gameObjectPlane.AddComponent<ManualInputController>().Init();
            var guiController = gameObjectPlane.AddComponent<PlaneGuiController>();
            guiController.Init();
            guiController.SetInitialValues(plane.GunClipSize, plane.AbilityClipSize);
            gameObjectPlane.AddComponent<NetworkSender>().Init();
            gameObjectPlane.AddComponent<StallingController>().Init();
        }

        // A plane flagged as a reflection is steered by network input instead of local controls.
        if (isReflection)
        {
            gameObjectPlane.AddComponent<NetworkInputController>().Init();
        }

        if (isBot)
        {
            // The bot's tuning comes from storage by botId, and a missing entry stops the build
            // with an exception.
            BotConfig botConfig = Mediator.NetworkManager.Storage.BotsConfigs.FirstOrDefault(b => b.Id == botId);

            if (botConfig == null)
            {
                throw new Exception($"Bot config for bot {botId} was not found");
            }

            var botController = gameObjectPlane.AddComponent<planeControllers.BotControllers.BotController>();
            botController.Init();
            botController.SetBotConfig(botConfig);
            // Like the local plane, a bot sends its state over the network and gets stall
            // handling.
            gameObjectPlane.AddComponent<NetworkSender>().Init();
            gameObjectPlane.AddComponent<StallingController>().Init();
        }

        // Labels and markers go only to bots and reflections, and only on the gameplay screen, so
        // the local plane gets none.
        if (isBot || isReflection)
        {
            var gamePlayMediator = Mediator as GamePlayScreenMediator;

            if (gamePlayMediator != null)
            {
                GameObject playerLabel = Instantiate(gamePlayMediator.PlayerLabelPrefab, gamePlayMediator.CanvasTransform, false);
                GameObject planeTarget = Instantiate(gamePlayMediator.PlaneTargetPrefab, gamePlayMediator.CanvasTransform, false);

                gameObjectPlane.GetPlaneController().PlayerLabel = playerLabel.GetComponent<PlayerLabel>();
                gameObjectPlane.GetPlaneController().Marker = planeTarget.GetComponent<MarkerController>();

                // The player's match data is matched by playerUniqueIndex. With no match, the
                // label and marker exist but are left uninitialized.
                PlayerGameData playerGameData =
                    GameContext.Instance.MatchContext.GameParameters.Players.FirstOrDefault(p => p.PlayerUniqueIndex == playerUniqueIndex);

                if (playerGameData != null)
                {
                    // The enemy flag comes from the player's team as judged by the match context.
                    // Both the label and the marker receive it.
                    bool isEnemy = GameContext.Instance.MatchContext.IsEnemy(playerGameData.Team);

                    // Health is passed as both current and maximum, so the label starts at full
                    // health.
                    gameObjectPlane.GetPlaneController().PlayerLabel.Init(
                        gamePlayMediator,
                        gameObjectPlane.GetPlaneController().NameTextPointer,
                        playerGameData.NickName,
                        plane.Health,
                        plane.Health,
                        isEnemy
                    );
                    // The marker gets an empty text and follows the same name-text point as the
                    // label.
                    gameObjectPlane.GetPlaneController().Marker.Init(
                        gamePlayMediator,
                        gameObjectPlane.GetPlaneController().NameTextPointer,
                        "",
                        isEnemy, true
                    );
                }
            }
        }

        // The plane starts heading along the spawn's local +X. A spawn turned 180° about Y starts
        // flying toward world -X.
        controller.MovementController.ForceDirection(spawnTransform.right);

        return gameObjectPlane;
    }

    /// <summary>
    /// Pooled planes are keyed by ModelId as a string, so every plane sharing a model shares one
    /// pool.
    /// </summary>
    private static PoolUnit TryGetPlaneFromPool(PlayerPlane plane, Transform spawnTransform)
    {
        return PoolManager.Get(plane.ModelId.ToString(), spawnTransform.position);
    }
}
