// Stand-in for the devtodev SDK (1.x API) CustomEventParams: keeps the parameters in the order added.
using System.Collections.Generic;
using Sdks;

namespace DevToDev
{
    public class CustomEventParams
    {
        private readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        public void AddParam(string key, int value)
        {
            parameters.Add(new KeyValuePair<string, object>(key, value));
        }

        public void AddParam(string key, float value)
        {
            parameters.Add(new KeyValuePair<string, object>(key, value));
        }

        public void AddParam(string key, string value)
        {
            parameters.Add(new KeyValuePair<string, object>(key, value));
        }

        /// <summary>
        /// "{k=v, ...}".
        /// </summary>
        public override string ToString()
        {
            return StandInLog.Format(parameters);
        }
    }
}
