// Stand-in for NGUI's AnimationOrTween namespace (NGUI stand-in): the play direction of tweens and animations.
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
