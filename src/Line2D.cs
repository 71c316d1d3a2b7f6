using UnityEngine; using System.Collections; 

public struct Line2D
{
	public Vector2 from;
	public Vector2 to;

	public Line2D(Vector2 from, Vector2 to)
	{
		this.from = from;
		this.to = to;
	}

	public Vector2 PositionAlong(float time)
	{
		return (to - from) * time + from;
	}
	
	/// <summary>
	/// Returns true with intersectionTimeA as a fraction along lineA; parallel lines report false.
	/// </summary>
	public static bool IntersectLine2D(Line2D lineA, Line2D lineB, ref float intersectionTimeA)
	{
		bool intersected = false;

		Vector2 r = lineA.to - lineA.from;
		Vector2 s = lineB.to - lineB.from;
		float rxs = r.x * s.y - r.y * s.x;

		if(rxs != 0.0f)
		{
			//calculate intersection time for line A. divide by zero check
			intersected = true;
			Vector2 fromAtoB = lineB.from - lineA.from;
			float numerator = -s.y * fromAtoB.x + s.x * fromAtoB.y;
			float denominator = -r.x * s.y + s.x * r.y;
			if(denominator != 0.0f)
			{
				intersectionTimeA = numerator / denominator;
			}
			else
			{
				intersectionTimeA = 0.0f;
			}
		}

		return intersected;
	}
}
