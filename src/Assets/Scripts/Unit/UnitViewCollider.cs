/*
 * Links a hint collider back to its UnitView for touch raycasts.
 */
using UnityEngine;

public class UnitViewCollider : MonoBehaviour
{
    public UnitView unit_view;
}
