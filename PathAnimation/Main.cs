using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Petzold.Shapes;

namespace PathAnimation {
    /// <summary>
    /// Animates a property along a Geometry. On Begin, it flattens the path into points and builds
    /// a key-frame Storyboard. The Storyboard is rebuilt only after a property change marks it
    /// dirty.
    /// </summary>
    public abstract class BaseAnimationUsingPath : DependencyObject {
        #region Constructor
        public BaseAnimationUsingPath() {
        }
        #endregion
        /// <summary>
        /// DependencyProperty that specifies when the <see cref="BaseAnimationUsingPath"/> should begin playing
        /// </summary>
        public static readonly DependencyProperty BeginTimeProperty = DependencyProperty.Register("BeginTime", typeof(TimeSpan), typeof(BaseAnimationUsingPath), new PropertyMetadata(TimeSpan.Zero, new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// Specifies the time that <see cref="BaseAnimationUsingPath"/> takes to animate the element between its source and destination properties
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(BaseAnimationUsingPath), new PropertyMetadata(TimeSpan.FromSeconds(1), new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// Specifies whether the animation created by <see cref="BaseAnimationUsingPath"/> reverses itself after it has completed
        /// </summary>
        public static readonly DependencyProperty AutoReverseProperty = DependencyProperty.Register("AutoReverse", typeof(Boolean), typeof(BaseAnimationUsingPath), new PropertyMetadata(false, new PropertyChangedCallback(OnAutoReversePropertyChanged)));

        /// <summary>
        /// DependencyProperty that specifies a value that determines how this animation behaves when it is not active.
        /// </summary>
        public static readonly DependencyProperty FillBehaviorProperty = DependencyProperty.Register("FillBehavior", typeof(FillBehavior), typeof(BaseAnimationUsingPath), new PropertyMetadata(FillBehavior.HoldEnd, new PropertyChangedCallback(OnFillBehaviorPropertyChanged)));

        /// <summary>
        /// DependencyProperty that specifies how many this animation repeats its <see cref="Duration"/> before it stops
        /// </summary>
        public static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.Register("RepeatBehavior", typeof(RepeatBehavior), typeof(BaseAnimationUsingPath), new PropertyMetadata(new RepeatBehavior(1), new PropertyChangedCallback(OnRepeatBehaviorPropertyChanged)));

        /// <summary>
        /// DependencyProperty that specifies the <see cref="Geometry"/> Object that defines the path that <see cref="BaseAnimationUsingPath"/> uses to animate <see cref="Target"/> property<br/>
        /// Note: Can't be a <see cref="GeometryGroup"/>
        /// </summary>
        public static readonly DependencyProperty PathGeometryProperty = DependencyProperty.Register("PathGeometry", typeof(Geometry), typeof(BaseAnimationUsingPath), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// DependencyProperty that specifies the name or path of th property to be animated
        /// </summary>
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.Register("TargetProperty", typeof(PropertyPath), typeof(BaseAnimationUsingPath), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// DependencyProperty that specifies the Object which <see cref="TargetProperty"/> property is going to be animated
        /// </summary>
        public static readonly DependencyProperty TargetPropertyDP = DependencyProperty.Register("Target", typeof(DependencyObject), typeof(BaseAnimationUsingPath), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// DependencyProperty that specifies the maximum tolerance for the accuracy of the line used to represent the geometry path, please refer to <see cref="PathGeometryHelper"/> for more information.
        /// </summary>
        public static readonly DependencyProperty ToleranceProperty = DependencyProperty.Register("Tolerance", typeof(double), typeof(BaseAnimationUsingPath), new PropertyMetadata((double)10, new PropertyChangedCallback(OnTolerancePropertyChanged)));
        #region Methods for public properties accessors

        /// <summary>
        /// Specifies when the <see cref="BaseAnimationUsingPath"/> should begin playing
        /// </summary>
        public TimeSpan BeginTime {
            get { return (TimeSpan)GetValue(BeginTimeProperty); }
            set { SetValue(BeginTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the time <see cref="BaseAnimationUsingPath"/> takes to animate the element between its source and destination properties<br/>
        /// Note: '<see cref="BaseAnimationUsingPath"/>' is the base class for all animations using '<see cref="PathGeometry"/>'
        /// </summary>
        public TimeSpan Duration {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Gets or sets a whether the animation created by <see cref="BaseAnimationUsingPath"/> reverses after it has completed<br/>
        /// Note: '<see cref="BaseAnimationUsingPath"/>' is the base class for all animations using '<see cref="PathGeometry"/>'
        /// </summary>
        public bool AutoReverse {
            get { return (bool)GetValue(AutoReverseProperty); }
            set { SetValue(AutoReverseProperty, value); }
        }
        private static void OnAutoReversePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            BaseAnimationUsingPath myBase = d as BaseAnimationUsingPath;
            if (myBase == null)
                return;

            if (e.NewValue == e.OldValue)
                return;

            // This value is copied straight onto an existing Story rather than forcing a rebuild.
            // Before the first build, CreateStory reads it from the property. FillBehavior and
            // RepeatBehavior follow the same rule.
            if (myBase.Story != null)
                myBase.Story.AutoReverse = (bool)e.NewValue;
        }

        /// <summary>
        /// Gets or sets a value that determines how this animation behaves when it is not active.
        /// </summary>
        public FillBehavior FillBehavior {
            get { return (FillBehavior)GetValue(FillBehaviorProperty); }
            set { SetValue(FillBehaviorProperty, value); }
        }
        private static void OnFillBehaviorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            BaseAnimationUsingPath myBase = d as BaseAnimationUsingPath;
            if (myBase == null)
                return;

            if (e.NewValue == e.OldValue)
                return;

            if (myBase.Story != null)
                myBase.Story.FillBehavior = (FillBehavior)e.NewValue;
        }

        /// <summary>
        /// Gets or sets a how this animation repeats its <see cref="Duration"/> before it stops
        /// </summary>
        public RepeatBehavior RepeatBehavior {
            get { return (RepeatBehavior)GetValue(RepeatBehaviorProperty); }
            set { SetValue(RepeatBehaviorProperty, value); }
        }
        private static void OnRepeatBehaviorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            BaseAnimationUsingPath myBase = d as BaseAnimationUsingPath;
            if (myBase == null)
                return;

            if (e.NewValue == e.OldValue)
                return;

            if (myBase.Story != null)
                myBase.Story.RepeatBehavior = (RepeatBehavior)e.NewValue;
        }

        /// <summary>
        /// Gets or sets the <see cref="Geometry"/> Object that defines the path that<br/>
        /// <see cref="BaseAnimationUsingPath"/> uses to<br/>
        /// animate the <see cref="Target"/> property<br/>
        /// Note: Can't be a <see cref="GeometryGroup"/>
        /// </summary>
        public Geometry PathGeometry {
            get { return (Geometry)GetValue(PathGeometryProperty); }
            set { SetValue(PathGeometryProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name or path of th property to be animated
        /// </summary>
        public PropertyPath TargetProperty {
            get { return (PropertyPath)GetValue(TargetPropertyProperty); }
            set { SetValue(TargetPropertyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Object which <see cref="TargetProperty"/> property is going to be animated
        /// </summary>
        public DependencyObject Target {
            get { return (DependencyObject)GetValue(TargetPropertyDP); }
            set { SetValue(TargetPropertyDP, value); }
        }

        /// <summary>
        /// Gets or sets the maximum tolerance for the accuracy of the line used to represent the geometry path, please refer to <see cref="PathGeometryHelper"/> for more information.
        /// </summary>
        public double Tolerance {
            get { return (double)GetValue(ToleranceProperty); }
            set { SetValue(ToleranceProperty, value); }
        }
        private static void OnTolerancePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            BaseAnimationUsingPath myBase = d as BaseAnimationUsingPath;
            if (myBase == null)
                return;

            if (e.NewValue == e.OldValue)
                return;

            double newValue = (double)e.NewValue;
            // Zero or negative tolerance is replaced by the default 10. That nested set runs this
            // callback again with 10.
            if (newValue <= 0)
                myBase.Tolerance = 10;

            myBase.IsStoryDirty = true;
        }

        #endregion

        #region Methods implementing ProperytChanged

        /// <summary>
        /// A change to timing, path, target or tolerance marks the Story for rebuild on the next
        /// Begin.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            BaseAnimationUsingPath myBase = d as BaseAnimationUsingPath;
            if (myBase == null)
                return;

            if (e.NewValue == e.OldValue)
                return;

            myBase.IsStoryDirty = true;
        }

        #endregion

        #region Member variables not dependency properties

        /// <summary>
        /// Story is null until Begin builds it, and again after a build finds unusable inputs.
        /// Pause, Stop, Resume and Seek then do nothing.
        /// </summary>
        internal Storyboard Story { get; set; }
        internal bool IsStoryDirty {
            get { return _isStoryDirty; }
            set { _isStoryDirty = value; }
        }
        private bool _isStoryDirty = true;

        #endregion
    
        #region Abstract methods
        /// <summary>
        /// Creates the storyboard using the poperties of '<see cref="BaseAnimationUsingPath"/>'
        /// </summary>
        public abstract void CreateStory();
    
        #endregion

        #region Methods for public methods from '<see cref="Storyboard"/>

        public void Begin() {
            // The Story is rebuilt only when dirty, so a second Begin with unchanged properties
            // replays the same Storyboard.
            CreateStory();
            if (Story != null)
                Story.Begin();
        }
        public void Pause() {
            if (Story != null)
                Story.Pause();
        }
        public void Stop() {
            if (Story != null)
                Story.Stop();
        }
        public void Resume() {
            if (Story != null)
                Story.Resume();
        }
        public void Seek(TimeSpan Time) {
            if (Story != null)
                Story.Seek(Time);
        }

        #endregion

        #region Completed event

        public event EventHandler Completed;

        protected virtual void OnCompleted(EventArgs e) {
            // Raised from the Story's Completed event, with this animation as the sender.
            EventHandler handler = Completed;
            if (handler != null)
                handler(this, e);
        }
      
        #endregion

        #region Helper methods

        //https://msdn.microsoft.com/en-us/library/system.windows.media.pathgeometry.flatten(v=vs.110).aspx
        //This is the return value of PathGeometryHelper.FlattenGeometry()
        internal List<Point> GetPointsOnFlattenedPath(PathGeometry FlattenedPath, out double Length) {
            // Returns the start point followed by every flattened point, and sets Length to the
            // polyline length. For example, (0,0), (3,4), (3,10) gives 5 + 6 = 11. A path with
            // other than exactly one figure yields null. Any segment other than PolyLineSegment or
            // LineSegment throws.
            List<Point> myPaths = new List<Point>();
            Length = 0;
            if (FlattenedPath.Figures.Count != 1)
                return null;

            PathFigure Figure = FlattenedPath.Figures[0];

            Point lastPoint = Figure.StartPoint;
            myPaths.Add(Figure.StartPoint);
            foreach (PathSegment pathSegment in Figure.Segments) {
                if (pathSegment is PolyLineSegment) {
                    PolyLineSegment myPolyLine = pathSegment as PolyLineSegment;
                    foreach (Point P in myPolyLine.Points) {
                        Length += CalculateDistance(lastPoint, P);
                        lastPoint = P;
                        myPaths.Add(P);
                    }
                } else if (pathSegment is LineSegment) {
                    LineSegment myLine = pathSegment as LineSegment;
                    Length += CalculateDistance(lastPoint, myLine.Point);
                    lastPoint = myLine.Point;
                    myPaths.Add(myLine.Point);
                } else
                    throw new Exception("GetIntersectionPoint - unexpected path segment type: " + pathSegment.ToString());
            }

            return myPaths;
        }
        internal double CalculateDistance(Point A, Point B) {
            // Straight-line distance: (0,0) to (3,4) is 5.
            return Math.Sqrt(Math.Pow(A.X - B.X, 2) + Math.Pow(A.Y - B.Y, 2));
        }
        /// <summary>
        /// Creates the storyboard using the properties of '<see cref="BaseAnimationUsingPath"/>' around <paramref name="animation"/>,
        /// handing <paramref name="addKeyFrame"/> the key time and the point of each point on the flattened path
        /// </summary>
        internal void CreateStory(Timeline animation, Action<TimeSpan, Point> addKeyFrame) {
            //Should we make a Story
            if (IsStoryDirty == false)
                return;

            // A missing target, property or path, or a GeometryGroup, leaves no Story. The dirty
            // flag stays set, so a later Begin tries again.
            if (Target == null || TargetProperty == null || PathGeometry == null || PathGeometry is GeometryGroup) {
                Story = null;
                return;
            }

            // Each rebuild makes a new Storyboard, while the Completed event belongs to this
            // object, so its handlers survive rebuilds.
            Story = new Storyboard();
            Story.BeginTime = BeginTime;
            Story.Duration = Duration;
            Story.AutoReverse = AutoReverse;
            Story.FillBehavior = FillBehavior;
            Story.RepeatBehavior = RepeatBehavior;
            Story.Completed += (sender, e) => { OnCompleted(e); };

            // Target and property are set on the Storyboard, and the child animation inherits
            // them.
            Storyboard.SetTarget(Story, Target);
            Storyboard.SetTargetProperty(Story, TargetProperty);

            PathGeometryHelper myHelper = new PathGeometryHelper();
            PathGeometry FlattenedPath = myHelper.FlattenGeometry(PathGeometry, Tolerance);
            double TotalLength;
            List<Point> myPaths = GetPointsOnFlattenedPath(FlattenedPath, out TotalLength);
            if (myPaths == null || myPaths.Count == 0) {
                Story = null;
                return;
            }

            // The first point is pinned at time zero.
            addKeyFrame(TimeSpan.Zero, myPaths[0]);

            double lastLength = 0;
            // Key times follow distance along the path, so the speed is constant. With segments of
            // 5 and 6 (total 11) over 2000 ms, frames fall at 0, 909 and 2000 ms.
            for (int i = 0; i < myPaths.Count - 1; i++) {
                lastLength += CalculateDistance(myPaths[i], myPaths[i + 1]);
                double ratio = lastLength / TotalLength;
                // This TimeSpan constructor takes whole milliseconds, so each key time is
                // truncated.
                addKeyFrame(new TimeSpan(0, 0, 0, 0, (int)(Duration.TotalMilliseconds * ratio)), myPaths[i + 1]);
            }
            Story.Children.Add(animation);

            IsStoryDirty = false;
        }
        #endregion 

    }

    public class PointAnimationUsingPath : BaseAnimationUsingPath {
        /// <summary>
        /// Moves a Point property through every flattened path point using linear key frames.
        /// </summary>
        public override void CreateStory() {
            PointAnimationUsingKeyFrames myPointAnimation = new PointAnimationUsingKeyFrames();
            CreateStory(myPointAnimation, (keyTime, point) => {
                LinearPointKeyFrame keyFrame = new LinearPointKeyFrame();
                keyFrame.KeyTime = keyTime;
                keyFrame.Value = point;
                myPointAnimation.KeyFrames.Add(keyFrame);
            });
        }
    }

    /// <summary>
    /// Which coordinate of the points along the path a <see cref="DoubleAnimationUsingPath"/> animates its property with
    /// </summary>
    public enum PathAnimationSource { X, Y }

    /// <summary>
    /// Animates a double property with one coordinate of the path. An X instance and a Y instance
    /// on the same path and duration move an element along it, as BeeFlight does with Canvas.Left
    /// and Canvas.Top.
    /// </summary>
    public class DoubleAnimationUsingPath : BaseAnimationUsingPath {
        /// <summary>
        /// DependencyProperty that specifies which coordinate of the points along <see cref="BaseAnimationUsingPath.PathGeometry"/> gives the animated value
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(PathAnimationSource), typeof(DoubleAnimationUsingPath), new PropertyMetadata(PathAnimationSource.X, new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// Gets or sets which coordinate of the points along <see cref="BaseAnimationUsingPath.PathGeometry"/> gives the animated value
        /// </summary>
        public PathAnimationSource Source {
            get { return (PathAnimationSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public override void CreateStory() {
            DoubleAnimationUsingKeyFrames myDoubleAnimation = new DoubleAnimationUsingKeyFrames();
            CreateStory(myDoubleAnimation, (keyTime, point) => {
                LinearDoubleKeyFrame keyFrame = new LinearDoubleKeyFrame();
                keyFrame.KeyTime = keyTime;
                // Source is read while frames are built. A later change takes effect on the next
                // rebuild, which its change callback requests.
                keyFrame.Value = Source == PathAnimationSource.X ? point.X : point.Y;
                myDoubleAnimation.KeyFrames.Add(keyFrame);
            });
        }
    }
}
