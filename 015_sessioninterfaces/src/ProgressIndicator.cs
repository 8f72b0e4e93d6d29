using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// Spinner of eight circles; the brightest one moves on every AnimationSpeed milliseconds.
    /// </summary>
    public class ProgressIndicator : Control
    {
        private const int CircleCount = 8;
        private readonly Timer timer = new Timer();
        private int position;
        private bool autoStart;
        private Color circleColor = Color.DarkBlue;

        public ProgressIndicator()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            timer.Interval = 100;
            timer.Tick += delegate
            {
                position = (position + 1) % CircleCount;
                Invalidate();
            };
        }

        [DefaultValue(100)]
        public int AnimationSpeed
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        [DefaultValue(false)]
        public bool AutoStart
        {
            get { return autoStart; }
            set
            {
                autoStart = value;
                if (autoStart && !DesignMode)
                    Start();
            }
        }

        public Color CircleColor
        {
            get { return circleColor; }
            set { circleColor = value; Invalidate(); }
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float size = Math.Min(Width, Height);
            float circle = size / 5f;
            float radius = (size - circle) / 2f;
            for (int i = 0; i < CircleCount; i++)
            {
                double angle = 2 * Math.PI * i / CircleCount;
                int alpha = 255 * (1 + (i - position + CircleCount) % CircleCount) / CircleCount;
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, circleColor)))
                {
                    e.Graphics.FillEllipse(brush, Width / 2f + radius * (float)Math.Cos(angle) - circle / 2f,
                        Height / 2f + radius * (float)Math.Sin(angle) - circle / 2f, circle, circle);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
