/*
 * Extension methods that report whether a renderer's bounds, or any given bounds, intersect a
 * camera's view frustum; the frustum planes are recomputed on every call.
 */
using UnityEngine;

public static class RendererExtensions {

	public static bool IsVisibleFrom(this Renderer render, Camera camera){
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		return GeometryUtility.TestPlanesAABB(planes, render.bounds);
	}

	public static bool IsVisibleFrom(this Bounds bounds, Camera camera){
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		return GeometryUtility.TestPlanesAABB(planes, bounds);
	}

}
