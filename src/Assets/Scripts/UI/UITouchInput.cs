/*
 * Turns a pointer press into a column choice. It reads the touch or mouse position and casts a 2D
 * ray through the main camera. If the hit object carries a UnitViewCollider, it passes that unit's
 * hint-grid column to PPAPManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UITouchInput : MonoBehaviour, IPointerDownHandler
{
    private Vector2 m_start_pos;
    private PPAPManager m_ppap_manager;

    void Awake()
    {
        m_ppap_manager = GameObject.FindWithTag("Managers").GetComponent<PPAPManager>();
    }

    public void OnPointerDown( PointerEventData eventData )
    {
        Vector3 inputPos = Vector3.zero;
        if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android )
        {
            // With no active touch the position stays at zero, so the ray is cast from the
            // bottom-left screen corner.
            if( Input.touchCount > 0 )
            {
                inputPos = new Vector3( Input.touches[0].position.x, Input.touches[0].position.y, 0 );
            }
        }
        else
        {
            inputPos = Input.mousePosition;
        }

        Ray ray = Camera.main.ScreenPointToRay( inputPos );
        RaycastHit2D rayHit = Physics2D.GetRayIntersection( ray );

        if( rayHit.collider != null )
        {
            UnitViewCollider unitViewCollider = rayHit.transform.GetComponent<UnitViewCollider>();
            if( unitViewCollider != null )
            {
                var hintGrid = unitViewCollider.unit_view.GetHintGrid();
                m_ppap_manager.SetInputTargetCol( hintGrid.loc.col );
            }
        }
    }
}
