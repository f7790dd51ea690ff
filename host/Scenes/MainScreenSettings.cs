// Part of the start: the MainScreen's settings and rate-us panels.
using System.Collections.Generic;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The panels' objects that their handlers use. Titles and labels carry Localized keys, so the
    /// mediator translates them on every language change.
    /// </summary>
    public static class MainScreenSettings
    {
        /// <summary>
        /// Sound and effects toggles, the locale stepper with a row per language (Russian first),
        /// and the credits panel, closed.
        /// </summary>
        public static MyPanel Settings(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<SettingsPanelScript>(mediator, MyPanelType.SettingsPanel);
            Localized(mediator, "Title", panel.transform, "settings");
            Toggle(mediator, "Sound", panel.transform, "sound", "settings_sound");
            Toggle(mediator, "Fx", panel.transform, "fx", "settings_fx");

            Localized(mediator, "LanguageLabel", panel.transform, "settings_language");
            panel.Languages = SceneParts.Make<LanguagePanel>("Languages", panel.transform);
            panel.Languages.LocaleText = SceneParts.Text("LocaleText", panel.transform);
            foreach (var locale in new[] { Locales.Russian, Locales.English })
            {
                var row = SceneParts.Make<LanguageLineItem>(locale.ToString(), panel.Languages.transform);
                row.FlagImage = SceneParts.Make<Image>("Flag", row.transform);
                row.LanguageName = SceneParts.Text("Name", row.transform);
                row.CheckImage = SceneParts.Make<Image>("Check", row.transform);
            }

            panel.CreditsPanel = SceneParts.Make("CreditsPanel", panel.transform);
            Localized(mediator, "Title", panel.CreditsPanel.transform, "credits");
            panel.CreditsPanel.SetActive(false);
            return panel;
        }

        /// <summary>
        /// Five star images; the panel opens on the third B-or-better rank in a row.
        /// </summary>
        public static MyPanel RateUs(MainMenuMediator mediator)
        {
            mediator.RateBCountToShowRateUs = 3;
            var panel = SceneParts.Panel<RateUsPanel>(mediator, MyPanelType.RateUsPanel);
            Localized(mediator, "Title", panel.transform, "rate_us");
            panel.StarImages = new List<Image>();
            for (int i = 1; i <= 5; i++)
                panel.StarImages.Add(SceneParts.Make<Image>("Star" + i, panel.transform));
            return panel;
        }

        static void Toggle(MainMenuMediator mediator, string name, Transform parent, string property, string labelKey)
        {
            var toggle = SceneParts.Make<SinglePrpertyScript>(name, parent);
            toggle.PropertyName = property;
            Localized(mediator, "Label", toggle.transform, labelKey);
            toggle.PropertyText = SceneParts.Text("Value", toggle.transform);
        }

        static void Localized(MainMenuMediator mediator, string name, Transform parent, string key)
        {
            var text = SceneParts.Text(name, parent);
            text.gameObject.AddComponent<Localized>().LocKey = key;
            mediator.ForLocalize ??= new List<Localized>();
            mediator.AddLocalized(text.gameObject);
        }
    }
}
