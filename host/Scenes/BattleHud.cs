// Part of the start: what the battle screens show while the fight goes on, in place of their saved objects.
using UnityEngine;
using UnityEngine.UI;
using WarWings.BuildingsControllers;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The top panel with the round timer, the FPS and ping counters and the icons of each side's
    /// planes and hangars; the HUD's joystick, health bar and gun and ability gauges; the spawn
    /// screen's boosts; the kill feed; the name of the plane the camera follows; the spectator
    /// panel shown when the player has no planes left; the advice panel;
    /// and the templates of the labels over planes and hangars and of the flying damage numbers.
    /// </summary>
    public static class BattleHud
    {
        /// <summary>
        /// Icons enough for five enemies of three planes each.
        /// </summary>
        const int PlaneIcons = 15;
        const int HangarIcons = 3;

        public static void Build(GamePlayScreenMediator mediator, Transform canvas, Transform templates)
        {
            var top = SceneParts.Make("TopPanel", canvas).transform;
            mediator.TopPanel = top.gameObject;
            mediator.CountDownTimer = SceneParts.Text("RoundTimer", top);
            mediator.FpsCounter = SceneParts.Text("FpsCounter", top);
            mediator.PingCounter = SceneParts.Text("PingCounter", top);
            mediator.MyTeamPlanes = Icons<PlanesPanel>("MyTeamPlanes", top, PlaneIcons);
            mediator.EnemyTeamPlanes = Icons<PlanesPanel>("EnemyTeamPlanes", top, PlaneIcons);
            mediator.MyTeamHangars = Icons<BuildingsPanel>("MyTeamHangars", top, HangarIcons);
            mediator.EnemyTeamHangars = Icons<BuildingsPanel>("EnemyTeamHangars", top, HangarIcons);

            var hud = mediator.GameplayHUD.transform;
            mediator.PlayerHealthBar = SceneParts.Make<PlayerHealthBar>("PlayerHealthBar", hud);
            mediator.PlayerHealthBar.Filler = SceneParts.Make<Image>("Filler", mediator.PlayerHealthBar.transform);
            mediator.PlayerHealthBar.Health = SceneParts.Text("Health", mediator.PlayerHealthBar.transform);
            mediator.GunCapacity = SceneParts.Make<WeaponCapacity>("GunCapacity", hud);
            mediator.GunCapacity.AmmoCountText = SceneParts.Text("AmmoCount", mediator.GunCapacity.transform);
            mediator.AbilityCapacity = SceneParts.Make<AbilityCapacity>("AbilityCapacity", hud);
            mediator.AbilityCapacity.AmmoCountText = SceneParts.Text("AmmoCount", mediator.AbilityCapacity.transform);

            var boosts = SceneParts.Make<ConsumablesPanelInteractiveScript>("Boosts", mediator.SpawnGUI.transform);
            boosts.SpeedPanel = Boost("Speed", boosts.transform);
            boosts.DamagePanel = Boost("Damage", boosts.transform);
            boosts.ShieldPanel = Boost("Shield", boosts.transform);
            mediator.ConsumablesPanel = boosts;

            var feed = SceneParts.Make<KillNotificationPanel>("KillFeed", canvas);
            feed.Mediator = mediator;
            feed.NotificationList = feed.gameObject;
            var line = SceneParts.Make<KillNotification>("KillLine", templates);
            line.Action = SceneParts.Text("Action", line.transform);
            feed.NotificationLine = line.gameObject;
            mediator.KillNotificationanel = feed;

            mediator.PlaneCameraFollowingName = SceneParts.Text("FollowingName", canvas);
            mediator.NoPlanesRemainingPanel = SceneParts.Make("NoPlanesRemainingPanel", canvas);
            SceneParts.Text("Text", mediator.NoPlanesRemainingPanel.transform, "NO PLANES LEFT");
            mediator.NoPlanesRemainingPanel.SetActive(false);
            var advice = SceneParts.Make<BattleAdvicePanel>("AdvicePanel", canvas);
            advice.AdvicePanel = SceneParts.Make("Panel", advice.transform);
            advice.AdviceText = SceneParts.Text("AdviceText", advice.AdvicePanel.transform);
            advice.AdvicePanel.SetActive(false);
            advice.ShowTime = 3;
            mediator.AdvicePanel = advice;

            var label = SceneParts.Make<PlayerLabel>("PlayerLabel", templates);
            label.NickNameText = SceneParts.Text("NickName", label.transform);
            mediator.PlayerLabelPrefab = label.gameObject;
            mediator.PlaneTargetPrefab = Marker("PlaneTarget", templates);
            mediator.BombTargetPrefab = Marker("BombTarget", templates);
            mediator.BuildingLabelPrefab = SceneParts.Make<BuildingLabel>("BuildingLabel", templates).gameObject;
        }

        /// <summary>
        /// A row of icons, each an object whose first child has the image the panel turns off.
        /// </summary>
        static T Icons<T>(string name, Transform parent, int count) where T : Component
        {
            var panel = SceneParts.Make<T>(name, parent);
            for (int i = 1; i <= count; i++)
                SceneParts.Make<Image>("Image", SceneParts.Make("Icon" + i, panel.transform).transform);
            return panel;
        }

        static SpawnBoostItem Boost(string name, Transform parent)
        {
            var boost = SceneParts.Make<SpawnBoostItem>(name, parent);
            boost.Quantity = SceneParts.Text("Quantity", boost.transform);
            boost.CheckImage = SceneParts.Make("CheckImage", boost.transform);
            boost.LockImage = SceneParts.Make("LockImage", boost.transform);
            return boost;
        }

        static GameObject Marker(string name, Transform templates)
        {
            var marker = SceneParts.Make<MarkerController>(name, templates);
            marker.Label = SceneParts.Text("Label", marker.transform);
            return marker.gameObject;
        }
    }
}
