/*
 * Builds a procedural cave tunnel as a chain of 3D path points and answers whether world positions
 * fall inside it, so terrain generation can carve air, set materials and place water.
 * SetupDefaults must run first: it stores material, jiggle distance and radius, then Init grows a
 * random path, smooths it with a Bezier curve, assigns a radius to each point, computes direction
 * normals, and builds one overall box plus one box per segment. The boxes prune the capsule tests
 * in isInside. CalculateCutout and the bounding-box queries walk recursively into child caves, and
 * columns next to the tunnel wall are recorded for decoration lookups.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Base class for a tunnel path; branches live in children and are searched after the parent's own
/// segments.
/// </summary>
public abstract class CaveAbstract
{
    // base values
    protected const int MAX_DEPTH = 3;
    /// <summary>
    /// Number of points growPath produces, counting the start point.
    /// </summary>
    protected int subdivisions = 20;
    /// <summary>
    /// Passed to the Bezier smoother as its points-on-curve setting.
    /// </summary>
    protected int smoothPointsOnCurve = 10;

    // gets populated by setup defaults
    
    // cave size
    public float Radius;
    /// <summary>
    /// Squared radius, so inside tests compare squared distances without square roots.
    /// </summary>
    public float RadiusSqr;

    // gets populated in init()
    // Points on given path type, including start and end
    public BlockValue PathMaterial;
    public List<PathPoint3D> Points;
    public PathType Type;

    public Rect3D BoundingBox;
    public Rect3D[] SubBoundingBoxes;
    public string Name;

    protected BlockValue pathMaterial;

    /// <summary>
    /// Largest per-axis step growPath takes between consecutive raw points.
    /// </summary>
    protected int jiggleMaxOffsetDistance;
    /// <summary>
    /// Carved cells with y below this value become water in CalculateCutout.
    /// </summary>
    protected int waterLevel = 20;
    protected HubCell parent;
    public List<CaveAbstract> children = new List<CaveAbstract>();

    protected Vector3 startPoint;
	protected Vector3 endPoint;

    private int reservedValue;

    protected int depth;

	protected Vector2 caveEntryTarget;

    /// <summary>
    /// Maps an (x, z) column to the y values of carved cells lying within one unit of the tunnel
    /// wall.
    /// </summary>
    protected Dictionary<Vector2i, List<int>> decoPositions;

    /// <summary>
    /// Neither constructor builds the path; SetupDefaults must be called before any query, or
    /// Points, the boxes and decoPositions are unset.
    /// </summary>
    public CaveAbstract(Vector3 _startPoint, HubCell _parent)
	{
        this.startPoint = _startPoint;
        this.parent = _parent;
	}

	public CaveAbstract(Vector3 _startPoint, Vector2 _caveEntryTarget, HubCell _parent)
	{
        this.startPoint = _startPoint;
        this.caveEntryTarget = _caveEntryTarget;
        this.parent = _parent;
	}

    // set our path material, jiggle distance and radius
    public void SetupDefaults(BlockValue _pathMaterial, int _jiggleOffsetDistance, 
        int _radius)
    {
        // Created before Init so CalculateCutout can record decoration columns.
        this.decoPositions = new Dictionary<Vector2i, List<int>>();
        this.pathMaterial = _pathMaterial;
        this.jiggleMaxOffsetDistance = _jiggleOffsetDistance;
        this.Radius = _radius;
        this.RadiusSqr = _radius * _radius;

        this.Init();
    }

    // generates our path
    public virtual void Init()
    {
        Points = new List<PathPoint3D>();

        PathMaterial = this.pathMaterial;

        // step 1: set up basic points
        var firstPoint = new PathPoint3D
        {
            Parent = this,
            Point = this.startPoint,
        };

        Points.Add(firstPoint);

        // Points now holds only the start; modifyPathShape replaces it with the final path, and
        // the normal and box steps below depend on that final list.
        modifyPathShape();

        generateNormals();
        // Runs after modifyPathShape, so children added by generateBranches are already included
        // in the overall box.
        generateBoundingBox();
        generateSubBoundingBoxes();
    }
    #region IsPointOnPath() overloads
    /// <summary>
    /// Tests the overall box first; with detailedLookup it also requires a hit on one segment box
    /// or on a child, otherwise the coarse box alone decides.
    /// </summary>
    public bool IsInBoundingBox(Vector3 point, bool detailedLookup = true)
    {
        // do a quick check using super-high-level bounding box for the path
        if(this.BoundingBox.Contains(point))
        {
            // do some more bounding box checks
            if(detailedLookup)
            {
                for(int i = 0;i < SubBoundingBoxes.Length; i++)
                    if(SubBoundingBoxes[i].Contains(point))
                        return true;
                for(int i = 0;i < children.Count; i++)
                    if(children[i].IsInBoundingBox(point, detailedLookup))
                        return true;
            }
            else return true;
        }

        return false;
    }


    public bool IsInBoundingBoxV2(Vector2 point, bool detailedLookup = true)
    {
        // SubBoundingBoxes is null until Init runs, so an unbuilt cave reports no hit.
        if(SubBoundingBoxes == null) return false;

        if(this.BoundingBox.Contains(point))
        {
            // do some more bounding box checks
            if(detailedLookup)
            {
                for(int i = 0;i < SubBoundingBoxes.Length; i++)
                    if(SubBoundingBoxes[i].Contains(point))
                        return true;
                for(int i = 0;i < children.Count; i++)
                    if(children[i].IsInBoundingBoxV2(point, detailedLookup))
                        return true;
            }
            else return true;
        }

        return false;
    }


    /// <summary>
    /// Same pruning as IsInBoundingBox for a 2D rectangle, always with the detailed segment and
    /// child checks.
    /// </summary>
    public bool OverlapsBoundingBox(Rect rect)
    {
        if(SubBoundingBoxes == null) return false;

        if(this.BoundingBox.Overlaps(rect))
        {
            for(int i = 0;i < SubBoundingBoxes.Length; i++)
                if(SubBoundingBoxes[i].Overlaps(rect))
                    return true;
            for(int i = 0;i < children.Count; i++)
                if(children[i].OverlapsBoundingBox(rect))
                    return true;
        }

        return false;
    }

    #endregion

    #region Procedural Generation

    /// <summary>
    /// Order matters: growPath seeds from Points[0], smoothing builds fresh points with no radius,
    /// so widths are assigned afterwards on the final list.
    /// </summary>
    protected virtual void modifyPathShape()
    {
        growPath();
        smoothenPath();
        generatePointWidths();
        generateBranches();
    }

    /// <summary>
    /// Empty hook; a subclass can fill children here before the bounding boxes are built.
    /// </summary>
    protected virtual void generateBranches() { }

    public bool IsPointOnPath(Vector3 _point)
	{
		return this.isInside(_point);
	}

    /// <summary>
    /// Carves a cell when isInside hits this path, otherwise asks each child whose box contains the
    /// point; the first path that claims the point wins.
    /// </summary>
    public virtual bool CalculateCutout(Vector3 point, ref float fullheight, float amount, ref BlockValue blockValue, ref sbyte density)
    {

        Vector3 edgeBlock = Vector3.zero;
        float dist;
        float maxDist;

        if(isInside(point, ref edgeBlock, out dist, out maxDist))
        {
            density = MarchingCubes.DensityAir;
            blockValue = pathMaterial;

            // isInside reports squared values; the roots give distances in world units from the
            // axis and to the wall.
            dist = Mathf.Sqrt(dist);
            maxDist = Mathf.Sqrt(maxDist);

            // if we set a material
            if (!blockValue.Equals(BlockValue.Air) && Block.list[blockValue.type].shape.IsTerrain())
            {
                // Terrain-shaped materials get solid terrain density, and their cells skip
                // decoration recording.
                density = MarchingCubes.DensityTerrain;
            }
            // otherwise add the decoposition
            else
            {
                // should've made a struct for this, but oh well
                if(maxDist - dist <= 1)
                {   
                    // Cells within one unit of the wall are stored by column, e.g. maxDist 5 and
                    // dist 4.5 gives 0.5, so the column gains this y.
                    var vec = new Vector2i((int)point.x, (int)point.z);
                    // if we've already discovered a path above, update the entries
                    if(decoPositions.Keys.Contains(vec))
                        decoPositions[vec].Add((int)point.y);
                    // otherwise insert a new position
                    else
                        decoPositions.Add(new Vector2i((int)point.x, (int)point.z), new List<int>{ (int)point.y });
                    if(maxDist - dist <= 0.5f)
                    {
                        // Scales density by the gap to the wall, e.g. a gap of 0.5 halves it;
                        // results under 20 are replaced with 64.
                        density = (sbyte)(density * (maxDist - dist));
                        if(density < 20) density = 64;
                    }
                }
            }

            // if we are below the water level, fill it with water
            if(point.y < waterLevel) {
                // Water overrides whatever block was chosen above, including a terrain material.
                blockValue = Block.GetBlockValue("water");
            }

            return true;
        }

        // Reached only when this path's own segments miss the point.
        for(int i = 0; i < children.Count; i++)
        {
            if(children[i].BoundingBox.Contains(point))
            {
                if(children[i].CalculateCutout(point, ref fullheight, amount, ref blockValue, ref density))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a new list holding this cave's y values for the column plus those of every child
    /// whose 2D box contains (x, z).
    /// </summary>
    public List<int> GetDecorationPositions(int x, int z)
    {
        Vector2i vec = new Vector2i(x,z);
        List<int> values = new List<int>();

        if(decoPositions.ContainsKey(vec))
            values.AddRange(decoPositions[vec]);

        if(children.Count > 0)
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i].IsInBoundingBoxV2(new Vector2(x,z)))
                    values.AddRange(children[i].GetDecorationPositions(x,z));
            }

        return values;
    }


    /// <summary>
    /// Convenience overload that discards the edge direction and distances.
    /// </summary>
    protected bool isInside(Vector3 _point)
    {
        Vector3 _edgeBlock = Vector3.zero;
        float _dist;
        float _maxDist;
        return isInside(_point, ref _edgeBlock, out _dist, out _maxDist);
    }

    /// <summary>
    /// Terrain height from the biome provider at (x, y) of the argument, plus the base height
    /// offset.
    /// </summary>
    protected float GetHeight(Vector2 _point)
    {
        return RandomWorldGenerator.Instance.biomeProvider.GetFullHeightAt(_point.x, _point.y)
        + TerrainFromBiomeCellData.BaseHeight;
    }

    /// <summary>
    /// Checks each segment whose box holds the point, treating it as a capsule with a radius
    /// blended between its endpoints. The first hit returns true with dist and maxDist as squared
    /// distances from the axis and to the wall. edgeBlock becomes a unit vector from the axis
    /// toward the point when within 4 squared units of the wall.
    /// </summary>
    protected virtual bool isInside(Vector3 _point, ref Vector3 edgeBlock, out float dist, out float maxDist)
    {
        // default radius cube
        var infinity = 100000000f;
        Vector3 perpPointOnLine = Vector3.zero;
        dist = infinity;
        maxDist = infinity*2;

        // Each index i pairs segment Points[i] to Points[i + 1] with SubBoundingBoxes[i].
        for(int i = 0; i < Points.Count - 1; i++)
        {
            if(i+1 == Points.Count) break;
            if(!SubBoundingBoxes[i].Contains(_point)) continue;

            var pointA = Points[i];
            var pointB = Points[i+1];

            dist = GetPointToLineDistance3D(_point, pointA.Point, pointB.Point, 
                pointA.Normal,out perpPointOnLine);

            // extend the line if we are behind the endpoint
            if(perpPointOnLine.Equals(Vector3.zero) || dist == infinity)
            {
                // The projection fell outside the segment, so the point is tested against spheres
                // around each endpoint instead.
                dist = DistanceSqr(pointA.Point, _point);
                perpPointOnLine = pointA.Point;
                if(dist <= pointA.RadiusSqr)
                {
                    if(Mathf.Abs(pointA.RadiusSqr - dist) <= 4)
                    {
                        edgeBlock = _point - pointA.Point;
                        edgeBlock.Normalize();
                    }
                    maxDist = pointA.RadiusSqr;
                    return true;
                }

                dist = DistanceSqr(pointB.Point, _point);
                if(dist <= pointB.RadiusSqr)
                {
                    if(Mathf.Abs(pointB.RadiusSqr - dist) <= 4)
                    {
                        edgeBlock = _point - pointB.Point;
                        edgeBlock.Normalize();
                    }
                    maxDist = pointB.RadiusSqr;
                    return true;
                }
            }
            else
            {
                // Ratio of squared distances, so the blend is not linear along the segment: at the
                // midpoint it is 0.25, e.g. radii squared of 16 and 36 give 16 + 0.25 * 20 = 21.
                float lerpAmount = Mathf.Clamp(DistanceSqr(perpPointOnLine, pointA.Point)
                    /DistanceSqr(pointB.Point, pointA.Point),0,1);

                float radius = pointA.RadiusSqr + (lerpAmount) * (pointB.RadiusSqr - pointA.RadiusSqr);
                // When both endpoints coincide the ratio is 0/0, which the clamp passes through as
                // NaN, so the cave's base squared radius is used.
                if(float.IsNaN(lerpAmount)) radius = RadiusSqr;

                if( dist <= radius )
                {
                    if(Mathf.Abs(radius - dist) <= 4)
                    {
                        edgeBlock = _point - perpPointOnLine;
                        edgeBlock.Normalize();
                    }
                    maxDist = radius;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Random walk from the start point; the seed combines a stable hash of the start position with
    /// the material type, so the same inputs always give the same path.
    /// </summary>
    protected virtual void growPath()
    {
        var result = new List<PathPoint3D>();

        result.Add(Points[0]);

        var pointA = Points[0];
        // this should provide enough variance
        System.Random rng = new System.Random(Utils.GetStableHashCode(pointA.Point.ToString()) + pathMaterial.type.GetHashCode());

        // Each axis offset lies in [-jiggle, jiggle) and is truncated toward zero, e.g. jiggle 10
        // and a draw of 0.73 gives 0.46 * 10 = 4.6, so a step of 4.
        for (int i = 1; i < subdivisions; i++) {
            double doubleX = rng.NextDouble()*2 - 1;
            double doubleY = rng.NextDouble()*2 - 1;
            double doubleZ = rng.NextDouble()*2 - 1;

            float offsetX = (float)doubleX;
            float offsetY = (float)doubleY;
            float offsetZ = (float)doubleZ;

            offsetX *= jiggleMaxOffsetDistance;
            offsetY *= jiggleMaxOffsetDistance;
            offsetZ *= jiggleMaxOffsetDistance;

            Vector3 point = result[i - 1].Point;
            Vector3 newPosition = new Vector3((int)point.x + (int)offsetX, (int)point.y + (int)offsetY, (int)point.z + (int)offsetZ);  


            // Nudges y by half the jiggle (integer division, so 5 gives 2) when it rises near the
            // start height plus base height or drops below that half-jiggle value.
            if(newPosition.y > startPoint.y + TerrainFromBiomeCellData.BaseHeight - (jiggleMaxOffsetDistance/2))
                newPosition.y -= (jiggleMaxOffsetDistance/2);
            else if(newPosition.y < (jiggleMaxOffsetDistance/2))
                newPosition.y += (jiggleMaxOffsetDistance/2);

            var newPoint = new PathPoint3D
            {
                Parent = this,
                Point = newPosition,
            };

            result.Add(newPoint);
        }

        this.Points.Clear();
        this.Points.AddRange(result);
    }

    protected virtual void smoothenPath()
    {
        var result = new List<Vector3>();
        var smooth = new List<PathPoint3D>();

        // smooth specified sub-section of path
        var vecs = Points.Select(P => P.Point).ToArray();
        // The Bezier output is wrapped with the original first and last points, so the smoothed
        // path keeps its exact endpoints and has two more points than the curve.
        RandomWorldGenerator.Instance.Bezier.BezierVector3D(vecs,
            smoothPointsOnCurve, out result);

        PathPoint3D startPoint = new PathPoint3D
        {
            Parent = this,
            Point = vecs[0],
        };

        smooth.Add(startPoint);

        for(int i = 0; i < result.Count; i++)
        {
            var point = new PathPoint3D
            {
                Parent = this,
                Point = result[i],
            };

            smooth.Add(point);
        }

        PathPoint3D endPoint = new PathPoint3D
        {
            Parent = this,
            Point = vecs[vecs.Length-1],
        };

        smooth.Add(endPoint);

        Points = smooth;
    }

    /// <summary>
    /// Flattens each point to the biome height at its x, z, clamped at 0; the first two and last
    /// two points are set to height 0.
    /// </summary>
    protected virtual void generatePointHeights()
    {
        // generate heights for each pointeration
        // we use a slightly lower base value than actual point,
        // so we add a ~4x height factor boost
        for(int i = 0; i < Points.Count; i++)
        {
            var pathPoint = Points[i];

            float height = 0;
            // Indices 0, 1, Count - 2 and Count - 1 take this branch.
            if(i < 2 || i > Points.Count - 3)
                height = 0;
            else
            {
                height = RandomWorldGenerator.Instance.biomeProvider.GetFullHeightAt(
                pathPoint.Point.x, pathPoint.Point.z);

                if(height < 0) height = 0;
            }

            pathPoint.Point = new Vector3(pathPoint.Point.x, height, pathPoint.Point.z);

            Points[i] = pathPoint;
        }
    }

    protected virtual void generatePointWidths()
    {

        var pathPoint = Points[0];
        // this should provide enough variance
        System.Random rng = new System.Random(Utils.GetStableHashCode(pathPoint.Point.ToString()));

        for(int i = 0; i < Points.Count; i++)
        {
            PathPoint3D point = Points[i];

            // Endpoints keep the full squared radius so the tunnel opens at its base size.
            if(i == 0 || i == Points.Count - 1)
            {
                point.RadiusSqr = this.RadiusSqr;
                Points[i] = point;
                continue;
            }

            double result = rng.NextDouble();
            // A draw r in [0, 1) becomes clamp(r + 0.25, 0.5, 1.25): r = 0.1 gives 0.5 and r = 0.9
            // gives 1.15. The factor scales the squared radius, so 0.5 narrows the real radius to
            // about 0.71 of the base.
            float clampedResult = Mathf.Clamp((float)result+0.25f,0.5f ,1.25f);

            float _radiusSqr = clampedResult * this.RadiusSqr;

            point.RadiusSqr = _radiusSqr;
            Points[i] = point;
        }
    }

    #endregion

    #region Utility Methods
    /// <summary>
    /// Each normal points from a point toward the next one; GetPointToLineDistance3D relies on it
    /// being unit length and aimed at pointB.
    /// </summary>
    protected void generateNormals()
    {
        for(int i = 0; i < Points.Count; i++)
        {
            var firstPoint = Points[i];

            // The last point has no successor, so it reuses the previous point's normal.
            if(i < Points.Count - 1)
            {
                var secondPoint = Points[i+1];
                firstPoint.Normal = (secondPoint.Point - Points[i].Point);
                firstPoint.Normal.Normalize();
            }

            else
                firstPoint.Normal = Points[i-1].Normal;

            Points[i] = firstPoint;
        }
    }

    protected void generateBoundingBox()
    {
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float minZ = float.MaxValue;

        float maxX = float.MinValue;
        float maxY = float.MinValue;
        float maxZ = float.MinValue;

        getMinMaxBounds(ref minX, ref minY, ref minZ,
            ref maxX, ref maxY, ref maxZ);

        // The box spans the min and max of this path and its children, padded by the cave radius
        // on every side.
        this.BoundingBox = new Rect3D(minX - this.Radius, minY - this.Radius, minZ - this.Radius,
            (maxX - minX) + (this.Radius * 2), (maxY - minY) + (this.Radius * 2), (maxZ - minZ) + (this.Radius * 2f));
    }

    protected void getMinMaxBounds(ref float minX, ref float minY, ref float minZ,
        ref float maxX, ref float maxY, ref float maxZ)
    {
        if(this.Points != null)
            for(int i = 0; i < this.Points.Count - 1; i++)
            {
                // min values
                var point = this.Points[i].Point;
                minX = Mathf.Min(point.x, minX);
                minY = Mathf.Min(point.y, minY);
                minZ = Mathf.Min(point.z, minZ);

                // max values
                maxX = Mathf.Max(point.x, maxX);
                maxY = Mathf.Max(point.y, maxY);
                maxZ = Mathf.Max(point.z, maxZ);
            }
        // Recursion widens the same ref bounds with every child's points.
        for(int i = 0; i < this.children.Count; i++)
            this.children[i].getMinMaxBounds(ref minX, ref minY, ref minZ,
            ref maxX, ref maxY, ref maxZ);
    }


    // we generate sub boxes so we don't bother checking
    // enormous amounts of points

    // ofc, if statistically speaking there's more than 2? children
    // this method of storing child boxes seems less and less efficient

    protected void generateSubBoundingBoxes()
    {
        // One box per segment, each padded by the radius, so a point can only hit segment i if it
        // lies inside box i.
        this.SubBoundingBoxes = new Rect3D[this.Points.Count - 1]; 

        for(int i = 0; i < this.Points.Count - 1; i++)
        {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float minZ = float.MaxValue;

            float maxX = float.MinValue;
            float maxY = float.MinValue;
            float maxZ = float.MinValue;

            var currentPoint = this.Points[i].Point;
            var nextPoint = this.Points[i + 1].Point;

            // min values
            minX = Mathf.Min(currentPoint.x, nextPoint.x);
            minY = Mathf.Min(currentPoint.y, nextPoint.y);
            minZ = Mathf.Min(currentPoint.z, nextPoint.z);

            // max values
            maxX = Mathf.Max(currentPoint.x, nextPoint.x);
            maxY = Mathf.Max(currentPoint.y, nextPoint.y);
            maxZ = Mathf.Max(currentPoint.z, nextPoint.z);

            this.SubBoundingBoxes[i] = new Rect3D(minX - this.Radius, minY - this.Radius, minZ - this.Radius,
                (maxX - minX) + (this.Radius * 2), (maxY - minY) + (this.Radius * 2), (maxZ - minZ) + (this.Radius * 2f));

        }
    }


    // note - we need to store the normals BOTH ways.
    // (infini wouldn't work, as normal is opposite to this one)
    protected float GetPointToLineDistance3D(Vector3 point, 
        Vector3 pointA, Vector3 pointB, 
        Vector3 normal, out Vector3 pointOnLine)
    {
        // With a unit normal along A to B, the dot products give positions along the segment;
        // pointDot - startDot is how far the foot of the perpendicular sits from A.
        float startDot = Vector3.Dot(normal, pointA);
        float endDot = Vector3.Dot(normal, pointB);
        float pointDot = Vector3.Dot(normal, point);

        // For example A (0,0,0), B (10,0,0), normal (1,0,0) and point (4,3,0) give t = 4, foot
        // (4,0,0) and a return value of 9.
        pointOnLine = pointA + normal * (pointDot-startDot); 

        // Outside the span, e.g. point (12,0,0) above, a zero vector and the large sentinel are
        // returned, which isInside takes as the cue to test endpoint spheres.
        if (pointDot < startDot || pointDot > endDot)
        {
            pointOnLine = Vector3.zero;
            return 100000000.0f;
        }

        return DistanceSqr(pointOnLine, point);
    }

    // no need to sqrt when we can just square and compare
    protected float DistanceSqr(Vector3 pointA, Vector3 pointB)
    {
        // ab = b-a
        // ab^2 = b-a^2
        Vector3 abs = (pointA - pointB);
        // Squared Euclidean distance, matching the squared radii it is compared with.
        return (abs.x * abs.x) + (abs.y * abs.y) + (abs.z * abs.z);
    }
    #endregion
}
