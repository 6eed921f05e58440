/*
 * Sets up DOTween once on Awake with safe mode and verbose logging, without recycling.
 */
using UnityEngine;

public class TweenManager : MonoBehaviour
{
    void Awake()
    {
        DG.Tweening.DOTween.Init(recycleAllByDefault: false, useSafeMode: true, logBehaviour: DG.Tweening.LogBehaviour.Verbose);
    }
}
