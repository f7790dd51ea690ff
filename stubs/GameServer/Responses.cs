// Part of the stand-in for the game's server: the failed answer a client can read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MS.Data;
using MS.Data.DTO.Response;

namespace GameServer
{
    /// <summary>
    /// The client reads each answer with the response class that its sub code names, so a failure
    /// must be of that class too. The rule is the client's: the sub code constant's name plus
    /// "Response", or without its "Http" or "Request" ending; the progress set first, then the game
    /// and runtime sets; the base class when no class has the name.
    /// </summary>
    public static class Responses
    {
        private static readonly Dictionary<short, Type> Types = FindTypes();

        public static MsOperationResponse Failed(byte operationCode, short operationSubCode, string message)
        {
            Type type = Types.TryGetValue(operationSubCode, out Type found) ? found : typeof(MsOperationResponse);
            MsOperationResponse response = (MsOperationResponse)Activator.CreateInstance(type, true);
            response.OperationCode = operationCode;
            response.OperationSubCode = operationSubCode;
            response.Message = message;
            return response;
        }

        private static Dictionary<short, Type> FindTypes()
        {
            Dictionary<string, Type> byName = typeof(MsOperationResponse).Assembly.GetTypes()
                .Where(t => typeof(MsOperationResponse).IsAssignableFrom(t))
                .GroupBy(t => t.Name)
                .ToDictionary(g => g.Key, g => g.First());
            Dictionary<short, Type> types = new Dictionary<short, Type>();
            foreach (Type holder in new[] { typeof(MsProgressOperationSubCode), typeof(WwGameOperationSubCode), typeof(WwRuntimeOperationSubCode) })
            {
                foreach (FieldInfo field in holder.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    short code = (short)field.GetValue(null);
                    if (!types.ContainsKey(code)
                        && (byName.TryGetValue(field.Name + "Response", out Type type) || byName.TryGetValue(Regex.Replace(field.Name, "(Http|Request)$", "") + "Response", out type)))
                        types[code] = type;
                }
            }

            return types;
        }
    }
}
