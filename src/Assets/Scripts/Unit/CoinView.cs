/*
 * Plays a coin's flight and then recycles it. SetMove places the coin and builds a DOTween
 * sequence, and the kill callback notifies the ViewManager and returns the object to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class CoinView : MonoBehaviour
{
    [SerializeField] private ViewManager m_view_manager;

    private PoolManager m_pool_manager;
    private Sequence m_seq;

    void Awake()
    {
        m_pool_manager = GameObject.FindWithTag("Pool").GetComponent<PoolManager>();
    }

    public void SetMove( Vector2 fromPos, Vector2 toPos )
    {
        transform.position = new Vector3( fromPos.x, fromPos.y, 0 );
        transform.localScale = new Vector3( 1, 1, 1 );

        m_seq = DOTween.Sequence();

        // Timeline: grow to scale 2 over 0.6s, then move to the target while growing to 3 over
        // 0.4s, one second in all.
        m_seq.Append( transform.DOScale(2.0f, 0.6f) );
        m_seq.Append( transform.DOMove(new Vector3( toPos.x, toPos.y, 0), 0.4f) );
        m_seq.Join( transform.DOScale(3, 0.4f) );

        m_seq.OnKill( OnKillCallback );
    }

    private void OnKillCallback()
    {
        m_seq = null;
        m_view_manager.ViewCoinAdded();
        m_pool_manager.GOReturnToPool( GO_TYPE.COIN_VIEW, gameObject );
    }
}
