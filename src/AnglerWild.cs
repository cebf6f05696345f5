/*
 * A wild card that can be frozen in place: freezing plays an animation, records the grid cell and
 * lifts the card three levels up the transform hierarchy, while unfreezing plays a second
 * animation and puts it back under its remembered parent.
 */
using UnityEngine;

public class AnglerWild : Card
{
    [SerializeField]
    protected Animation animationCompanent;

    [SerializeField]
    protected string freezeAnimationName;

    [SerializeField]
    protected string unfreezeAnimationName;


    private Transform parent;
    private bool isFreezed;

    public int freezedCol;
    public int freezedRow;

    public override void Freeze(int col, int row)
    {
        // The flag makes a repeated Freeze a no-op, so the first call's cell and original parent
        // are kept.
        if (!isFreezed)
        {
            animationCompanent.Play(freezeAnimationName);

            freezedCol = col;
            freezedRow = row;

            isFreezed = true;

            // The old parent is saved first because Unfreeze needs it to restore the hierarchy.
            parent = CachedTransform.parent;
            CachedTransform.parent = parent.parent.parent;

            name = "freeze";
        }
    }

    public override void Unfreeze()
    {
        if (isFreezed)
        {
            isFreezed = false;

            animationCompanent.Play(unfreezeAnimationName);

            CachedTransform.parent = parent;
        }
    }
}
