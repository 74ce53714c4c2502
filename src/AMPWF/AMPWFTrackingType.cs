/*
 * Tracking event types; it holds one value, CancelBattle.
 */
namespace AMPWF
{
    public enum AMPWFTrackingType
    {
        CancelBattle,
    }
}
