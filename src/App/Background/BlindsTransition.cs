/*
 * Animates a slanted banner that sweeps across a picture box from the source image to the
 * destination image. The banner is drawn either as a solid band in bannerColor by
 * DrawSlantedColorBanner or by DrawSlantedTextureBanner. Initialize sizes the sweep and solves for
 * the slant angle once. Each Advance moves the banner one step and replaces the picture box's
 * image with a newly drawn frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
    public class BlindsTransition : Transition
    {
        private float slantAngle;
        private float stepWidth;
        private float span;
        private bool solid;
        private Color bannerColor = Color.Gray;

        public BlindsTransition(int direction, bool solid = false, System.Nullable<Color> color = null)
            : base(direction)
        {
            this.bannerColor = color.HasValue ? color.GetValueOrDefault() : this.bannerColor;
            this.solid = solid;
        }

        public override void Initialize(
            PictureBox pictureBox,
            System.Drawing.Image from,
            System.Drawing.Image to,
            int frames,
            int step,
            int durationMs)
        {
            base.Initialize(pictureBox, from, to, frames, step, durationMs);
            // A solid banner travels the full destination width; the other form travels half of
            // it.
            this.span = this.solid ? this.toImage.Width : this.toImage.Width / 2f;
            // Dividing by frames plus one keeps the last frame short of the full span: with a span
            // of 400 and 10 frames each step is about 36.4, so the final frame sits near 363.6.
            this.stepWidth = this.span / (this.totalFrames + 1f);
            this.slantAngle = this.ComputeSlantAngle();
        }

        public override void Advance()
        {
            base.Advance();
            float position = this.elapsedFrames * this.stepWidth;
            // The frame shown so far is disposed before the next one takes its place.
            if (this.target.Image != null)
                this.target.Image.Dispose();
            if (this.solid)
                this.target.Image = ImageExtensions.DrawSlantedColorBanner(this.fromImage, this.toImage, this.bannerColor, position, this.span, this.slantAngle, this.direction < 0);
            else
                this.target.Image = ImageExtensions.DrawSlantedTextureBanner(this.fromImage, this.toImage, position, this.span, this.slantAngle, this.direction < 0);
        }

        /// <summary>
        /// Uses Newton's method to solve a - π/4 - (π/4)·h/(w·tan a) = 0 for the angle a, where w
        /// is the span and h the destination height; the derivative below is 1 + (π/4)·h/(w·sin²
        /// a). It starts from π/4 + 0.1 radians, stops when a step moves less than 0.0001 or after
        /// 30 iterations, and returns the angle in degrees.
        /// </summary>
        private float ComputeSlantAngle()
        {
            float width = this.span;
            float height = this.toImage.Height;
            double tolerance = 0.0001;
            float baseAngle = 0.7853982f;
            float angle = baseAngle + 0.1f;
            int maxIterations = 30;
            int iteration = 0;
            while (iteration < maxIterations)
            {
                ++iteration;
                float value = angle - baseAngle - baseAngle * height / (width * (float) Math.Tan(angle));
                float derivative = 1f + baseAngle * height / (width * (float) Math.Pow(Math.Sin(angle), 2.0));
                float next = angle - value / derivative;
                float delta = angle - next;
                angle = next;
                if (Math.Abs(delta) < tolerance)
                    break;
            }

            return angle * 180f / 3.1415927f;
        }
    }
}
