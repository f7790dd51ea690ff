// Part of the start: the AppStart scene (loading screen and connection steps).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controllers;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    public static class AppStartScene
    {
        public static void Build()
        {
            // The mediator is made first because each later UI object is assigned to one of its
            // fields.
            var mediator = SceneParts.Mediator<AppStartMediator, AppStartController>("Mediator");
            var canvas = SceneParts.Make("Canvas", null).transform;
            mediator.StatusText = SceneParts.Text("StatusText", canvas);
            // Only this text and the update panel's two texts get fixed wording here.
            mediator.ReconnectingText = SceneParts.Text("ReconnectingText", canvas, "RECONNECTING...");
            mediator.VersionText = SceneParts.Text("VersionText", canvas);
            mediator.Stars = new List<Image>();
            var stars = SceneParts.Make("Stars", canvas).transform;
            // Names run Star1 to Star7 while list indexes run 0 to 6, so Stars[0] is Star1.
            for (int i = 1; i <= 7; i++)
                mediator.Stars.Add(SceneParts.Make<Image>("Star" + i, stars));
            mediator.UpdateGamePanel = SceneParts.Make("UpdateGamePanel", canvas);
            SceneParts.Text("Message", mediator.UpdateGamePanel.transform, "A NEW VERSION IS AVAILABLE");
            SceneParts.Text("Text", SceneParts.Make<Button>("UpdateButton", mediator.UpdateGamePanel.transform).transform, "UPDATE");

            var sound = SceneParts.Make<SoundManager>("SoundManager");
            // The tag is set right after creation so that lookups by tag find the sound manager
            // and, below, its two audio sources.
            sound.gameObject.tag = "SoundManager";
            // Each list holds one clip; Resources.Load returns null when nothing exists at that
            // path.
            sound.MenuTracks = new List<AudioClip> { Resources.Load<AudioClip>("music/menu") };
            sound.BattleTracks = new List<AudioClip> { Resources.Load<AudioClip>("music/battle") };
            SceneParts.Make("MusicAudioSource", sound.transform, typeof(AudioSource)).tag = "MusicAudioSource";
            SceneParts.Make("UIAudioSource", sound.transform, typeof(AudioSource)).tag = "UIAudioSource";

            // Tagging the camera MainCamera is what makes Unity's Camera.main return it.
            SceneParts.Make("Main Camera", null, typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
        }
    }
}
