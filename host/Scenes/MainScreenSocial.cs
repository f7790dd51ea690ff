// Part of the start: the MainScreen's social objects (renaming, friends, mail, notifications, squad, chat, rating).
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// Build makes the mediator's objects outside the panel controller; each other method makes a
    /// panel for the Panels array, with the template of the rows it instantiates.
    /// </summary>
    public static class MainScreenSocial
    {
        /// <summary>
        /// Everything here is made directly under the canvas and uses no panel controller, so
        /// MainScreenScene can call it before the Panels array exists. Of the objects made here,
        /// only the fireteam panel is left visible.
        /// </summary>
        public static void Build(MainMenuMediator mediator, Transform canvas)
        {
            mediator.ChangeNamePanel = SceneParts.Make("ChangeNamePanel", canvas);
            mediator.ChangeNameInput = SceneParts.Make<InputField>("ChangeNameInput", mediator.ChangeNamePanel.transform);
            mediator.ChangeNameError = SceneParts.Text("ChangeNameError", mediator.ChangeNamePanel.transform);
            // The panel is hidden after its input and error text exist as children, so they start
            // hidden with it.
            mediator.ChangeNamePanel.SetActive(false);

            // These use this file's own Info, not SceneParts.Info, so each box gets its fixed text
            // and starts hidden.
            mediator.EnterPlayerIDError = Info("EnterPlayerIDError", canvas, "Enter the player's ID");
            mediator.FriendRequestSended = Info("FriendRequestSended", canvas, "Friend request sent");

            var notifications = SceneParts.Make<NotificationPanelScript>("NotificationsPanel", canvas);
            notifications.Mediator = mediator;
            notifications.NotificationList = SceneParts.Make("NotificationList", notifications.transform);
            // The notification row is a bare Text template, and the panel keeps its GameObject.
            notifications.NotificationLine = Template<Text>("NotificationLine", notifications.transform).gameObject;
            notifications.gameObject.SetActive(false);
            // The mediator holds the notifications panel as a GameObject, not as its
            // NotificationPanelScript.
            mediator.NotificationsPanel = notifications.gameObject;

            // The invite banner gets only a nickname text and is hidden at start.
            mediator.LastFireteamInvite = SceneParts.Make<LastFireteamInviteScript>("LastFireteamInvite", canvas);
            mediator.LastFireteamInvite.PlayerNickname = SceneParts.Text("PlayerNickname", mediator.LastFireteamInvite.transform);
            mediator.LastFireteamInvite.gameObject.SetActive(false);

            // The fireteam panel stays active; each of its slots hides only its own member panel.
            mediator.FireteamPanel = SceneParts.Make<FireteamPanelScript>("FireteamPanel", canvas);
            mediator.FireteamPanel.LeaveFireteamButton = SceneParts.Make<Button>("LeaveFireteamButton", mediator.FireteamPanel.transform);
            mediator.FireteamPanel.NewMessagesImage = SceneParts.Make<Image>("NewMessagesImage", mediator.FireteamPanel.transform);
            // Both slots are built by Slot with the same child names and are told apart only by
            // Slot1 and Slot2.
            mediator.FireteamPanel.Slot1 = Slot("Slot1", mediator.FireteamPanel.transform);
            mediator.FireteamPanel.Slot2 = Slot("Slot2", mediator.FireteamPanel.transform);
        }

        /// <summary>
        /// Builds the panel through SceneParts.Panel with its MyPanelType, then a row template
        /// under the panel's Templates holder.
        /// </summary>
        public static MyPanel FriendsPanel(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<FriendsPanelScript>(mediator, MyPanelType.FriendsPanel);
            panel.Input = SceneParts.Make<InputField>("Input", panel.transform);
            panel.FriendListPanel = SceneParts.Make("FriendList", panel.transform);
            // Each friend row has four texts and a ToFTButton; the panel keeps the row's
            // GameObject.
            var line = Template<FriendListLineScript>("FriendListLine", panel.transform);
            line.NickName = SceneParts.Text("NickName", line.transform);
            line.Rating = SceneParts.Text("Rating", line.transform);
            line.Level = SceneParts.Text("Level", line.transform);
            line.Status = SceneParts.Text("Status", line.transform);
            line.ToFTButton = SceneParts.Make<Button>("ToFTButton", line.transform);
            panel.FriendListLine = line.gameObject;
            return panel;
        }

        public static MyPanel MailPanel(MainMenuMediator mediator)
        {
            // The mail row has a message text, a CreateOnText and two buttons, each with its own
            // caption text.
            var panel = SceneParts.Panel<MailPanelScript>(mediator, MyPanelType.MailPanel);
            panel.MailListPanel = SceneParts.Make("MailList", panel.transform);
            var line = Template<MailListLineScript>("MailListLine", panel.transform);
            line.MessageText = SceneParts.Text("MessageText", line.transform);
            line.CreateOnText = SceneParts.Text("CreateOnText", line.transform);
            line.Button1 = SceneParts.Make<Button>("Button1", line.transform);
            line.Button1Text = SceneParts.Text("Text", line.Button1.transform);
            // Button2 is made with Button and Image named as types and then fetched with
            // GetComponent, while Button1 comes from Make<Button>. Both buttons get a child text
            // named "Text".
            line.Button2 = SceneParts.Make("Button2", line.transform, typeof(Button), typeof(Image)).GetComponent<Button>();
            line.Button2Text = SceneParts.Text("Text", line.Button2.transform);
            panel.MailListLine = line.gameObject;
            return panel;
        }

        public static MyPanel ChatPanel(MainMenuMediator mediator)
        {
            var panel = SceneParts.Panel<ChatPanelScript>(mediator, MyPanelType.ChatPanel);
            panel.Content = SceneParts.Make("Content", panel.transform);
            panel.Input = SceneParts.Make<InputField>("Input", panel.transform);
            var item = Template<ChatItemScript>("ChatItem", panel.transform);
            item.PlayerName = SceneParts.Text("PlayerName", item.transform);
            item.Time = SceneParts.Text("Time", item.transform);
            item.Message = SceneParts.Text("Message", item.transform);
            // The panel receives the chat row's GameObject, not its ChatItemScript.
            panel.ChatItem = item.gameObject;
            return panel;
        }

        public static MyPanel RatingsPanel(MainMenuMediator mediator)
        {
            // The panel type here is PlayersRating, while the script is PlayerRatingsPanelScript.
            var panel = SceneParts.Panel<PlayerRatingsPanelScript>(mediator, MyPanelType.PlayersRating);
            panel.Content = SceneParts.Make("Content", panel.transform);
            var line = Template<PlayerRatingLine>("PlayerRatingLine", panel.transform);
            line.PlaceText = SceneParts.Text("PlaceText", line.transform);
            line.NameText = SceneParts.Text("NameText", line.transform);
            line.LevelText = SceneParts.Text("LevelText", line.transform);
            line.RatingText = SceneParts.Text("RatingText", line.transform);
            panel.PlayerRatingLine = line.gameObject;
            return panel;
        }

        /// <summary>
        /// A message box, hidden until shown, whose text the scene sets.
        /// </summary>
        static InfoPanel Info(string name, Transform canvas, string text)
        {
            var info = SceneParts.Make<InfoPanel>(name, canvas);
            info.TextOnPanel = SceneParts.Text("Text", info.transform, text);
            // PanelObject is the info panel's own object, so hiding PanelObject hides the whole
            // box, text included.
            info.PanelObject = info.gameObject;
            info.gameObject.SetActive(false);
            return info;
        }

        /// <summary>
        /// A member's slot: the member's panel, hidden while empty, and the add text.
        /// </summary>
        static FireteamSlotScript Slot(string name, Transform parent)
        {
            // The slot object carries the script; PlayerPanel groups the nickname, level and ready
            // image so that one SetActive covers all three.
            var slot = SceneParts.Make<FireteamSlotScript>(name, parent);
            slot.PlayerPanel = SceneParts.Make("PlayerPanel", slot.transform);
            slot.NicknameText = SceneParts.Text("NicknameText", slot.PlayerPanel.transform);
            slot.LevelText = SceneParts.Text("LevelText", slot.PlayerPanel.transform);
            slot.ReadyImage = SceneParts.Make<Image>("ReadyImage", slot.PlayerPanel.transform);
            // Hidden only after its three children exist, so they start hidden with it.
            slot.PlayerPanel.SetActive(false);
            // AddText's object carries both Text and Button, so the "+" itself is the clickable
            // part; GetComponent picks out the Text.
            slot.AddText = SceneParts.Make("AddText", slot.transform, typeof(Text), typeof(Button)).GetComponent<Text>();
            slot.AddText.text = "+";
            return slot;
        }

        /// <summary>
        /// A row template in an inactive holder under parent: it never lives, its copies do where
        /// the code puts them.
        /// </summary>
        static T Template<T>(string name, Transform parent) where T : Component
        {
            // Returns the component, so callers fill its fields and then hand .gameObject to the
            // panel's template field.
            return SceneParts.Make<T>(name, SceneParts.Templates(parent));
        }
    }
}
