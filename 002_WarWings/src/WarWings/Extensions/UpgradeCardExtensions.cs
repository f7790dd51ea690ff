/*
 * Turns an upgrade card's data into localized display text: up to three parameter lines, a plane
 * class name, and a test for whether the card fits several classes. Localization keys are built
 * from lower-cased enum member names, so renaming a member changes the key that is looked up.
 */
using MS.Data.Entity.Upgrades;
using WarWings.Mediators;

namespace WarWings.Extensions
{
    public static class UpgradeCardExtensions
    {
        public static string GetParametersText(this UpgradeCard card, MediatorBase mediator)
        {
            // Each parameter that is not None adds the localized name and a signed value. Value 5
            // shows as +5, -3 as -3, and 0 with no sign. Lines after the first are prefixed with a
            // newline even when Parameter1 is None.
            string parameters = "";
            if (card.Parameter1 != UpgradeParameter.None)
            {
                parameters += string.Format("{0} {1}{2}", mediator.Localize("upg_type_" + card.Parameter1.ToString().ToLower()), card.Value1 > 0 ? "+" : "", card.Value1);
            }
            if (card.Parameter2 != UpgradeParameter.None)
            {
                parameters += "\n" + string.Format("{0} {1}{2}", mediator.Localize("upg_type_" + card.Parameter2.ToString().ToLower()), card.Value2 > 0 ? "+" : "", card.Value2);
            }
            if (card.Parameter3 != UpgradeParameter.None)
            {
                parameters += "\n" + string.Format("{0} {1}{2}", mediator.Localize("upg_type_" + card.Parameter3.ToString().ToLower()), card.Value3 > 0 ? "+" : "", card.Value3);
            }
            return parameters;
        }

        public static string GetClassName(this UpgradeCard card, MediatorBase mediator)
        {
            // The four single classes map to their own lower-cased key; any other value falls back
            // to multiclass.
            switch (card.SuportedPlaneClasses)
            {
                case SupportedPlaneClass.Striker:
                case SupportedPlaneClass.Ordnance:
                case SupportedPlaneClass.Bomber:
                case SupportedPlaneClass.Armor:
                    return mediator.Localize(card.SuportedPlaneClasses.ToString().ToLower());
                    
                default:
                    return mediator.Localize("multiclass");
                
            }
        }

        public static bool IsMultiClass(this UpgradeCard card)
        {
            // Uses the same four cases as GetClassName, so the two agree on which cards count as
            // multiclass.
            switch (card.SuportedPlaneClasses)
            {
                case SupportedPlaneClass.Striker:
                case SupportedPlaneClass.Ordnance:
                case SupportedPlaneClass.Bomber:
                case SupportedPlaneClass.Armor:
                    return false;

                default:
                    return true;

            }
        }
    }
}
