/*
 * Holds a circular arc in the XY plane, with angles in degrees turned about Z from +Y, and samples
 * points along it for drawing and measuring.
 */
using UnityEngine;

public struct Arc
{
	public Vector3 Centre;
	public float Radius;
	public float StartAngleDegrees;
	public float EndAngleDegrees;

	public Arc(Vector3 centre, float radius, float startAngleDegrees, float endAngleDegrees)
	{
		Centre = centre;
		Radius = radius;
		StartAngleDegrees = startAngleDegrees;
		EndAngleDegrees = endAngleDegrees;
	}

	/// <summary>
	/// E.g. start 350, end 10: DeltaAngle is 20, so end becomes 370, keeping the sweep within 180
	/// degrees.
	/// </summary>
	public void UpdateToShortestArcForAngles()
	{
		float deltaAngle = Mathf.DeltaAngle(StartAngleDegrees, EndAngleDegrees);
		EndAngleDegrees = StartAngleDegrees + deltaAngle;
	}

	/// <summary>
	/// Unclamped, so values outside 0..1 extend past the ends.
	/// </summary>
	public Vector3 CalcPointOnArc(float lerpValue)
	{
		Quaternion orientation = Quaternion.Euler(0.0f, 0.0f, Mathf.LerpUnclamped(StartAngleDegrees, EndAngleDegrees, lerpValue));
		Vector3 radiusVector = orientation * Vector3.up * Radius;
		return Centre + radiusVector;
	}

	/// <summary>
	/// Each segment takes the colour at its far end.
	/// </summary>
	public static void DrawArcGizmo(Arc arc, Color colStart, Color colEnd, float steps = 16.0f)
	{
		for (float step = 0.0f; step < steps; step++)
		{
			float lerpValueA = step / steps;
			float lerpValueB = (step + 1.0f) / steps;
			Gizmos.color = Color.Lerp(colStart, colEnd, lerpValueB);
			Gizmos.DrawLine(arc.CalcPointOnArc(lerpValueA), arc.CalcPointOnArc(lerpValueB));
		}
	}

	/// <summary>
	/// Absolute sweep, so reversed arcs still give positive length.
	/// </summary>
	public float CalcLength()
	{
		float sweepDegrees = 0.0f;

		sweepDegrees = EndAngleDegrees - StartAngleDegrees;
		sweepDegrees = Mathf.Abs(sweepDegrees);

		//Convert from degrees to radians
		return Radius * sweepDegrees * 0.017453292f;
	}
}
