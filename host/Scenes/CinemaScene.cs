// Part of the start: the Cinema scene (the bomb-drop intro cutscene), which no code loads: `scene Cinema`.
using UnityEngine;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The cutscene's plane, bomb, cachalot, camera and its paths, the explosion, the logos and
    /// the four speech panels, those shown later hidden. The engine stand-in has no gravity, so the
    /// plane flies at the bomb's freeze height: the dropped bomb hangs where it appears, and the
    /// cachalot comes in along x to set it off. The bomb waits above until then.
    /// </summary>
    public static class CinemaScene
    {
        public static void Build()
        {
            var cinema = SceneParts.Make<CinemaController>("Cinema");
            cinema.DelayBeforeDialog = 1;
            cinema.SayTime = 1;
            cinema.SecondsBeforeBombSpawn = 1;
            cinema.SlowMoFactor = 0.2f;
            cinema.FreezeBombHeight = 18;

            cinema.Plane = SceneParts.Make("Plane", null);
            cinema.Plane.transform.position = new Vector3(0, 20, 0);
            cinema.Bomb = SceneParts.Make("Bomb", null, typeof(Rigidbody));
            cinema.Bomb.transform.position = new Vector3(0, 500, 0);
            cinema.BombMesh = SceneParts.Make("BombMesh", cinema.Bomb.transform);
            cinema.BombAnimator = cinema.BombMesh.AddComponent<Animator>();
            cinema.Bomb.SetActive(false);
            cinema.Cachalot = SceneParts.Hidden("Cachalot", null);
            cinema.Explosion = SceneParts.Hidden("Explosion", null);
            cinema.Camera = SceneParts.Make<Camera>("Camera");
            cinema.FirstPath = SceneParts.Hidden("FirstPath", null);
            cinema.SecondPath = SceneParts.Make("SecondPath", null);
            cinema.LanbeTecStudioLogo = SceneParts.Hidden("StudioLogo", null);
            cinema.LanbeTecStudioText = SceneParts.Hidden("StudioText", null);
            cinema.LanbeTecStudioText.AddComponent<TextMesh>();
            cinema.Logo = SceneParts.Hidden("Logo", null);

            var canvas = SceneParts.Make("Canvas", null).transform;
            cinema.Scum1Panel = SceneParts.Hidden("Scum1Panel", canvas);
            cinema.Scum1Text = SceneParts.Text("Text", cinema.Scum1Panel.transform);
            cinema.Scum2Panel = SceneParts.Hidden("Scum2Panel", canvas);
            cinema.Scum2Text = SceneParts.Text("Text", cinema.Scum2Panel.transform);
            cinema.BottomPanel1 = SceneParts.Hidden("BottomPanel1", canvas);
            cinema.BottomText1 = SceneParts.Text("Text", cinema.BottomPanel1.transform);
            cinema.BottomPanel2 = SceneParts.Hidden("BottomPanel2", canvas);
            cinema.BottomText2 = SceneParts.Text("Text", cinema.BottomPanel2.transform);
        }
    }
}
