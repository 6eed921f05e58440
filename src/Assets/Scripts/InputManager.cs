/*
 * A Unity component whose Awake and Update are empty, so it does nothing.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private void Awake()
	{
		
	}

	private void Update()
	{
	}
}
