/*
 * Holds the module name and the string keys that the toolbar controls pass to the language service
 * to look up the localized tooltip text for each button.
 */
namespace BelneVel.HmiToolbarCtrl
{
    public class Constants
    {
        public Constants()
        {
        }

        public static string dbModuleName = "HmiToolbar";

        public static string dbKeyTipStopButton = "TooltipStop";
        public static string dbKeyTipStartPlusButton = "TooltipStartPlus";
        public static string dbKeyTipStartMinusButton = "TooltipStartMinus";
        public static string dbKeyTipSafetyButton = "TooltipSafety";
        public static string dbKeyTipOpModeButton = "TooltipOpMode";

        public static string dbKeyTipPinButton = "TooltipPin";
    }
}
