// Stand-in for the IronSource ads SDK's IronSourcePlacement: passed with the rewarded event; the game reads nothing from it.
public class IronSourcePlacement
{
}
