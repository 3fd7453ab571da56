/*
 * Builds one sequence that raises and turns the target together and then flattens it, while a
 * relative X move covers the whole two-second span; it then yoyos four times.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOMoveY(2, 1));
        seq.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        seq.Append(target.DOScaleY(0.2f, 1));
        seq.Insert(0, target.DOMoveX(4, seq.Duration()).SetRelative());

        seq.SetLoops(4, LoopType.Yoyo); // For testing purpose
    }
}
