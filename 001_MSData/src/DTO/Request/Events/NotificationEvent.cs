/*
 * Progress-server message that carries one Notification to a player. The constructor sets only the
 * codes, so the sender assigns Notification before serializing.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A notification that the server pushes to the player.
    /// </summary>
    [Serializable]
    public class NotificationEvent : MsOperationRequest
    {
        public Notification Notification { get; set; }

        public NotificationEvent()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.SendNotoficationToPlayer;
        }

        public static NotificationEvent Deserialize(byte[] param)
        {
            return Deserialize<NotificationEvent>(param);
        }
    }
}
