/*
 * Plays an endless squash-and-stretch pulse while a unit is active and snaps its scale back to 1
 * when it is not.
 */
using UnityEngine;
using DG.Tweening;

public class TweenActive : MonoBehaviour
{
    private Sequence m_seq;

    public void SetActive(bool isOn)
    {
        if (isOn)
        {
            // A repeated SetActive(true) while the pulse is playing does nothing, so the loop is
            // not restarted.
            if (m_seq != null && m_seq.IsPlaying())
                return;

            if (m_seq != null)
            {
                m_seq.Kill(false);
                m_seq = null;
            }

            m_seq = DOTween.Sequence();

            // Each loop squashes to 0.9×1.1 in 0.1 s, then stretches to 1.1×0.9 over 0.9 s; -1
            // loops forever.
            m_seq.Append(transform.DOScaleX(0.9f, 0.1f).SetEase(Ease.InBack));
            m_seq.Join(transform.DOScaleY(1.1f, 0.1f).SetEase(Ease.InBack));
            m_seq.Append(transform.DOScaleX(1.1f, 0.9f).SetEase(Ease.OutBack));
            m_seq.Join(transform.DOScaleY(0.9f, 0.9f).SetEase(Ease.OutBack));
            m_seq.SetLoops(-1);
        }
        else
        {
            if (m_seq != null && m_seq.IsPlaying())
            {
                m_seq.Kill(false);
                m_seq = null;
            }

            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
