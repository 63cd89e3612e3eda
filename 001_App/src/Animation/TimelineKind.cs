/*
 * Declares one timeline kind, Storyboard, as 1; zero names no member.
 */
namespace Animation
{
    public enum TimelineKind
    {
        Storyboard = 1
    }
}
