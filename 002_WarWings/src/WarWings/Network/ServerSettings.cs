using UnityEngine;

namespace WarWings.Network
{
    /// <summary>
    /// The settings asset that every mediator hands to the NetworkManager. The addresses come from
    /// the router's RegionConfiguration, so nothing in it is read yet.
    /// </summary>
    public class ServerSettings : Object
    {
    }
}
