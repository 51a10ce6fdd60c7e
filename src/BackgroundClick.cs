/*
 * Passes each pointer-down event on this object to GamePage.i.OnPointerDown unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class BackgroundClick : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	public void OnPointerDown(PointerEventData data)
	{
		GamePage.i.OnPointerDown(data);
	}
}
