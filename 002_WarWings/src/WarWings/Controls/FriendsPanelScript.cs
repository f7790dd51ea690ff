/*
 * Lists the player's friends and sends friend requests by numeric player ID. OpenPanel shows the
 * panel, asks the server for the friend list and sends an analytics event. GetFriendsCallback is
 * passed in both callback positions of SendToServer. It stores the returned friend IDs in the
 * shared GameContext and rebuilds one FriendListLine row per friend. FindPlayersClick checks that
 * the input parses as an integer, then sends a FriendRequest from the current player and clears
 * the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Helpers;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Stats;

namespace WarWings.Controls
{
    public class FriendsPanelScript : MyPanel
    {
        public InputField Input;

        public GameObject FriendListPanel;
        public GameObject FriendListLine;

        private void GetFriendsCallback(MsOperationResponse response)
        {
            // A failed response is only logged. The code then reads resp.Friends the same way as
            // for a successful one.
            GetFriendsResponse resp = response as GetFriendsResponse;
            if (!resp.Success)
                MyLogger.LogError($"GetFriendsResponse error: {resp.Message}");
            // FriedsIds keeps only the Id of each returned friend, in the order the server sent
            // them. It is replaced as a whole on every refresh.
            GameContext.Instance.FriedsIds = resp.Friends.Select(f => f.Id).ToList();
            UpdatePanel(resp.Friends);
        }

        public override void OpenPanel(List<object> parameters = null)
        {
            gameObject.SetActive(true);
            Mediator.NetworkManager.SendToServer(new GetFriendsRequest()
            {
                PlayerId = GameContext.Instance.Player.Id
            }, true, GetFriendsCallback, GetFriendsCallback);
            GameContext.Instance.SendAnalyticsEvent(Stat.GetMainScreenSocialOpenedEvent(GameContext.Instance.Player));
        }

        public void UpdatePanel(List<ShortPlayerInfo> playerList)
        {
            // Unity's Destroy takes effect at the end of the frame. Old rows therefore still exist
            // as children while the new rows are added below.
            foreach (Transform child in FriendListPanel.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            foreach (var item in playerList)
            {
                var line = Instantiate(FriendListLine, FriendListPanel.transform);
                line.GetComponent<FriendListLineScript>().UpdatePanel(item);
            }
        }

        private void OnAddPlayersResponse(MsOperationResponse response)
        {
            
        }

        public void FindPlayersClick()
        {
            string inputtext = Input.text;

            int playerId = 0;
            // int.TryParse rejects empty, whitespace and non-numeric text. For example, "12a"
            // shows the EnterPlayerIDError popup and sends nothing, while "42" sends a request for
            // player 42.
            if (!int.TryParse(inputtext, out playerId) || String.IsNullOrEmpty(inputtext))
            {
                Mediator.EnterPlayerIDError.Show("");
                return;
            }
            
            if (!string.IsNullOrEmpty(inputtext))
            {
                Mediator.NetworkManager.SendToServer(new FriendRequest()
                {
                    PlayerId = GameContext.Instance.Player.Id,
                    FriendId = playerId},
                    true,
                    OnAddPlayersResponse,
                    OnAddPlayersResponse);
                Mediator.FriendRequestSended.Show("");
                Input.text = "";
            }
            // The analytics event fires once the input has parsed, right after the request is
            // sent. It does not wait for the server's answer.
            GameContext.Instance.SendAnalyticsEvent(Stat.GetSocialFriendAddedEvent(GameContext.Instance.Player));
        }
    }
}
