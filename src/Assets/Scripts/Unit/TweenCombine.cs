/*
 * Animates a unit's content sprite merging into its partner while the background sprite fades to
 * transparent. A PPAP result uses world-space moves to the screen centre, and other results use
 * local moves around centerPos.
 */
using UnityEngine;
using DG.Tweening;

public class TweenCombine : MonoBehaviour
{
    private UnitView m_unit_view;
    private Sequence m_seq;

    void Awake()
    {
        m_unit_view = GetComponent<UnitView>();
    }

    public void Reset()
    {
        if (m_seq != null)
        {
            m_seq.Kill();
            m_seq = null;
        }
    }

    public void SetCombine(Vector2 centerPos, Vector2 offsetPos, UNIT_TYPE combineType)
    {
        Reset();

        m_seq = DOTween.Sequence();

        if (combineType == UNIT_TYPE.PPAP)
        {
            // The PPAP path ends at the world origin with scale 2, the pose TweenPPAP.SetPPAP also
            // sets before its own effect.
            Vector3 pos = new Vector3(offsetPos.x * 1.2f, offsetPos.y * 1.2f, 0.0f);
            Transform target = m_unit_view.GetCurContent().transform;

            m_seq.Append(target.DOMove(pos, 0.35f));
            m_seq.Join(target.DOScale(2.0f, 0.35f));
            m_seq.Join(DOTween.To(() => { return m_unit_view.GetBGSprite().color; }, (color) => { m_unit_view.GetBGSprite().color = color; }, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.35f));
            m_seq.Append(target.DOMove(Vector3.zero, 0.03f));
            m_seq.Append(target.DOScale(2.0f, 0.02f));
        }
        else
        {
            // Example: with centerPos (0,0) and offsetPos (0.5,0), the content moves to (0.5,0),
            // then snaps back to (0,0).
            Vector3 dest0 = new Vector3(centerPos.x + offsetPos.x, centerPos.y + offsetPos.y, 0.0f);
            Vector3 dest1 = new Vector3(centerPos.x, centerPos.y, 0.0f);
            Transform target = m_unit_view.GetCurContent().transform;

            // Joined tweens start together and the next Append waits for the longest, the 0.35 s
            // fade, so the snap back starts at 0.35 s.
            m_seq.Append(target.DOLocalMove(dest0, 0.3f));
            m_seq.Join(target.DOScale(1.2f, 0.3f));
            m_seq.Join(DOTween.To(() => { return m_unit_view.GetBGSprite().color; }, (color) => { m_unit_view.GetBGSprite().color = color; }, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.35f));

            m_seq.Append(target.DOLocalMove(dest1, 0.062f));
            m_seq.Append(target.DOScale(1.0f, 0.04f));
        }

        m_seq.OnKill(() => { OnKillCallback(); });
    }

    void OnKillCallback()
    {
        m_seq = null;
    }
}
