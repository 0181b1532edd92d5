/*
 * Extension methods that move a GameObject or Transform to one of nine screen anchor points,
 * optionally offset by pixels and viewed through a chosen camera. Each public overload forwards to
 * DoScreenPlacement, passing Camera.main when no camera is given and a zero offset when no offset
 * is given.
 */
using UnityEngine;

public static class ScreenPlacementExtension
{
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
	
	private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		Vector3 result = Vector3.zero;
		// Depth passed to ScreenToWorldPoint: the z distance from the camera to the target, so the
		// target keeps its z. For example, a camera at z -10 and a target at z 0 give 10. This
		// holds while the camera looks along +z.
		float distance = -renderingCamera.transform.position.z + target.position.z;
		
		// Offsets are measured inward from the named edge: x runs rightward from the left edge and
		// leftward from the right edge, and y runs downward from the top and upward from the
		// bottom. Middle anchors add x to half the width and subtract y from half the height. For
		// example, on a 1920x1080 screen, UpperRight with offset (20, 30) targets pixel (1900,
		// 1050).
		switch (position)
		{
		case ScreenPosition.UpperLeft: result = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance)); break;
		// Screen.width / 2 is integer division, so an odd width rounds down, e.g. 1081 gives 540.
		case ScreenPosition.UpperMiddle: result = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance)); break;
		case ScreenPosition.UpperRight: result = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance)); break;
			
		case ScreenPosition.Left: result = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distance)); break;
		case ScreenPosition.Middle: result = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distance)); break;
		case ScreenPosition.Right: result = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distance)); break;
			
		case ScreenPosition.LowerLeft: result = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, distance)); break;
		case ScreenPosition.LowerMiddle: result = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, distance)); break;
		case ScreenPosition.LowerRight: result = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, distance)); break;
		}
		
		// A position outside the nine cases leaves result at Vector3.zero, which moves the target
		// to the world origin.
		target.transform.position = result;
	}
}
