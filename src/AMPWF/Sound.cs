/*
 * Names the AMPWF sounds; Button is its only member.
 */
namespace AMPWF
{
    public enum Sound
    {
        Button,
    }
}
