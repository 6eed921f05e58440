/*
 * Sends its GameObject back to the PoolManager tagged "Pool", optionally after a countdown. Awake
 * copies the Inspector countdown settings and OnEnable restores them, so each time the object is
 * enabled again the countdown starts over from the full time.
 */
using UnityEngine;

public class ReturnPool : MonoBehaviour
{
    private PoolManager m_pool_manager;
    [SerializeField]
    private GO_TYPE m_go_type;
    [SerializeField]
    private bool m_need_count_down;
    private bool m_need_count_down_origin;
    [SerializeField]
    private bool m_set_active;
    [SerializeField]
    private float m_counting = 5.0f;
    private float m_counting_origin = 5.0f;

    private void Awake()
    {
        m_need_count_down_origin = m_need_count_down;
        m_counting_origin = m_counting;
    }

    // Use this for initialization
    void Start ()
    {
        m_pool_manager = GameObject.FindWithTag("Pool").GetComponent<PoolManager>();
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(m_need_count_down)
        {
            m_counting -= Time.deltaTime;

            // m_counting is not reset here, so once it reaches zero the return call repeats every
            // frame until the object is disabled or counting stops.
            if(m_counting <= 0)
                ReturnToPool(m_go_type);
        }
	}

    private void OnEnable()
    {
        m_need_count_down = m_need_count_down_origin;
        m_counting = m_counting_origin;
    }

    public void ReturnToPool(GO_TYPE goType)
    {
        m_pool_manager.GOReturnToPool(goType, this.gameObject, m_set_active);
    }
}
