/*
 * Serializing an instance of this exact type fails, because Serialize throws
 * NotSupportedException.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public class PlaneParametersBase : SerializableEntity
    {
        public override byte[] Serialize()
        {
            throw new NotSupportedException();
        }
    }
}
