// Part of the start: the map scenes ("desert", "desertdm") in place of the modelled levels.
using UnityEngine;
using WarWings.CameraControllers;
using WarWings.Levels;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The field the battle screens find by name: three spawn points a team, team A's on the left
    /// and team B's on the right, 30 to 50 units up; each team's hangar point on the ground; the
    /// terminator at the bottom; the battle camera, tagged MainCamera for the labels that follow
    /// objects on screen, 100 units in front of the plane it follows; the stalling border, the
    /// level borders and a cloud. Its ControlsLoader adds the screen of the match's mode.
    /// </summary>
    public static class MapScene
    {
        /// <summary>
        /// The maps of the data set, which the lobby loads by name.
        /// </summary>
        public static readonly string[] Names = { MapNames.Desert, MapNames.DesertDm };

        public static void Build()
        {
            for (int i = 1; i <= 3; i++)
            {
                SceneParts.Point("teamASP" + i, null, -60, 20 + 10 * i);
                SceneParts.Point("teamBSP" + i, null, 60, 20 + 10 * i);
            }
            SceneParts.Point("HangarsTeamA", null, -100, 0);
            SceneParts.Point("HangarsTeamB", null, 100, 0);
            SceneParts.Point("bottomTerminator", null, 0, 0);
            var camera = SceneParts.Make("planeMainCamera", null, typeof(Camera), typeof(CameraController), typeof(CloudMover), typeof(AudioListener));
            camera.tag = "MainCamera";
            camera.GetComponent<CameraController>().positionOffset = new Vector3(0, 0, -100);
            SceneParts.Make<StallingBorderController>("StallingBorder");

            var borders = SceneParts.Make<LevelBorders>("LevelBorders");
            borders.leftBorderObject = SceneParts.Point("Left", borders.transform, -150, 0);
            borders.rightBorderObject = SceneParts.Point("Right", borders.transform, 150, 0);
            borders.topBorderObject = SceneParts.Point("Top", borders.transform, 0, 150);
            borders.bottomBorderObject = SceneParts.Point("Bottom", borders.transform, 0, 0);
            borders.stallingAltitudeObject = SceneParts.Point("StallingAltitude", borders.transform, 0, 100);

            SceneParts.Make("Cloud", null).tag = "Cloud";
            SceneParts.Make<ControlsLoader>("ControlsLoader");
        }
    }
}
