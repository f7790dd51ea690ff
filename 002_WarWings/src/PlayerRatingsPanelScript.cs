/*
 * Leaderboard panel: opening sends a rating request to the server, and the response replaces the
 * list with one line per returned player.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.BackEnd;

public class PlayerRatingsPanelScript : MyPanel
{
    public GameObject PlayerRatingLine;
    public GameObject Separator;
    public GameObject Content;
    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);
        // RatingReceived is passed as both callbacks, so success and failure go through the same
        // handler.
        Mediator.NetworkManager.SendToServer(new MS.Data.DTO.Request.BackEnd.GetPlayerRatingRequest(), true, RatingReceived, RatingReceived);
    }

    private void RatingReceived(MsOperationResponse response)
    {
        GetPlayerRatingResponse resp = response as GetPlayerRatingResponse;
        if (!resp.Success)
        {
            WarWings.Helpers.MyLogger.LogError($"GetPlayerRatingResponse error: {resp.Message}");
        }

        foreach (Transform item in Content.transform)
        {
            Destroy(item.gameObject);
        }

        var i = 0;
        var me = resp.Players.FirstOrDefault(p => p.CurrentPhotonUserId == Mediator.NetworkManager.PhotonUserId);
        for (int j = 0; j < resp.Players.Count; j++)
        {
            // A separator goes before the tenth line when the local player is in the list and
            // placed below 15th; place 20 with 11 players gives nine lines, the separator, then
            // two more lines.
            if (j == 9  && me != null && me.Place > 15)
            {
                Instantiate(Separator, Content.transform);
            }
            var line = Instantiate(PlayerRatingLine, Content.transform);
            line.GetComponent<PlayerRatingLine>().UpdatePanel(Mediator, resp.Players[j]);
        }

        foreach (var player in resp.Players)
        {
            i++;
        }
    }
}
