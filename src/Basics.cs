using DG.Tweening;
using UnityEngine;

/**
 * This example shows some basic ways you can use DOTween
 */
public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    void Start()
    {
        // Recycling is off, safe mode is on, and only errors are logged.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // The target is relative to the start position, and -1 loops forever, yoyoing back and
        // forth.
        cubeA.DOMove(new Vector3(-2f, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        // A generic getter/setter tween with the same effect as DOMove above.
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2f, 2, 0), 1)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }
}
