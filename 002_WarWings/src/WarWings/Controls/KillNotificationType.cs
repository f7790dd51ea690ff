/*
 * Three notification kinds, numbered 0, 1 and 2 in declared order.
 */
namespace WarWings.Controls
{
    public enum KillNotificationType
    {
        Kill,
        Suicide,
        ObjectDestroyed
    }
}
