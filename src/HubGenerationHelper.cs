/*
 * Builds paths for a hub. GenerateNormals gives each point a unit direction toward the next point,
 * and CreatePathFromTo adds a street between two endpoints unless one with the same start and end
 * is already listed. The Vector3 overload projects onto the ground plane by keeping x and z.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class HubGenerationHelper
{
	public static PathAbstract GenerateNormals(PathAbstract _path)
	{
		for (int i = 0; i < _path.Points.Count; i++)
		{
			PathPoint pointA = _path.Points[i];
			if (i < _path.Points.Count - 1)
			{
				PathPoint pointB = _path.Points[i + 1];
				// Example: from (0, 0) to (3, 4) the normal becomes (0.6, 0.8).
				pointA.Normal = pointB.Point - _path.Points[i].Point;
				pointA.Normal.Normalize();
			}
			else
			{
				// The last point reuses its predecessor's normal, so a one-point path would read
				// index -1 and throw.
				pointA.Normal = _path.Points[i - 1].Normal;
			}
			_path.Points[i] = pointA;
		}
		return _path;
	}

	public static void CreatePathFromTo(Vector2 _townshipCenter, Vector3 _from, Vector3 _to, float _pathRadius, BlockValue _pathMaterial, PathType _pathType, ref List<PathAbstract> paths, HubCell hubCell, float _height)
	{
		HubGenerationHelper.CreatePathFromTo(_townshipCenter, new Vector2(_from.x, _from.z), new Vector2(_to.x, _to.z), _pathRadius, _pathMaterial, _pathType, ref paths, hubCell, _height);
	}

	public static void CreatePathFromTo(Vector2 _townshipCenter, Vector2 _from, Vector2 _to, float _pathRadius, BlockValue _pathMaterial, PathType _pathType, ref List<PathAbstract> paths, HubCell hubCell, float _height)
	{
		// Matching uses exact endpoint equality and direction, so a path from B to A does not
		// block one from A to B.
		List<PathAbstract> alreadyExists = paths.Where(_p => _p.Points != null && _p.Points.Count > 0 && _p.Points[0].Point.Equals(_from) && _p.Points[_p.Points.Count - 1].Point.Equals(_to)).ToList<PathAbstract>();
		if (alreadyExists.Count > 0)
		{
			return;
		}
		paths.Add(new PathStreet(_from, _to, hubCell, _height, _pathMaterial, _pathRadius));
	}
}
