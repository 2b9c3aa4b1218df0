using System.Collections.Generic;
using UnityEngine;

/// <summary>Smooths a line of points with quadratic Bezier curves from mid-point to mid-point.</summary>
public class Bezier
{
	/// <summary>
	/// The curve through the line's inner points, _pointsOnCurve points a curve: from the first point
	/// (not itself in the result) to the last (not in it either).
	/// </summary>
	public void BezierVector3D(Vector3[] _points, int _pointsOnCurve, out List<Vector3> _result)
	{
		_result = new List<Vector3>();
		for (int i = 1; i < _points.Length - 1; i++)
		{
			Vector3 start = i == 1 ? _points[0] : (_points[i - 1] + _points[i]) / 2f;
			Vector3 end = i == _points.Length - 2 ? _points[i + 1] : (_points[i] + _points[i + 1]) / 2f;
			for (int k = i == 1 ? 1 : 0; k < _pointsOnCurve; k++)
			{
				float t = (float)k / _pointsOnCurve;
				_result.Add(start * ((1f - t) * (1f - t)) + _points[i] * (2f * (1f - t) * t) + end * (t * t));
			}
		}
	}
}
