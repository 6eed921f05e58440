/*
 * Drives a share button through timed stages. A click requests a screenshot, shows a transparent
 * flash image and plays a sound. Update then waits one 0.5 interval, makes the flash opaque white
 * and fades it during a second interval. Finally it hides the flash and shares the screenshot with
 * a score message. The two flags pick which stage runs, so a click during the fade starts again
 * from the capture stage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

public class UIBtnShare : MonoBehaviour
{
    private TimeClick m_time_screenshot = new TimeClick(0.5f);
    private TimeClick m_time_click_flash = new TimeClick(0.5f);

    public Image m_flash_image;
    private AudioSource m_audio;

    private bool m_in_screenshot;
    private bool m_flashing;

    private NativeShare m_native_share;
    private PPAPManager m_ppap_manager;

    void Awake()
    {
        m_audio = GetComponent<AudioSource>();
        m_native_share = GameObject.FindWithTag("Managers").GetComponent<NativeShare>();
        m_ppap_manager = GameObject.FindWithTag("Managers").GetComponent<PPAPManager>();
    }

    public void OnClick()
    {
        m_native_share.CaptureScreenshot();
        m_in_screenshot = true;
        m_time_screenshot.Reset();

        // Alpha 0 keeps the overlay invisible for the capture requested just above; it turns
        // opaque only after the first interval.
        m_flash_image.color = new Color( 1,1,1, 0 );
        m_flash_image.gameObject.SetActive(true);
        m_audio.Play();
    }

    void Update()
    {
        if( m_in_screenshot )
        {
            if( m_time_screenshot.Click(Time.deltaTime) )
            {
                m_in_screenshot = false;
                m_time_screenshot.Reset();

                m_flash_image.color = new Color( 1,1,1, 1 );
                m_flashing = true;
                m_time_click_flash.Reset();
            }
        }
        else if( m_flashing )
        {
            float alpha = m_flash_image.color.a;
            // Alpha drops by a fixed 0.01 per frame, not per second, so the fade depends on frame
            // rate: 30 frames take it from 1 to 0.7.
            alpha -= 0.01f;
            m_flash_image.color = new Color( 1,1,1, alpha );

            if( m_time_click_flash.Click(Time.deltaTime) )
            {
                m_flashing = false;
                m_flash_image.gameObject.SetActive(false);
                m_time_click_flash.Reset();

                m_native_share.ShareScreenshotWithText( "I Got "+m_ppap_manager.GetPPAPScore()+" PPAPs! Can you beat me ? #PPAP_GO" );
            }
        }
    }
}
