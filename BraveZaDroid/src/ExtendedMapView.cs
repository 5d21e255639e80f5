/*
 * Watches a map for moves and zoom changes and raises MapRegionChanged with the new and previous
 * center and zoom. A System.Timers.Timer created in StartEvents fires every 500 ms on a pool
 * thread. Each tick moves to the UI thread through the hosting Activity and compares the map's
 * center and zoom with the last values it stored. Touch tracking holds back center changes while a
 * finger is down, so a pan is reported once it ends. StartEvents must run before any event is
 * raised, and StopEvents ends them.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;
using Android.GoogleMaps;
using Android.Views;
using System.Timers;

namespace BraveZa.Droid
{
    public class ExtendedMapView : MapView
    {
        /// <summary>
        /// Set on every touch event and true for any action other than Up. While it is true, center
        /// changes are ignored, but zoom changes are still reported.
        /// </summary>
        private bool mIsTouched;

        /// <summary>
        /// These are the values at the last report or reset. They are replaced only after a change
        /// has been raised, so small moves add up until they cross a tick.
        /// </summary>
        private GeoPoint mLastCenterPosition;
        private int mLastZoomLevel;

        /// <summary>
        /// The poll interval in milliseconds. The timer keeps its default auto-reset, so it fires
        /// repeatedly until it is stopped.
        /// </summary>
        private long mEventsTimeout = 500;
        private Timer mChangeDelayTimer;

        public delegate void MapViewRegionChangeDelegate(GeoPoint newCenter, GeoPoint oldCenter, int newZoom, int oldZoom);
        public event MapViewRegionChangeDelegate MapRegionChanged;

        public ExtendedMapView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Initialize();
        }

        public ExtendedMapView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this.mLastCenterPosition = this.MapCenter;
            this.mLastZoomLevel = this.ZoomLevel;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            
            try
            {
                this.mIsTouched = (e.Action != MotionEventActions.Up);
                return base.OnTouchEvent(e);
            }
            catch 
            {
                // An exception from the base map handler is swallowed, and the touch is reported
                // as not handled.
                return false;
            }

        }

        public void StopEvents()
        {
            if (this.mChangeDelayTimer != null)
            {
                this.mChangeDelayTimer.Stop();
                this.mChangeDelayTimer.Elapsed -= new ElapsedEventHandler(this.OnRegionChange);
                this.mChangeDelayTimer.Dispose();
                this.mChangeDelayTimer = null;
            }
        }

        /// <summary>
        /// Any existing timer is torn down first, so calling this twice never leaves two timers
        /// raising duplicate events. With false, a change made while stopped is reported on the
        /// first tick.
        /// </summary>
        public void StartEvents(bool resetLastLocation)
        {
            if (this.mChangeDelayTimer != null)
            {
                this.mChangeDelayTimer.Stop();
                this.mChangeDelayTimer.Elapsed -= new ElapsedEventHandler(this.OnRegionChange);
                this.mChangeDelayTimer.Dispose();
                this.mChangeDelayTimer = null;
            }
            if (resetLastLocation)
            {
                ((Activity)this.Context).RunOnUiThread(delegate
                {
                    this.mLastCenterPosition = this.MapCenter;
                    this.mLastZoomLevel = this.ZoomLevel;
                });
            }
            this.mChangeDelayTimer = new Timer();
            this.mChangeDelayTimer.Interval = this.mEventsTimeout;
            this.mChangeDelayTimer.Elapsed += new ElapsedEventHandler(this.OnRegionChange);
            this.mChangeDelayTimer.Start();
        }

        /// <summary>
        /// Runs on a timer thread, so map properties are read only inside the UI-thread delegate.
        /// Context is cast to Activity, so the view must be hosted by one.
        /// </summary>
        private void OnRegionChange(object sender, ElapsedEventArgs e)
        {
            ((Activity)this.Context).RunOnUiThread(delegate
            {
                if (this.isSpanChange() || this.isZoomChange())
                {
                    if (this.MapRegionChanged != null)
                    {
                        this.MapRegionChanged(this.MapCenter, this.mLastCenterPosition, this.ZoomLevel, this.mLastZoomLevel);
                    }
                    this.mLastCenterPosition = this.MapCenter;
                    this.mLastZoomLevel = this.ZoomLevel;
                }
            });
        }

        private bool isSpanChange()
        {
            return !this.mIsTouched && !this.MapCenter.Equals(this.mLastCenterPosition);
        }

        private bool isZoomChange()
        {
            return this.ZoomLevel != this.mLastZoomLevel;
        }

    }
}
