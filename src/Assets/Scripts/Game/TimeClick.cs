/// <summary>
/// Counts a duration down by amounts the caller passes in and latches once it reaches zero. Click
/// keeps returning true after that until Reset refills it. SetTime refills the time but keeps the
/// latch, and getRatio gives the share left, e.g. 0.05 of 0.1 gives 0.5.
/// </summary>
public class TimeClick
{
    private bool m_is_over = false;
    private float m_time = 0f;
    private float m_click = 0f;

    public TimeClick(float t)
    {
        m_time = t;
        m_click = t;
    }

    public bool Click(float t)
    {
        if (m_is_over)
            return true;

        m_click -= t;

        if (m_click <= 0)
        {
            m_is_over = true;
            return true;
        }

        return false;
    }

    public void Reset()
    {
        m_click = m_time;
        m_is_over = false;
    }

    public bool IsOver() { return m_is_over; }

    public float getRatio() { return m_click / m_time; }

    public void SetTime(float t)
    {
        m_time = t;
        m_click = t;
    }

    public void SetOver()
    {
        m_is_over = true;
        m_click = 0;
    }
}
