// Part of the start: what the match set-up scenes share, in place of their saved rows.
using UnityEngine;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// Rows are copied from templates kept under an inactive "Templates" object, so that only the
    /// copies are live.
    /// </summary>
    public static class MatchParts
    {
        /// <summary>
        /// A plane tile of the squad grids, with its name, class letter and repair countdown.
        /// </summary>
        public static GameObject PlaneItem(Transform templates)
        {
            var item = SceneParts.Make<PlanesCollectionItem>("PlaneItem", templates);
            item.PlaneName = SceneParts.Text("PlaneName", item.transform);
            item.ClassName = SceneParts.Text("ClassName", item.transform);
            item.DisabledBackground = SceneParts.Make("DisabledBackground", item.transform);
            item.RepairingPanel = SceneParts.Make("RepairingPanel", item.transform);
            item.TimerText = SceneParts.Text("TimerText", item.RepairingPanel.transform);
            return item.gameObject;
        }

        /// <summary>
        /// A selected-plane slot and an empty slot of the squad strips, each with a label that
        /// tells them apart.
        /// </summary>
        public static (GameObject Selected, GameObject Empty) Slots(Transform templates)
        {
            var selected = SceneParts.Make<SelectedPlanes>("SelectedPlane", templates);
            selected.PlaneImageObject = SceneParts.Make("PlaneImage", selected.transform, typeof(UnityEngine.UI.Image), typeof(SelectedPlaneItem));
            SceneParts.Text("Label", selected.transform, "PLANE");
            var empty = SceneParts.Make("EmptySlot", templates);
            SceneParts.Text("Label", empty.transform, "EMPTY");
            return (selected.gameObject, empty);
        }
    }
}
