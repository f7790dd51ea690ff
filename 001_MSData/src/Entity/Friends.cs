/*
 * Records a friendship link between two player IDs with its status, creation time and backend
 * identifier.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public class Friends
    {      
        public int Player1Id { get; set; }
        public int Player2Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public FriendshipStatus Status { get; set; }
        public int BackEndId { get; set; }
    }
}
