/*
 * Stateless vector helpers: quadratic Bezier interpolation, a side-of-direction test, a capsule
 * overlap check and per-axis clamping.
 */
using UnityEngine;

internal static class Utils {
	/// <summary>
	/// Quadratic Bezier in x and y with z forced to 0; t of 0.5 gives 0.25 start + 0.5 control +
	/// 0.25 end, and any t of 1 or more returns endPoint unchanged, z included.
	/// </summary>
	private static Vector3 DoBezier2D(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, float bezierTime) {
		if (bezierTime < 1f) {
			var ax = (1f - bezierTime) * (1f - bezierTime) * startPoint.x;
			var ay = (1f - bezierTime) * (1f - bezierTime) * startPoint.y;

			var bx = 2 * bezierTime * (1f - bezierTime) * controlPoint.x;
			var by = 2 * bezierTime * (1f - bezierTime) * controlPoint.y;

			var cx = bezierTime * bezierTime * endPoint.x;
			var cy = bezierTime * bezierTime * endPoint.y;

			var endX = ax + bx + cx;
			var endY = ay + by + cy;

			return new Vector3(endX, endY, 0);
		}
		else {
			return endPoint;
		}
	}

	/// <summary>
	/// Returns the sign of (fwd × targetDir)·up: fwd (0,0,1), target (1,0,0) and up (0,1,0) give 1,
	/// and parallel vectors give 0.
	/// </summary>
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);

		if (dir > 0.0f) {
			return 1.0f;
		}
		else if (dir < 0.0f) {
			return -1.0f;
		}
		else {
			return 0.0f;
		}
	}

	/// <summary>
	/// Checks for overlap with a capsule running from origin along direction for distance; a zero
	/// direction collapses it to a sphere at origin.
	/// </summary>
	public static bool SphereCast2(Vector3 origin, float radius, Vector3 direction, LayerMask layerMask, float distance) {
		Vector3 point1 = origin;
		Vector3 point2 = origin + direction.normalized*distance;

		return Physics.CheckCapsule(point1, point2, radius, layerMask);
	}

	public static Vector3 Clamp(Vector3 vector, Bounds clampValues) {
		vector.x = Mathf.Min(Mathf.Max(clampValues.min.x, vector.x), clampValues.max.x);
		vector.y = Mathf.Min(Mathf.Max(clampValues.min.y, vector.y), clampValues.max.y);
		vector.z = Mathf.Min(Mathf.Max(clampValues.min.z, vector.z), clampValues.max.z);
		return vector;
	}

	public static Vector3 ClampX(Vector3 vector, float min, float max) {
		vector.x = Mathf.Min(Mathf.Max(min, vector.x), max);
		return vector;
	}

	public static Vector3 ClampY(Vector3 vector, float min, float max) {
		vector.y = Mathf.Min(Mathf.Max(min, vector.y), max);
		return vector;
	}

	public static Vector3 ClampZ(Vector3 vector, float min, float max) {
		vector.z = Mathf.Min(Mathf.Max(min, vector.z), max);
		return vector;
	}

	/// <summary>
	/// Max is applied last, so if min exceeds max the result is max: Clamp(5, 0, 3) is 3 and
	/// Clamp(-1, 0, 3) is 0.
	/// </summary>
	public static float Clamp(float f, float min, float max) {
		return Mathf.Min(Mathf.Max(min, f), max);
	}
}
