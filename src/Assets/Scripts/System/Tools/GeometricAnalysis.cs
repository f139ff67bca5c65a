/*
 * 2D geometry helpers on Vector2: a point-in-polygon test by ray casting, segment intersection
 * tests, point-on-segment checks with Mathf.Approximately tolerance, point-to-segment distance,
 * and the bounding box and centre of a sprite's vertices. IsInside calls CrossDetect for each
 * polygon edge, including the closing one. IsCrossed with an out point combines Intersect with
 * BelongTo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
  public class GeometricAnalysis
  {

   

   
    /// <summary>
    /// Ray casting: counts the edges crossed by a horizontal ray from the point to the rightmost
    /// vertex x. An odd count means inside. An edge is not counted where the ray meets its upper
    /// end, so a vertex that the path passes through is counted once.
    /// </summary>
    public bool IsInside(Vector2 point, Vector2[] path)
    {
      float maxX = float.MinValue;
      float minX = float.MaxValue;

      for (int i = 0; i < path.Length; i++)
      {
        if (path[i].x > maxX) maxX = path[i].x;
        if (path[i].x < minX) minX = path[i].x;
      }

      List<float> crosses  = new List<float>();

      for (int i = 0; i < path.Length-1; i++)
      {
        float cross;
        if (CrossDetect(point.x, maxX, point.y, path[i], path[i+1], out cross) &&
            point.y != Mathf.Max(path[i].y, path[i+1].y))
        {
          crosses.Add(cross);
        }
      }

      float fCross;
      // The closing edge from the last vertex back to the first, so the path need not repeat its
      // first point.
      if (CrossDetect(point.x, maxX, point.y, path[path.Length-1], path[0], out fCross) &&
          point.y != Mathf.Max(path[path.Length-1].y, path[0].y))
      {
        crosses.Add(fCross);
      }

      if (crosses.Count%2 == 0) return false;
      return true;
    }

    public bool CrossDetect(float begin, float end, float y, Vector2 pA, Vector2 pB, out float x)
    {
      return CrossDetect(begin, end, y, pA.x, pA.y, pB.x, pB.y, out x);
    }

    /// <summary>
    /// Swaps endpoints so A is the lower one, then finds the edge's x at height y from x = pB * y +
    /// pA, with pB the change in x per unit of y. Example: edge (0,0)-(2,4) at y = 2 gives pB 0.5,
    /// pA 0 and x 1.
    /// </summary>
    public bool CrossDetect(float begin, float end, float y, float pAx, float pAy, float pBx, float pBy, out float x)
    {
      if (pAy > pBy)
      {
        float tx = pAx;
        pAx = pBx;
        pBx = tx;
        float ty = pAy;
        pAy = pBy;
        pBy = ty;
      }

      float pY = y;
      float pB = (pAx-pBx)/(pAy-pBy);
      float pA = pAx - pB*pAy;
      float pX = pB*pY + pA;

      // Counts a hit only when y lies within the edge's height and x within the ray, whose ends
      // may come in either order; on a miss x is 0.
      if (pAy <= pY && pBy >= pY &&
          Mathf.Min(begin, end) <= pX &&
          Mathf.Max(begin, end) >= pX)
      {
        x = pX;
        return true;
      }

      x = 0;
      return false;
    }

    public bool IsCrossed(Vector2 Abegin, Vector2 Aend, Vector2 Bbegin, Vector2 Bend, out Vector2 cross)
    {
      // Intersect works on infinite lines; requiring the point on both segments makes this a
      // segment test. Since BelongTo is inclusive, touching at an end counts here, unlike in the
      // four-argument IsCrossed.
      cross = Intersect(Abegin, Aend, Bbegin, Bend);
      return BelongTo(Abegin, Aend, cross) && BelongTo(Bbegin, Bend, cross);
    }

    public Vector2 Intersect(Vector2 Abegin, Vector2 Aend, Vector2 Bbegin, Vector2 Bend)
    {
      float pAx = Abegin.x;
      float pAY = Abegin.y;
      float pBx = Aend.x - Abegin.x;
      float pBy = Aend.y - Abegin.y;

      float pCx = Bbegin.x;
      float pCy = Bbegin.y;
      float pDx = Bend.x - Bbegin.x;
      float pDy = Bend.y - Bbegin.y;

      // Solves the two line equations: for A (0,0)-(2,2) and B (0,2)-(2,0) the fractions are 8/8
      // and -8/-8, giving (1,1). Parallel lines make the denominators zero, so the result is not
      // finite.
      float pXx = (pAx*pBy*pDx - pCx*pDy*pBx - pAY*pBx*pDx + pCy*pBx*pDx)/(pBy*pDx - pDy*pBx);
      float pXy = (pAY*pBx*pDy - pCy*pDx*pBy - pAx*pBy*pDy + pCx*pBy*pDy) / (pBx*pDy - pDx*pBy);

      return new Vector2(pXx, pXy);
    }

    /*
     * определяет, пересекаются ли 2 отрезка; касание концом отрезка
     * или лежание на одной прямой пересечением не считается
     * <param name="start1">начало первой линии</param>
     * <param name="end1">конец первой линии</param>
     * <param name="start2">начало второй линии</param>
     * <param name="end2">конец второй линии</param>
     * <returns>true если они пересекаются</returns>
     */
    public bool IsCrossed(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2)
    {
      Vector2 line1 = end1-start1;
      Vector2 line2 = end2-start2;
      float A1 = -line1.y;
      float B1 = line1.x;
      float C1 = -(A1*start1.x + B1*start1.y);
 
      float A2 = -line2.y;
      float B2 = line2.x;
      float C2 = -(A2 * start2.x + B2 * start2.y);

      // Zn and Zk put the ends of the first segment into the second line's equation; a product of
      // zero or more means both ends are on one side, or one is on the line. Example: (0,0)-(2,2)
      // with (0,2)-(2,0) gives Zn -4, Zk 4, Wn 4 and Wk -4, so true.
      float Zn = A2 * start1.x + B2 * start1.y + C2;
      float Zk = A2 * end1.x + B2 * end1.y + C2;
 
      float Wn = A1 * start2.x + B1 * start2.y + C1;
      float Wk = A1 * end2.x + B1 * end2.y + C1;

      if (Zn * Zk >= 0 || Wn * Wk >= 0)
      {
        return false;
      }

      return true;
    }
 

    public bool BelongTo(Vector2 line, Vector2 point)
    {
      // Zero cross product means the point is collinear with the vector from the origin. Compared
      // with Mathf.Approximately, so small rounding error is tolerated.
      return Mathf.Approximately(point.x*line.y, point.y*line.x);
    }

    public bool BelongTo(Vector2 begin, Vector2 end, Vector2 point)
    {
      // On the segment means collinear with it and inside its bounding box on both axes.
      return BelongTo(end - begin, point - begin) &&
             InRange(begin.x, end.x, point.x) &&
             InRange(begin.y, end.y, point.y);
    }

    public  bool InRange(float borderA, float borderB, float val)
    {
      // True when val lies between the borders, inclusive. Compared with Mathf.Approximately too.
      return Mathf.Approximately(Mathf.Abs(borderB - val) + Mathf.Abs(borderA - val), Mathf.Abs(borderB - borderA));
    }

    /// <summary>
    /// Projects the point onto the segment, using only its first two entries, and clamps to the
    /// ends. Example: segment (0,0)-(4,0) and point (2,3) give t 8, dot 16, foot (2,0) and distance
    /// 3; a zero-length segment returns at the first check, so there is no division by zero.
    /// </summary>
    public float Distance(Vector2 point, Vector2[] segment)
    {
      Vector2 v = segment[1] - segment[0];
      float t = Vector2.Dot(point - segment[0], v);
 
      if (t <= 0.0f) return Vector2.Distance(point, segment[0]);
      float dot = Vector2.Dot(v, v);
      if (dot <= t) return Vector2.Distance(point, segment[1]);
 
      var tt = t/dot;
      Vector2 pv = segment[0] + tt * v;
      return Vector2.Distance(point, pv);
    }

    public float Distance(Vector2 point, Vector2 s0, Vector2 s1)
    {
      Vector2 v = s1 - s0;
      float t = Vector2.Dot(point - s0, v);
 
      if (t <= 0.0f) return Vector2.Distance(point, s0);
      float dot = Vector2.Dot(v, v);
      if (dot <= t) return Vector2.Distance(point, s1);
 
      var tt = t/dot;
      Vector2 pv = s0 + tt * v;
      return Vector2.Distance(point, pv);
    }

    public void FindShapeBorder(Sprite sprite, out Vector2 minPoint, out Vector2 maxPoint)
    {
      float minX = float.MaxValue;
      float minY = float.MaxValue;
      float maxX = float.MinValue;
      float maxY = float.MinValue;

      // A null sprite or one without vertices leaves the box inverted, from MaxValue to MinValue,
      // and FindShapeCenter then gives (0,0) as the two cancel.
      if (sprite!=null)
      {
        foreach (var vertexPos in sprite.vertices)
        {
          if (vertexPos.x > maxX)
          {
            maxX = vertexPos.x;
          }
          if (vertexPos.y > maxY)
          {
            maxY = vertexPos.y;
          }
          if (vertexPos.x < minX)
          {
            minX = vertexPos.x;
          }
          if (vertexPos.y < minY)
          {
            minY = vertexPos.y;
          }
        }
      }
      minPoint = new Vector2(minX, minY);
      maxPoint = new Vector2(maxX, maxY);
    }

    public Vector2 FindShapeCenter(Sprite sprite)
    {
      Vector2 minPoint, maxPoint;
      FindShapeBorder(sprite, out minPoint, out maxPoint);
      // Centre of the bounding box, not the mean of the vertices.
      return (minPoint + maxPoint)*0.5f;
    }


  }
}
