// Stand-in for the spline helper: a path of points, drawn in the editor as the straight segments
// between them.
using UnityEngine;

public enum EasingType { Linear }

public static class Spline
{
	public class Path
	{
		public Vector3[] path;
	}

	public static void GizmoDraw(Path pts, float t, EasingType easing, bool easeIn, bool easeOut)
	{
		for (int i = 1; i < pts.path.Length; ++i) Gizmos.DrawLine(pts.path[i - 1], pts.path[i]);
	}
}
