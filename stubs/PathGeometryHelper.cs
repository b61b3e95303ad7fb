// Stand-in for Charles Petzold's Petzold.Shapes.PathGeometryHelper, which no package registry serves.
// Written here from its callers (PathAnimation's CreateStory and BuzzOff's DrawGeometry), with only the
// member they call. Silverlight 5 cannot flatten a geometry itself, which is why this exists.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Petzold.Shapes {
    public class PathGeometryHelper {
        /// <summary>
        /// Returns a new <see cref="PathGeometry"/> with one <see cref="PathFigure"/> for each figure of <paramref name="geometry"/>,
        /// each holding one <see cref="PolyLineSegment"/> that stays within <paramref name="tolerance"/> of the figure's lines and curves
        /// </summary>
        public PathGeometry FlattenGeometry(Geometry geometry, double tolerance) {
            PathGeometry pathGeometry = geometry as PathGeometry;
            if (pathGeometry == null)
                throw new NotSupportedException("FlattenGeometry - unsupported geometry type: " + geometry.GetType().Name);

            PathGeometry flattened = new PathGeometry();
            foreach (PathFigure figure in pathGeometry.Figures) {
                PolyLineSegment polyLine = new PolyLineSegment();
                Point lastPoint = figure.StartPoint;
                foreach (PathSegment segment in figure.Segments) {
                    int degree;
                    List<Point> points = new List<Point>();
                    if (segment is LineSegment) {
                        degree = 1;
                        points.Add(((LineSegment)segment).Point);
                    } else if (segment is PolyLineSegment) {
                        degree = 1;
                        points.AddRange(((PolyLineSegment)segment).Points);
                    } else if (segment is BezierSegment) {
                        BezierSegment bezier = (BezierSegment)segment;
                        degree = 3;
                        points.AddRange(new Point[] { bezier.Point1, bezier.Point2, bezier.Point3 });
                    } else if (segment is PolyBezierSegment) {
                        degree = 3;
                        points.AddRange(((PolyBezierSegment)segment).Points);
                    } else if (segment is QuadraticBezierSegment) {
                        QuadraticBezierSegment quadratic = (QuadraticBezierSegment)segment;
                        degree = 2;
                        points.AddRange(new Point[] { quadratic.Point1, quadratic.Point2 });
                    } else if (segment is PolyQuadraticBezierSegment) {
                        degree = 2;
                        points.AddRange(((PolyQuadraticBezierSegment)segment).Points);
                    } else
                        throw new NotSupportedException("FlattenGeometry - unsupported path segment type: " + segment.GetType().Name);

                    for (int i = 0; i + degree <= points.Count; i += degree) {
                        Point[] control = new Point[degree + 1];
                        control[0] = lastPoint;
                        for (int j = 1; j <= degree; j++)
                            control[j] = points[i + j - 1];
                        AddFlattenedCurve(polyLine.Points, control, tolerance);
                        lastPoint = control[degree];
                    }
                }

                PathFigure flatFigure = new PathFigure();
                flatFigure.StartPoint = figure.StartPoint;
                flatFigure.IsClosed = figure.IsClosed;
                flatFigure.Segments.Add(polyLine);
                flattened.Figures.Add(flatFigure);
            }
            return flattened;
        }

        // Adds the points of a Bezier curve of any degree (a line is degree 1) after its start, control[0].
        // A curve whose second derivative is at most M strays at most M / (8 n²) from the chords of n equal
        // parameter steps; M is at most degree (degree - 1) times the largest second difference of its control points.
        private static void AddFlattenedCurve(PointCollection polyLine, Point[] control, double tolerance) {
            int degree = control.Length - 1;
            double bend = 0;
            for (int i = 0; i + 2 <= degree; i++) {
                double x = control[i].X - 2 * control[i + 1].X + control[i + 2].X;
                double y = control[i].Y - 2 * control[i + 1].Y + control[i + 2].Y;
                bend = Math.Max(bend, Math.Sqrt(x * x + y * y));
            }
            int steps = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(degree * (degree - 1) * bend / (8 * tolerance))));
            for (int step = 1; step <= steps; step++) {
                double t = (double)step / steps;
                Point[] level = new Point[control.Length];
                control.CopyTo(level, 0);
                for (int n = degree; n > 0; n--)
                    for (int i = 0; i < n; i++)
                        level[i] = new Point(level[i].X + (level[i + 1].X - level[i].X) * t, level[i].Y + (level[i + 1].Y - level[i].Y) * t);
                polyLine.Add(level[0]);
            }
        }
    }
}
