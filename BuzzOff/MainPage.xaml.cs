/*
 * Starts a bee's flight by animating Canvas.Left and Canvas.Top from the X and Y of one path
 * geometry over the same duration. It records _flying, _flightType and _selectedGeo for the click
 * handler, DrawGeometry and BeeFlight_Completed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BuzzOff
{
    public partial class MainPage : UserControl
    {
        // Flies the bee along the flight path that the page's resources keep under flightType's name
        private void BeeFlight(string flightType, UIElement bee, int seconds, double tolerance)
        {
            this._flying = true;
            this._flightType = flightType;
            // The resource named by flightType must exist and be a Geometry, or the cast throws.
            this._selectedGeo = (Geometry)this.Resources[flightType];
            // Must follow the assignment above, since DrawGeometry reads _selectedGeo.
            this.DrawGeometry(tolerance);
            bee.Visibility = Visibility.Visible;

            this._animX = this.FlightAnimation(bee, "(Canvas.Left)", PathAnimation.PathAnimationSource.X, seconds, tolerance);
            this._animY = this.FlightAnimation(bee, "(Canvas.Top)", PathAnimation.PathAnimationSource.Y, seconds, tolerance);
            // Only the X animation signals completion. Each flight builds new animations, so the
            // handler is attached once per flight.
            this._animX.Completed += new EventHandler(this.BeeFlight_Completed);
            this._animX.Begin();
            this._animY.Begin();
        }

        /// <summary>
        /// Builds one axis animation from _selectedGeo, so it must be called after that field is
        /// set.
        /// </summary>
        private PathAnimation.DoubleAnimationUsingPath FlightAnimation(UIElement bee, string property, PathAnimation.PathAnimationSource source, int seconds, double tolerance)
        {
            return new PathAnimation.DoubleAnimationUsingPath()
            {
                Target = bee,
                TargetProperty = new PropertyPath(property),
                PathGeometry = this._selectedGeo,
                Duration = TimeSpan.FromSeconds(seconds),
                Tolerance = tolerance,
                Source = source
            };
        }
    }
}
