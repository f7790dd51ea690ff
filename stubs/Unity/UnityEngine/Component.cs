// Stand-in for Unity's Component and Behaviour: what every part of a GameObject shares.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        /// <summary>
        /// Unlike Unity, which throws MissingReferenceException for a destroyed component, this
        /// stub still returns its former object.
        /// </summary>
        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectValue.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                enabledValue = value;
                if (this is MonoBehaviour b)
                    EngineLoop.Sync(b);
            }
        }
    }
}
