using System;
using System.Linq;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class ChangeNameRequest : MsOperationRequest
    {
        /// <summary>
        /// The cleaned name, as GetClearName gives it; this is what the server gets.
        /// </summary>
        public string NewName { get; set; }

        public ChangeNameRequest(string newName)
        {
            NewName = newName;
            NewName = GetClearName();

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.ChangeName;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.ChangeName;
        }

        /// <summary>
        /// Keeps letters, digits, spaces and underscores, without spaces at either end.
        /// </summary>
        public string GetClearName()
        {
            return new string(NewName.Where(c => char.IsLetterOrDigit(c) || c == ' ' || c == '_').ToArray()).Trim();
        }
    }
}
