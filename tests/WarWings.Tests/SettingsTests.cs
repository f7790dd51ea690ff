/*
 * Drives the hangar through GameStart to check the settings panel, language switching, credits,
 * the spin wheel and the rate-us popup. Each test opens the hangar, calls UI methods by name with
 * Tap, then reads _game.Screen() or _game.Printed. Screen is a dump with one "path: text" line per
 * element, and Printed holds output such as OpenURL lines. Settings live in the GameContext
 * singleton and in PlayerPrefs, so Dispose restores the defaults and clears the subscriber list.
 * ReloadHangar loads the main scene again, so conditions checked when the hangar loads, like those
 * of the rate-us popup, are read afresh.
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;
using Xunit;
using Object = UnityEngine.Object;

namespace WarWings.Tests
{
    /// <summary>
    /// The hangar's settings jobs from the start: sound and effects (J36), language (J37), rate the
    /// game (J39), credits and feedback (J40) and the spin wheel (J35); then the settings kept in
    /// PlayerPrefs, the toggles of an unloaded hangar left out of a language change, and the rate-us
    /// conditions.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Prefix of the settings panel's lines in the Screen dump; the asserts append a child
        /// path, its text and the newline.
        /// </summary>
        private const string Settings = "Canvas/Panels/SettingsPanel/";
        /// <summary>
        /// The full dump line, newline included, so only the popup's title line matches.
        /// </summary>
        private const string RateUsTitle = "Canvas/Panels/RateUsPanel/Title: Rate the game\n";
        /// <summary>
        /// Printed lines as logged for OpenURL; the asserts add the newline so the whole line must
        /// match.
        /// </summary>
        private const string StoreAddress = "OpenURL: market://details?id=com.example.metalsky";
        private const string FeedbackAddress = "OpenURL: https://feedback.example/forms/metalsky/viewform";

        private readonly GameStart _game = new GameStart();

        /// <summary>
        /// The context outlives the test: its settings go back to the defaults, and the handlers
        /// this test's objects subscribed go with the objects.
        /// </summary>
        public void Dispose()
        {
            GameContext.Instance.ChangeProperty("locale", Locales.English);
            GameContext.Instance.ChangeProperty("sound", true);
            GameContext.Instance.ChangeProperty("fx", true);
            // The game is disposed before the subscriber list is cleared.
            _game.Dispose();
            GameContext.Instance.SettingsPropertyChanged.Clear();
        }

        [Fact]
        public void SoundAndFx_FlipTheirLabels_TheMusicStops_AndPrefsKeepThemInverted()
        {
            _game.OpenHangar();
            _game.Tap("MainMenuController.onSettingsClicked");
            var music = GameObject.Find("MusicAudioSource").GetComponent<AudioSource>();
            // Sound starts On with the music playing; the toggles below flip both together.
            Assert.Contains(Settings + "Sound/Value: On\n", _game.Screen());
            Assert.True(music.isPlaying);

            _game.Tap("SinglePrpertyScript.OnClicked");
            string screen = _game.Screen();
            Assert.Contains(Settings + "Sound/Value: Off\n", screen);
            Assert.Contains(Settings + "Fx/Value: On\n", screen);
            Assert.False(music.isPlaying);
            // The stored value is inverted: sound is now off and PlayerPrefs holds 1, and turning
            // it back on below stores 0.
            Assert.Equal(1, PlayerPrefs.GetInt("sound"));

            // The second toggle's button; tap reaches only the first.
            GameObject.Find("Fx").GetComponent<SinglePrpertyScript>().OnClicked();
            // Fx turns Off on its own; Sound's state is left as it was.
            Assert.Contains(Settings + "Fx/Value: Off\n", _game.Screen());
            Assert.Equal(1, PlayerPrefs.GetInt("fx"));

            // Tap reaches the first toggle again, Sound, which turns the music back on.
            _game.Tap("SinglePrpertyScript.OnClicked");
            Assert.Contains(Settings + "Sound/Value: On\n", _game.Screen());
            Assert.True(music.isPlaying);
            Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        }

        [Fact]
        public void Language_RetranslatesTheTexts_AndIsStoredAsALocaleName()
        {
            _game.OpenHangar();
            // The stepper's list is made on every open; it must still end at English.
            _game.Tap("MainMenuController.onSettingsClicked");
            _game.Tap("MainMenuController.onSettingsClicked");
            // Right from the list built by the last opening lands on English.
            _game.Tap("LanguagePanel.RightClicked");
            Assert.Contains(Settings + "LocaleText: English\n", _game.Screen());

            // Left switches to Russian, and the open panel's title, labels and values are
            // translated again in place without reopening.
            _game.Tap("LanguagePanel.LeftClicked");
            string screen = _game.Screen();
            Assert.Contains(Settings + "Title: Настройки\n", screen);
            Assert.Contains(Settings + "Sound/Label: Музыка\n", screen);
            Assert.Contains(Settings + "Sound/Value: Вкл\n", screen);
            Assert.Contains(Settings + "LocaleText: Russian\n", screen);
            // As the context reads it back when the game starts again.
            Assert.Equal(Locales.Russian, Enum.Parse<Locales>(PlayerPrefs.GetString("locale")));

            // Right returns to English, and the title follows at once.
            _game.Tap("LanguagePanel.RightClicked");
            Assert.Contains(Settings + "Title: Settings\n", _game.Screen());

            // The first row is Russian's.
            _game.Tap("LanguageLineItem.OnClick");
            // Choosing the row changes the language just as the stepper does, and it stores the
            // same locale name.
            Assert.Contains(Settings + "Fx/Label: Эффекты\n", _game.Screen());
            Assert.Equal(Locales.Russian, Enum.Parse<Locales>(PlayerPrefs.GetString("locale")));

            // Back to English by the stepper: the rows follow it when the settings open again.
            _game.Tap("LanguagePanel.RightClicked");
            _game.Tap("MainMenuController.onSettingsClicked");
            // After the stepper moved back to English and the panel reopened, this row switches to
            // Russian again.
            _game.Tap("LanguageLineItem#1.OnClick");
            Assert.Contains(Settings + "Title: Настройки\n", _game.Screen());
        }

        [Fact]
        public void Language_ChangedInALaterHangar_LeavesTheTogglesOfAnUnloadedOne()
        {
            _game.OpenHangar();
            _game.Tap("MainMenuController.onSettingsClicked");
            // The Sound label of the first hangar; after the trip to the lobby and back, this Text
            // belongs to a hangar that has been unloaded.
            Text oldLabel = Object.FindObjectOfType<SinglePrpertyScript>().PropertyText;
            // Go, pick two planes and go on to the squad, which reaches the lobby; Back then
            // returns to MainScreen.
            _game.Tap("MainMenuController.onGoClicked");
            _game.Tap("PlanesCollectionItem#1.OnClick");
            _game.Tap("PlanesCollectionItem#2.OnClick");
            _game.Tap("SquadPanelScript.OnGoClick");
            _game.Tap("LobbyScreenController.OnBackClick");
            // The wait is capped at 5 seconds, and the test fails if the main scene has not
            // returned by then.
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 5));

            _game.Tap("MainMenuController.onSettingsClicked");
            _game.Tap("LanguagePanel.LeftClicked");

            Assert.Contains(Settings + "Sound/Value: Вкл\n", _game.Screen());
            // The new hangar shows the Russian value, while the old label still reads On, so the
            // change did not reach the unloaded hangar's toggle.
            Assert.Equal("On", oldLabel.text);
        }

        [Fact]
        public void Credits_OpenAndClose_AndFeedbackOpensTheForm()
        {
            _game.OpenHangar();
            _game.Tap("MainMenuController.onSettingsClicked");

            _game.Tap("SettingsPanelScript.OpenCredits");
            // Credits open as a child of the settings panel and carry their own title line.
            Assert.Contains(Settings + "CreditsPanel/Title: Credits\n", _game.Screen());
            _game.Tap("SettingsPanelScript.CloseCredits");
            Assert.DoesNotContain("CreditsPanel", _game.Screen());

            _game.Tap("SettingsPanelScript.OpenFeedbackForm");
            Assert.Contains("OpenURL: https://docs.google.com/forms/d/e/FEEDBACK_FORM_ID/viewform\n", _game.Printed);
        }

        [Fact]
        public void SpinWheel_OpensAndCloses_WithItsButtonKeptDisabled()
        {
            _game.OpenHangar();
            var panels = Object.FindObjectOfType<PanelController>();

            _game.Tap("MainMenuController.onSpinClicked");
            // The panel is opened by calling onSpinClicked directly, so it opens even though its
            // button is disabled.
            Assert.True(panels.IsOpen(MyPanelType.SpinPanel));
            _game.Tap("PanelController.ClosePanel SpinPanel");
            Assert.False(panels.IsOpen(MyPanelType.SpinPanel));
            // Closing the spin panel leaves the main panel open.
            Assert.True(panels.IsOpen(MyPanelType.MainPanel));

            Assert.False(Object.FindObjectOfType<MainMenuMediator>().SpinButton.interactable);
            // Any exception logged during the open or the close would show in Printed as
            // "Exception: ".
            Assert.DoesNotContain("Exception: ", _game.Printed);
        }

        [Fact]
        public void RateUs_OpensAtTheThirdBRank_AndFewStarsOpenTheFeedbackForm_Once()
        {
            // All three conditions are set before the hangar opens, because they are read on load:
            // level 3 on the server's player, RanksBCount 3, and last rank B.
            _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.Level = 3;
            PlayerPrefs.SetInt("RanksBCount", 3);
            PlayerPrefs.SetInt("LastReceivedRank", (int)Rank.B);
            _game.OpenHangar();
            Assert.Contains(RateUsTitle, _game.Screen());

            _game.Tap("RateUsPanel.Star2Click");
            var stars = Object.FindObjectOfType<RateUsPanel>().StarImages;
            // Star 2 lights the first two of the five stars and leaves the rest dark.
            Assert.Equal(new[] { true, true, false, false, false }, stars.ConvertAll(s => s.enabled));
            // A low rating sends the player to the feedback form and closes the popup; four stars,
            // in the next test, goes to the store.
            _game.Tap("RateUsPanel.SubmitClick");
            Assert.Contains(FeedbackAddress + "\n", _game.Printed);
            Assert.DoesNotContain(RateUsTitle, _game.Screen());

            ReloadHangar();
            // Once submitted, the popup stays away on the next load even though the conditions
            // still hold.
            Assert.DoesNotContain(RateUsTitle, _game.Screen());
        }

        [Fact]
        public void RateUs_NeedsTheLevel_ExactlyTheCount_ARankOfBOrBetter_AndComesBackAfterClose()
        {
            PlayerPrefs.SetInt("RanksBCount", 3);
            PlayerPrefs.SetInt("LastReceivedRank", (int)Rank.B);
            _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player.Level = 2;
            _game.OpenHangar();
            // Level 2 keeps the popup hidden although the count and the rank are met.
            Assert.DoesNotContain(RateUsTitle, _game.Screen());

            // As a level-up leaves it.
            GameContext.Instance.Player.Level = 3;
            // The level is set on the context, not on the server record, and a reload shows the
            // popup, so the check reads the context's player.
            ReloadHangar();
            Assert.Contains(RateUsTitle, _game.Screen());

            // Closing starts the count again.
            _game.Tap("RateUsPanel.CloseClick");
            // Closing resets the count to 0, so the next load fails the count condition.
            Assert.Equal(0, PlayerPrefs.GetInt("RanksBCount"));
            ReloadHangar();
            Assert.DoesNotContain(RateUsTitle, _game.Screen());

            // 4 also hides it: the count must equal 3, not merely reach it.
            PlayerPrefs.SetInt("RanksBCount", 4);
            ReloadHangar();
            Assert.DoesNotContain(RateUsTitle, _game.Screen());

            PlayerPrefs.SetInt("RanksBCount", 3);
            // Rank C fails the rank condition even with the count back at 3.
            PlayerPrefs.SetInt("LastReceivedRank", (int)Rank.C);
            ReloadHangar();
            Assert.DoesNotContain(RateUsTitle, _game.Screen());

            // Rank S passes, so S counts as B or better.
            PlayerPrefs.SetInt("LastReceivedRank", (int)Rank.S);
            ReloadHangar();
            Assert.Contains(RateUsTitle, _game.Screen());
            _game.Tap("RateUsPanel.Star4Click");
            _game.Tap("RateUsPanel.SubmitClick");
            // Four stars opens the store page instead of the feedback form, and RateUsWasShown is
            // stored as 1.
            Assert.Contains(StoreAddress + "\n", _game.Printed);
            Assert.Equal(1, PlayerPrefs.GetInt("RateUsWasShown"));
        }

        private void ReloadHangar()
        {
            // One frame after the scene command lets the new hangar run its start code before
            // Screen is read.
            _game.Runner.Execute("scene MainScreen");
            _game.Runner.RunFrame();
        }
    }
}
