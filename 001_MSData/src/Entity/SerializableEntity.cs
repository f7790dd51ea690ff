using System;

namespace MS.Data.Entity
{
    /// <summary>
    /// Base of every entity that goes on the wire. Each subclass also declares
    /// `public static X Deserialize(byte[])`, which ReadList finds by reflection.
    /// </summary>
    [Serializable]
    public abstract class SerializableEntity
    {
        public abstract byte[] Serialize();
    }
}
