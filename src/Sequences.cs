using UnityEngine;
using DG.Tweening;

/**
 * This example creates a sequence that:
 * - moves target up on Y axis,
 * - rotates the target while it's moving up (by joining the rotation tween with the previous one)
 * - scales down the target at the end of the sequence
 * - repeats the whole thing 4 times (by using SetLoops on the sequence)
 */
public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(target.DOMoveY(2, 1));
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1, RotateMode.Fast));
        mySequence.Append(target.DOScaleY(.2f, 1));
        // Inserted at time 0 and spanning the whole sequence as it stands so far, i.e. 2 s.
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
        // A yoyo makes each odd loop play in reverse, so four loops end at the start state.
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
