/*
 * Moves a control in a straight line from its start point to its end point, fast at first and
 * slowing to a stop. It splits the distance travelled so far into x and y with a unit direction
 * vector.
 */
using System.Drawing;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
    public class LinearMotion : Motion
    {
        private double directionY;
        private double directionX;

        public override void Initialize(
            Control control,
            Point from,
            Point to,
            int frames,
            int step,
            int durationMs)
        {
            base.Initialize(control, from, to, frames, step, durationMs);
            this.totalDistance = Motion.Distance(from, to);
            this.deceleration = Transition.ComputeDeceleration(this.totalDistance, durationMs);
            this.finalVelocity = Transition.ComputeFinalVelocity(this.totalDistance, durationMs);
            double x = (double) to.X - (double) from.X;
            double y = (double) to.Y - (double) from.Y;
            // This is the unit direction vector. MotionRunner.Start finishes at once when the
            // distance is zero, so it never reaches this division in that case.
            this.directionY = y / this.totalDistance;
            this.directionX = x / this.totalDistance;
        }

        public override void Advance()
        {
            base.Advance();
            // offset is the elapsed time in milliseconds, so travelled grows from 0 to
            // totalDistance over the duration.
            double travelled = Transition.ComputeDisplacement(this.finalVelocity, this.deceleration, this.offset);
            double left = this.startPoint.X + travelled * this.directionX;
            double top = this.startPoint.Y + travelled * this.directionY;
            // The casts truncate toward zero; MotionRunner.Finish later snaps the control to the
            // exact end point.
            this.target.Left = (int) left;
            this.target.Top = (int) top;
        }
    }
}
