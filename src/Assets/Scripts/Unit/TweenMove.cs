/*
 * Slides the transform to a local grid position in 0.1 s. A new call kills any slide still
 * running, so the latest target wins.
 */
using UnityEngine;
using DG.Tweening;

public class TweenMove : MonoBehaviour
{
    private Sequence m_seq;
    
    public void Reset()
    {
        if(m_seq != null)
        {
            m_seq.Kill();
            m_seq = null;
        }
    }

    public void MoveTo(Vector2 pos)
    {
        Reset();

        m_seq = DOTween.Sequence();

        m_seq.Append(transform.DOLocalMove(new Vector3(pos.x, pos.y, 0.0f), 0.1f));
        // Clears the field once the slide ends or is killed.
        m_seq.OnKill(() => { OnKillCallback(); });
    }

    void OnKillCallback()
    {
        m_seq = null;
    }
}
