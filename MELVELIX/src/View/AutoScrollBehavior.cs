/*
 * Scrolls a ScrollViewer automatically while a Telerik drag moves over it, once the attached
 * AllowAutoScroll property is set to true on that viewer. Setting it creates or reuses one
 * behavior per viewer from the static dictionary, registers a DragOver handler and creates a 20 ms
 * timer. Each DragOver stores the window-relative cursor position and restarts the timer. Each
 * tick scrolls when that position lies within 40 pixels of an edge, and the timer stops itself
 * once no drag is in progress.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.DragDrop;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace MELVELIX.View
{
    // Manager class for scrolling TreeView when dragging elements.
    public class AutoScrollBehavior
    {
        // Indicates which ScrollViewer behavior has been attached
        static readonly Dictionary<ScrollViewer, AutoScrollBehavior> instances;
        /// <summary>
        /// Only a change to true does any work; setting the property back to false leaves the
        /// handler and timer in place.
        /// </summary>
        public static readonly DependencyProperty AllowAutoScrollProperty = DependencyProperty.RegisterAttached(
            "AllowAutoScroll", typeof (bool), typeof (AutoScrollBehavior), new PropertyMetadata(false, OnAllowAutoScrollChanged));
        // Timer resolution
        DispatcherTimer scrollViewerScrollTimer;
        // Used to know whether the behavior actually has to scroll
        Point previousScrollAdjustPosition;
        // ScrollViewer to be used
        ScrollViewer scrollViewer;

        public static bool GetAllowAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowAutoScrollProperty);
        }

        public static void SetAllowAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowAutoScrollProperty, value);
        }

        static void OnAllowAutoScrollChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            bool value = (bool)args.NewValue;

            if (value)
            {
                // The target object is used as the dictionary key, so the property is meant to be
                // set on a ScrollViewer.
                AutoScrollBehavior behavior = AutoScrollBehavior.GetAttachedBehavior(obj as ScrollViewer);
                behavior.Initialize();
            }
        }

        ScrollViewer AssociatedObject
        {
            get;
            set;
        }

        void Initialize()
        {
            DragDropManager.AddDragOverHandler(this.AssociatedObject, OnScrollDragOver, true);

            this.scrollViewerScrollTimer = new DispatcherTimer();
            this.scrollViewerScrollTimer.Interval = TimeSpan.FromSeconds(0.02);
            this.scrollViewerScrollTimer.Tick += OnScrollViewerScrollTimerCompleted;
        }
        // Static constructor which initializes the dictionary of attached behaviors.
        static AutoScrollBehavior()
        {
            instances = new Dictionary<ScrollViewer, AutoScrollBehavior>();
        }

        /// <summary>
        /// Work done on each tick and on each DragOver: scroll while a drag is running, otherwise
        /// stop the timer and drop the viewer reference so ticks end.
        /// </summary>
        void OnAdjustingScrollViewers()
        {
            if (this.scrollViewer != null && DragDropManager.IsDragInProgress)
            {
                this.AdjustScrollViewer(this.scrollViewer, this.previousScrollAdjustPosition);
            }
            else
            {
                this.scrollViewerScrollTimer.Stop();
                scrollViewer = null;
            }
        }

        // Adjusts the ScrollViewer based on the position of the DragCue.
        void AdjustScrollViewer(ScrollViewer viewer, Point currentPoint)
        {
            // The stored position is window-relative; subtracting the viewer's origin in window
            // coordinates gives a viewer-relative point. Inside a 40-pixel band at each edge the
            // step grows linearly to 20 pixels at the edge: at Y = 10 the view scrolls up 20 * 30
            // / 40 = 15 pixels per tick, at Y = 30 only 5.
            Point p1 = currentPoint;
            GeneralTransform generalTransform = viewer.TransformToVisual(Window.GetWindow(viewer));
            Point p2 = generalTransform.Transform(new Point(0.0, 0.0));
            Point point = new Point(p1.X - p2.X, p1.Y - p2.Y);

            if (point.Y > 0.0 && point.Y < 40.0)
            {
                viewer.ScrollToVerticalOffset(viewer.VerticalOffset - 20.0 * ((40 - point.Y) / 40.0));
            }

            // Bottom band: with ActualHeight 300 and Y 290 the distance to the edge is 10, so the
            // view scrolls down 15 pixels.
            if (point.Y > viewer.ActualHeight - 40.0 && point.Y < viewer.ActualHeight)
            {
                viewer.ScrollToVerticalOffset(viewer.VerticalOffset + 20.0 * ((40 - (viewer.ActualHeight - point.Y)) / 40.0));
            }

            if (point.X > 0.0 && point.X < 40.0)
            {
                viewer.ScrollToHorizontalOffset(viewer.HorizontalOffset - 20.0 * ((40 - point.X) / 40.0));
            }

            if (point.X > viewer.ActualWidth - 40.0 && point.X < viewer.ActualWidth)
            {
                viewer.ScrollToHorizontalOffset(viewer.HorizontalOffset + 20.0 * ((40 - (viewer.ActualWidth - point.X)) / 40.0));
            }
        }

        void OnScrollDragOver(object sender, DragEventArgs e)
        {
            ScrollViewer viewer = sender as ScrollViewer;

            // Stopping before Start restarts the full 20 ms interval, so ticks keep scrolling
            // while the cursor rests near an edge without firing right after the adjustment below.
            this.scrollViewerScrollTimer.Stop();

            this.scrollViewer = viewer;
            if (viewer != null) this.previousScrollAdjustPosition = e.GetPosition(Window.GetWindow(viewer));

            if (this.scrollViewerScrollTimer != null)
            {
                this.scrollViewerScrollTimer.Start();
            }

            this.OnAdjustingScrollViewers();
        }

        void OnScrollViewerScrollTimerCompleted(object sender, EventArgs e)
        {
            this.OnAdjustingScrollViewers();
        }

        static AutoScrollBehavior GetAttachedBehavior(ScrollViewer viewer)
        {
            // Creates a behavior the first time a viewer is seen, so later lookups for that viewer
            // share one timer and one stored position.
            if (!AutoScrollBehavior.instances.ContainsKey(viewer))
            {
                AutoScrollBehavior.instances[viewer] = new AutoScrollBehavior() { AssociatedObject = viewer };
            }

            return AutoScrollBehavior.instances[viewer];
        }
    }
}
