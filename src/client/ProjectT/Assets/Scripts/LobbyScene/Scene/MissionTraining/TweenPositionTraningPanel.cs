/*
 * Tween that scrolls a draggable panel instead of moving its own transform, by applying each
 * frame's change in the interpolated offset through MoveRelative.
 */
using UnityEngine;

public class TweenPositionTraningPanel : TweenPosition
{
    [SerializeField]
    UIDraggablePanel panel_;
    Vector3 movePos = Vector3.zero;

    public void SetTweenAction(Vector3 from,Vector3 to)
    {
        this.from = from;
        this.to = to;
        // Reset so that the first step moves by the whole offset interpolated so far.
        movePos = Vector3.zero;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // movePos holds the offset already applied, e.g. going from 0 to -200, factor 0.5 has
        // moved -100 in total.
        Vector3 moveVec = from * (1f - factor) + to * factor;        
        panel_.MoveRelative(moveVec - movePos);
        movePos = moveVec;
    }
}
