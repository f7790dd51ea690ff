// Part of the stand-in for the game's server: the request handlers of one front, by route or sub code.
using System;
using System.Collections.Generic;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;

namespace GameServer
{
    /// <summary>
    /// Each key has the request class its data is read into and a handler that answers it, given
    /// the context the front passes: the signed-in player, or the query on the sign-in routes. To
    /// fail, a handler throws; the message goes back in a failed response.
    /// </summary>
    public class HandlerTable<TKey, TContext> where TContext : class
    {
        private readonly Dictionary<TKey, (Type Request, Func<MsOperationRequest, TContext, MsOperationResponse> Handler)> Handlers =
            new Dictionary<TKey, (Type, Func<MsOperationRequest, TContext, MsOperationResponse>)>();

        /// <summary>
        /// Runs on the context, locked, before each handler: what time alone changes is brought up
        /// to date, so that the answer gives it as of now.
        /// </summary>
        public Action<TContext> BeforeEach { get; set; }

        public void Add<T>(TKey key, Func<T, TContext, MsOperationResponse> handler) where T : MsOperationRequest
        {
            Handlers.Add(key, (typeof(T), (request, context) => handler((T)request, context)));
        }

        public bool Contains(TKey key)
        {
            return Handlers.ContainsKey(key);
        }

        /// <summary>
        /// The answer's bytes. The handler runs, and its answer is written, with the context locked:
        /// the HTTP and Photon threads may serve the same player at once. A null context (no
        /// signed-in player) fails. An unknown key or a request that can't be read is answered with
        /// the codes given here; any other failure with the request's own.
        /// </summary>
        public byte[] Handle(TKey key, byte[] data, TContext context, byte operationCode, short operationSubCode)
        {
            if (!Handlers.TryGetValue(key, out var entry))
                return Responses.Failed(operationCode, operationSubCode, $"Unknown request {key}").Serialize();

            MsOperationRequest request = null;
            try
            {
                request = MsOperationRequest.Deserialize(entry.Request, data);
                if (context == null)
                    throw new InvalidOperationException("Unknown session token");
                lock (context)
                {
                    BeforeEach?.Invoke(context);
                    return entry.Handler(request, context).Serialize();
                }
            }
            catch (Exception e)
            {
                return Responses.Failed(request?.OperationCode ?? operationCode, request?.OperationSubCode ?? operationSubCode, e.Message).Serialize();
            }
        }
    }
}
