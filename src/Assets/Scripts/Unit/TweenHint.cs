/*
 * Pulses a unit's background sprite as a looping hint: white when the unit cannot combine and
 * green when it can, because red and blue are set to zero. Each cycle fades between alpha 0 and
 * 0.5.
 */
using UnityEngine;
using DG.Tweening;

public class TweenHint : MonoBehaviour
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

    public void SetHint(bool canCombine)
    {
        Reset();

        Color from = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        Color to = new Color(1.0f, 1.0f, 1.0f, 0.5f);

        if(canCombine)
        {
            from.r = from.b = 0.0f;
            to.r = to.b = 0.0f;
        }

        // The colour is set to from first, so the first tween is a 0.5 s hold before the fade up
        // to half alpha.
        m_unit_view.GetBGSprite().color = from;

        m_seq = DOTween.Sequence();

        m_seq.Append(DOTween.To(() => { return m_unit_view.GetBGSprite().color; }, (color) => { m_unit_view.GetBGSprite().color = color; }, from, 0.5f));
        m_seq.Append(DOTween.To(() => { return m_unit_view.GetBGSprite().color; }, (color) => { m_unit_view.GetBGSprite().color = color; }, to, 0.5f));
        m_seq.SetLoops(-1);
    }
}
