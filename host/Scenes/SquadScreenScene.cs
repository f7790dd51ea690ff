// Part of the start: the SquadScreen scene (the older squad picker, reached only by loading it).
using UnityEngine.UI;
using WarWings.Controllers;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The grid of the repaired planes, the strip of the three that may be picked, the go button
    /// and the message that fewer were picked.
    /// </summary>
    public static class SquadScreenScene
    {
        public static void Build()
        {
            var mediator = SceneParts.Mediator<SquadScreenMediator, SquadScreenController>("Mediator");
            mediator.GetComponent<SquadScreenController>().MaxPlanesSelect = 3;
            var canvas = SceneParts.Make("Canvas", null).transform;
            mediator.PlayerPlanesCollection = SceneParts.Make("PlayerPlanes", canvas);
            mediator.SelectedPlanesCollection = SceneParts.Make("SelectedPlanes", canvas);
            mediator.ButtonGo = SceneParts.Make<Button>("ButtonGo", canvas);
            mediator.BUttonGoText = SceneParts.Text("Text", mediator.ButtonGo.transform);
            mediator.BadPlanesCount = SceneParts.Info("BadPlanesCount", canvas, true);
            mediator.BadPlanesCount.TextOnPanel.text = "SELECT 3 PLANES";

            var templates = SceneParts.Templates(canvas);
            mediator.PlayerPlanesCollectionItem = MatchParts.PlaneItem(templates);
            (mediator.SelectedPlanesCollectionItem, mediator.EmptyPlaneSlot) = MatchParts.Slots(templates);
        }
    }
}
