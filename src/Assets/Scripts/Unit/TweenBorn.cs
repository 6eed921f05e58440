/*
 * Plays a spawn pop: the scale overshoots to 1.4 in 0.1 s, then settles to 1 over 0.3 s.
 */
using UnityEngine;
using DG.Tweening;

public class TweenBorn : MonoBehaviour
{
    private Sequence m_seq;

    void Awake()
    {

    }

    public void Reset()
    {
        if (m_seq != null)
        {
            m_seq.Kill();
            m_seq = null;
        }
    }

    public void SetBorn()
    {
        Reset();

        m_seq = DOTween.Sequence();

        m_seq.Append(transform.DOScale(1.4f, 0.1f).SetEase(Ease.InBack));
        m_seq.Append(transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
        // DOTween kills finished tweens by default, so the field is cleared after the pop ends as
        // well as when Reset kills it.
        m_seq.OnKill(()=> { OnKillCallback(); });
    }

    void OnKillCallback()
    {
        m_seq = null;
    }
}
