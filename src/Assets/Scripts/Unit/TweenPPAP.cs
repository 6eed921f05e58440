/*
 * Plays the PPAP clear effect. The content starts at the world origin at scale 2 with a
 * transparent background. For 0.3 s it grows to 3 while m_ppap_bg grows from 0.2 to 2 and turns
 * 90° over a full second. From 0.3 s both shrink to 0.2 and the content flies to m_score_pos.
 */
using UnityEngine;
using DG.Tweening;

public class TweenPPAP : MonoBehaviour
{
    private UnitView m_unit_view;
    private Sequence m_seq;
    [SerializeField]
    private Vector3 m_score_pos;
    [SerializeField]
    private SpriteRenderer m_ppap_bg;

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

    public void SetPPAP()
    {
        Reset();

        Transform target = m_unit_view.GetCurContent().transform;

        m_unit_view.GetBGSprite().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        target.position = Vector3.zero;
        target.localScale = new Vector3(2.0f, 2.0f, 2.0f);

        m_ppap_bg.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

        m_seq = DOTween.Sequence();

        m_seq.Append(m_ppap_bg.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 90.0f), 1.0f));
        m_seq.Join(target.DOScale(3.0f, 0.3f));
        m_seq.Join(m_ppap_bg.transform.DOScale(2.0f, 0.3f));

        // Insert uses an absolute time of 0.3 s, so these tweens run while the 1-second rotation
        // is still going. DOMove treats m_score_pos as a world position.
        m_seq.Insert(0.3f, target.DOMove(m_score_pos, 0.2f));
        m_seq.Insert(0.3f, target.DOScale(0.2f, 0.2f));
        m_seq.Insert(0.3f, m_ppap_bg.transform.DOScale(0.2f, 0.2f));

        m_seq.OnKill(() => { OnKillCallback(); });
    }

    void OnKillCallback()
    {
        m_seq = null;
    }
}
