using System.Windows.Forms;
using System.Drawing;
using System;
using System.Drawing.Drawing2D;
using System.Linq;

namespace App.CaptureCrypto
{
    /// <summary>
    /// Static layout handlers meant to be attached to control events. Most take the container as
    /// sender and cast it, so a sender of the wrong type throws InvalidCastException. The
    /// FitParent, MatchParent and PlaceNextSibling handlers take the child instead.
    /// </summary>
    public static class ControlLayout
    {
        // Resize (horizontally) the children so that together they cover the width of the container.
        public static void DistributeChildWidths(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            // Use ClientSize instead of Width to get the width without the border.
            int clientWidth = container.ClientSize.Width;
            // Nothing happens for an empty container or for one narrower than minSize (2 px).
            if (container.Controls.Count > 0 && container.Width >= minSize)
            {
                // The budget starts at the client width and loses every gap before each child, the
                // first child's Left included. The children are then packed edge to edge, starting
                // at the first child's Left.
                int borderWidth = clientWidth;
                int nbChildren = container.Controls.Count;
                // Compute total width of all the children. Only consider the width not the margins. The reason is that the margins may already be used for other purposes.
                double totalWidth = 0;
                // Keep track of the right-most border of the children to be able to compute the space. in between.
                int lastRightBorder = 0;
                // Gaps are measured between consecutive entries of Controls, so children are
                // expected to be stored left to right. Out-of-order or overlapping children give a
                // negative gap, which enlarges the budget.
                for (int j = 0; j < nbChildren; j++)
                {
                    Control child = container.Controls[j];
                    // Compute total width of the children (border not included).
                    totalWidth += child.Width;
                    // This should be positive (children should not overlap).
                    borderWidth -= child.Left - lastRightBorder;
                    // Save the border to compute the space in between to children.
                    lastRightBorder = child.Right;
                }
                // Compute new left coordinate now that new width are computed.
                int newLeft = container.Controls[0].Left;
                // Loop on all subsequent children.
                for (int j = 0; j < nbChildren; j++)
                {
                    // If every width is zero, the ratio would be 0 / 0.0 (NaN), which
                    // Convert.ToInt32 rejects with OverflowException. Such containers are left as
                    // they are.
                    if (totalWidth != 0)
                    {
                        Control child = container.Controls[j];
                        // Each width scales by borderWidth / totalWidth, is rounded to nearest
                        // (ties to even) and is floored at borderSize. Example: client 300,
                        // children at Left 10 width 50 and Left 70 width 100. The gaps 10 + 10
                        // leave 280 and the total is 150, giving widths 93 and 187 placed at 10
                        // and 103.
                        child.Width = Math.Max(borderSize, Convert.ToInt32(child.Width * borderWidth / totalWidth));
                        // Update position.
                        child.Left = newLeft;
                        // Right is read after the Width assignment, so any clamping by MinimumSize
                        // or MaximumSize is included and the next child starts where this one
                        // really ends.
                        newLeft = child.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Same proportional split as DistributeChildWidths, but the shares come from each child's
        /// MinimumSize.Width. The result is written back as the new minimum, and Width then follows
        /// it.
        /// </summary>
        public static void DistributeChildMinimumWidths(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            // Use ClientSize instead of Width to get the width without the border.
            int clientWidth = container.ClientSize.Width;
            if (container.Controls.Count > 0 && container.Width >= minSize)
            {
                int borderWidth = clientWidth;
                int nbChildren = container.Controls.Count;
                // Compute total width of all the children. Only consider the width not the margins. The reason is that the margins may already be used for other purposes.
                double totalWidth = 0;
                // Keep track of the right-most border of the children to be able to compute the space. in between.
                int lastRightBorder = 0;
                for (int j = 0; j < nbChildren; j++)
                {
                    Control child = container.Controls[j];
                    // Compute total width of the children (border not included).
                    totalWidth += child.MinimumSize.Width;
                    // This should be positive (children should not overlap).
                    borderWidth -= child.Left - lastRightBorder;
                    // Save the border to compute the space in between to children.
                    lastRightBorder = child.Right;
                }
                // Compute new left coordinate now that new width are computed.
                int newLeft = container.Controls[0].Left;
                // Loop on all subsequent children.
                for (int j = 0; j < nbChildren; j++)
                {
                    // If all minimums are zero, the children stay untouched. A single zero minimum
                    // among non-zero ones only gets the 1 px borderSize floor.
                    if (totalWidth != 0)
                    {
                        Control child = container.Controls[j];
                        // MinimumSize is changed first so the following Width assignment is not
                        // held back by the old minimum.
                        child.MinimumSize = new Size(Math.Max(borderSize, Convert.ToInt32(child.MinimumSize.Width * borderWidth / totalWidth)), child.MinimumSize.Height);
                        child.Width = child.MinimumSize.Width;
                        // Update position.
                        child.Left = newLeft;
                        newLeft = child.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Proportional split over MaximumSize.Width. A MaximumSize width of 0 (no limit in Windows
        /// Forms) adds nothing to the total, so that child is given a 1 px maximum.
        /// </summary>
        public static void DistributeChildMaximumWidths(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            // Use ClientSize instead of Width to get the width without the border.
            int clientWidth = container.ClientSize.Width;
            if (container.Controls.Count > 0 && container.Width >= minSize)
            {
                int borderWidth = clientWidth;
                int nbChildren = container.Controls.Count;
                // Compute total width of all the children. Only consider the width not the margins. The reason is that the margins may already be used for other purposes.
                double totalWidth = 0;
                // Keep track of the right-most border of the children to be able to compute the space. in between.
                int lastRightBorder = 0;
                for (int j = 0; j < nbChildren; j++)
                {
                    Control child = container.Controls[j];
                    // Compute total width of the children (border not included).
                    totalWidth += child.MaximumSize.Width;
                    // This should be positive (children should not overlap).
                    borderWidth -= child.Left - lastRightBorder;
                    // Save the border to compute the space in between to children.
                    lastRightBorder = child.Right;
                }
                // Compute new left coordinate now that new width are computed.
                int newLeft = container.Controls[0].Left;
                // Loop on all subsequent children.
                for (int j = 0; j < nbChildren; j++)
                {
                    if (totalWidth != 0)
                    {
                        Control child = container.Controls[j];
                        // The maximum is set before Width so a wider share is not clipped by the
                        // old maximum.
                        child.MaximumSize = new Size(Math.Max(borderSize, Convert.ToInt32(child.MaximumSize.Width * borderWidth / totalWidth)), child.MaximumSize.Height);
                        child.Width = child.MaximumSize.Width;
                        // Update position.
                        child.Left = newLeft;
                        newLeft = child.Right;
                    }
                }
            }
        }

        // Resize (vertically) the children so that together they cover the height of the container.
        public static void DistributeChildHeights(object sender, EventArgs e)
        {
            // Vertical counterpart of DistributeChildWidths. The budget also loses every child's
            // top and bottom margin, while the repacking places children edge to edge from the
            // first child's Top.
            Control container = (Control)sender;
            // Use ClientSize instead of Width to get the width without the border.
            int clientHeight = container.ClientSize.Height;
            int borderHeigth = clientHeight;
            if (container.Controls.Count > 0 && container.Height >= minSize)
            {
                // Total number of children.
                int nbChildren = container.Controls.Count;
                // Compute total height of all the children.
                double totalHeight = 0;
                // Compute total height of the margins, to take them into account in the size.
                int totalMarginHeight = 0;
                // Keep track of the lowest border of the children to be able to compute the space in between.
                int lastBottomBorder = 0;
                for (int j = 0; j < nbChildren; j++)
                {
                    Control child = container.Controls[j];
                    totalHeight += child.Height;
                    totalMarginHeight += child.Margin.Top + child.Margin.Bottom;
                    borderHeigth -= child.Top - lastBottomBorder;
                    lastBottomBorder = child.Bottom;
                }
                // Example: client height 200, children at Top 0 height 40 and Top 50 height 60,
                // with margins of 3 on each side. The gaps 0 + 10 and the margins 12 leave 178.
                // Over a total of 100 this gives heights 71 and 107.
                borderHeigth -= totalMarginHeight;
                // Compute new top coordinate now that new height are computed.
                int newTop = container.Controls[0].Top;
                // Loop on all subsequent children.
                for (int j = 0; j < nbChildren; j++)
                {
                    if (totalHeight != 0)
                    {
                        Control child = container.Controls[j];
                        // Recompute ratio
                        child.Height = Math.Max(borderSize, Convert.ToInt32(child.Height * borderHeigth / totalHeight));
                        // Position child
                        child.Top = newTop;
                        newTop = child.Bottom;
                    }
                }
            }
        }

        /// <summary>
        /// Vertical split over MinimumSize.Height. The minimum is written before Height so the old
        /// minimum does not clamp the new height.
        /// </summary>
        public static void DistributeChildMinimumHeights(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            // Use ClientSize instead of Width to get the width without the border.
            int clientHeight = container.ClientSize.Height;
            int borderHeigth = clientHeight;
            if (container.Controls.Count > 0 && container.Height >= minSize)
            {
                // Total number of children.
                int nbChildren = container.Controls.Count;
                // Compute total height of all the children.
                double totalHeight = 0;
                // Compute total height of the margins, to take them into account in the size.
                int totalMarginHeight = 0;
                // Keep track of the lowest border of the children to be able to compute the space in between.
                int lastBottomBorder = 0;
                for (int j = 0; j < nbChildren; j++)
                {
                    Control child = container.Controls[j];
                    totalHeight += child.MinimumSize.Height;
                    totalMarginHeight += child.Margin.Top + child.Margin.Bottom;
                    borderHeigth -= child.Top - lastBottomBorder;
                    lastBottomBorder = child.Bottom;
                }
                borderHeigth -= totalMarginHeight;
                // Compute new top coordinate now that new height are computed.
                int newTop = container.Controls[0].Top;
                // Loop on all subsequent children.
                for (int j = 0; j < nbChildren; j++)
                {
                    if (totalHeight != 0)
                    {
                        Control child = container.Controls[j];
                        // Recompute ratio
                        child.MinimumSize = new Size(child.MinimumSize.Width, Math.Max(borderSize, Convert.ToInt32(child.MinimumSize.Height * borderHeigth / totalHeight)));
                        child.Height = child.MinimumSize.Height;
                        // Position child
                        child.Top = newTop;
                        newTop = child.Bottom;
                    }
                }
            }
        }

        /// <summary>
        /// Vertical split over MaximumSize.Height. A child with no maximum height (0) contributes
        /// nothing and gets a 1 px maximum.
        /// </summary>
        public static void DistributeChildMaximumHeights(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            // Use ClientSize instead of Width to get the width without the border.
            int clientHeight = container.ClientSize.Height;
            int borderHeigth = clientHeight;
            if (container.Controls.Count > 0 && container.Height >= minSize)
            {
                // Total number of children.
                int nbChildren = container.Controls.Count;
                // Compute total height of all the children.
                double totalHeight = 0;
                // Compute total height of the margins, to take them into account in the size.
                int totalMarginHeight = 0;
                // Keep track of the lowest border of the children to be able to compute the space in between.
                int lastBottomBorder = 0;
                for (int j = 0; j < nbChildren; j++)
                {
                    Control child = container.Controls[j];
                    totalHeight += child.MaximumSize.Height;
                    totalMarginHeight += child.Margin.Top + child.Margin.Bottom;
                    borderHeigth -= child.Top - lastBottomBorder;
                    lastBottomBorder = child.Bottom;
                }
                borderHeigth -= totalMarginHeight;
                // Compute new top coordinate now that new height are computed.
                int newTop = container.Controls[0].Top;
                // Loop on all subsequent children.
                for (int j = 0; j < nbChildren; j++)
                {
                    if (totalHeight != 0)
                    {
                        Control child = container.Controls[j];
                        // Recompute ratio
                        child.MaximumSize = new Size(child.MaximumSize.Width, Math.Max(borderSize, Convert.ToInt32(child.MaximumSize.Height * borderHeigth / totalHeight)));
                        child.Height = child.MaximumSize.Height;
                        // Position child
                        child.Top = newTop;
                        newTop = child.Bottom;
                    }
                }
            }
        }


        // Resize children of the container so that they all have the width of the given container.
        public static void SetChildWidthsToFill(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            if (container.Controls.Count > 0 && container.Width >= minSize)
            {
                // Get the width without the border.
                int clientLength = container.ClientSize.Width;
                int borderlength = clientLength;
                // This is an exact type match, so a class derived from FlowLayoutPanel is treated
                // as an ordinary container.
                bool isFlowLayout = container.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel);
                // Resize children, account for the margin in the children size.
                foreach (Control child in container.Controls)
                {
                    // A FlowLayoutPanel child loses its horizontal margins. Elsewhere the child's
                    // Left is mirrored as an equal gap on the right. Example: client 200 and Left
                    // 8 give width 184. Padding is not subtracted here.
                    int marginLength = isFlowLayout ?
                        child.Margin.Left + child.Margin.Right : 2 * child.Left;
                    child.Width = Math.Max(borderSize, (borderlength - marginLength));
                }
            }
        }

        /// <summary>
        /// Like SetChildWidthsToFill, but it also subtracts the container's left and right padding
        /// and writes the result into MinimumSize first.
        /// </summary>
        public static void SetChildMinimumWidths(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            if (container.Controls.Count > 0 && container.Width >= minSize)
            {
                // Get the width without the border.
                int clientLength = container.ClientSize.Width;
                // Recall that control.padding represents what remains to be added to the controls.
                int padLeft = container.Padding.Left;
                int padRight = container.Padding.Right;
                // Compute the effective width (padding not included)
                int borderlength = clientLength - (padLeft + padRight);
                bool isFlowLayout = container.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel);
                // Resize children, account for the margin in the children size.
                foreach (Control child in container.Controls)
                {
                    int marginLength = isFlowLayout ?
                        child.Margin.Left + child.Margin.Right : 2 * child.Left;
                    int newMinWidth = borderlength - marginLength;
                    // Children already at the target minimum are skipped, so repeated events with
                    // an unchanged size do not reassign MinimumSize and Width.
                    if (child.MinimumSize.Width != newMinWidth)
                    {
                        child.MinimumSize = new Size(Math.Max(borderSize, newMinWidth), child.MinimumSize.Height);
                        child.Width = newMinWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Sets every child's maximum and width to the client width minus margins (flow) or minus
        /// twice Left. No padding is subtracted and there is no check for an unchanged value.
        /// </summary>
        public static void SetChildMaximumWidths(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            if (container.Controls.Count > 0 && container.Width >= minSize)
            {
                // Get the width without the border.
                int clientLength = container.ClientSize.Width;
                int borderlength = clientLength;
                bool isFlowLayout = container.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel);
                // Resize children, account for the margin in the children size.
                foreach (Control child in container.Controls)
                {
                    int marginLength = isFlowLayout ?
                        child.Margin.Left + child.Margin.Right : 2 * child.Left;
                    int newMaxWidth = borderlength - marginLength;
                    // MaximumSize is set before Width so a growing container is not held to the
                    // old maximum.
                    child.MaximumSize = new Size(Math.Max(borderSize, newMaxWidth), child.MaximumSize.Height);
                    child.Width = newMaxWidth;
                }
            }
        }

        // Resize children of the container so that they all have the heigth of the given container.
        public static void SetChildHeights(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            if (container.Controls.Count > 0 && container.Height >= minSize)
            {
                // Get the height without the border.
                int clientHeight = container.ClientSize.Height;
                int borderHeight = clientHeight;
                bool isFlowLayout = container.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel);
                foreach (Control child in container.Controls)
                {
                    // Outside a FlowLayoutPanel the child's Top is mirrored below it. Example: a
                    // child at Top 6 in a 100 px client becomes 88 px tall.
                    int marginHeight = isFlowLayout ?
                        child.Margin.Top + child.Margin.Bottom : 2 * child.Top;
                    child.Height = Math.Max(borderSize, (borderHeight - marginHeight));
                }
            }
        }

        public static void SetChildMinimumHeights(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            if (container.Controls.Count > 0 && container.Height >= minSize)
            {
                // Get the height without the border.
                int clientHeight = container.ClientSize.Height;
                int borderHeight = clientHeight;
                bool isFlowLayout = container.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel);
                foreach (Control child in container.Controls)
                {
                    int marginHeight = isFlowLayout ?
                        child.Margin.Top + child.Margin.Bottom : 2 * child.Top;
                    int newMinHeight = borderHeight - marginHeight;
                    // The minimum is set before Height so a shrinking container is not held to the
                    // old minimum.
                    child.MinimumSize = new Size(child.MinimumSize.Width, Math.Max(borderSize, newMinHeight));
                    child.Height = newMinHeight;
                }
            }
        }

        public static void SetChildMaximumHeights(object sender, EventArgs e)
        {
            Control container = (Control)sender;
            if (container.Controls.Count > 0 && container.Height >= minSize)
            {
                // Get the height without the border.
                int clientHeight = container.ClientSize.Height;
                int borderHeight = clientHeight;
                bool isFlowLayout = container.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel);
                foreach (Control child in container.Controls)
                {
                    int marginHeight = isFlowLayout ?
                        child.Margin.Top + child.Margin.Bottom : 2 * child.Top;
                    int newMaxHeight = borderHeight - marginHeight;
                    // The maximum is set before Height so a growing container is not held to the
                    // old maximum.
                    child.MaximumSize = new Size(child.MaximumSize.Width, Math.Max(borderSize, newMaxHeight));
                    child.Height = newMaxHeight;
                }
            }
        }

        // Resize the sibling control to take up the maximum remaining amount of free space (width).
        public static void FitLastChildWidth(object sender, EventArgs e)
        {
            // The follower is the control chosen by rightBorder. It is stretched until its right
            // margin meets the parent's right padding. Example: client 400, padding 5 + 5,
            // follower at Left 120 with margins 3 + 3 gives 400 − 10 − 126 = 264.
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Width >= minSize)
            {
                // Compute total width available (in parent client zone).
                int totalWidthAvailable = parent.ClientSize.Width;
                // Get padding
                int padLeft = parent.Padding.Left;
                int padRight = parent.Padding.Right;
                // Get remaining space after padding applied.
                int remainingWidth = totalWidthAvailable - (padLeft + padRight);
                Control followerControl;
                int followerRightMargin = rightBorder(parent, out followerControl);
                // When no positive width is left, the follower keeps its size. The Minimum and
                // Maximum variants below have no such check and fall back to the 1 px floor.
                if (remainingWidth - followerRightMargin <= 0)
                {
                    return;
                }
                followerControl.Width = Math.Max(borderSize, remainingWidth - followerRightMargin);
            }
        }

        public static void FitLastChildMinimumWidth(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Width >= minSize)
            {
                // Compute total width available (in parent client zone).
                int totalWidthAvailable = parent.ClientSize.Width;
                // Get padding
                int padLeft = parent.Padding.Left;
                int padRight = parent.Padding.Right;
                // Get remaining space after padding applied.
                int remainingWidth = totalWidthAvailable - (padLeft + padRight);
                Control followerControl;
                int followerRightMargin = rightBorder(parent, out followerControl);
                // The minimum is set before Width so the old minimum cannot hold the new width
                // back.
                followerControl.MinimumSize = new Size(Math.Max(borderSize, remainingWidth - followerRightMargin), followerControl.MinimumSize.Height);
                followerControl.Width = followerControl.MinimumSize.Width;
            }
        }

        public static void FitLastChildMaximumWidth(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Width >= minSize)
            {
                // Compute total width available (in parent client zone).
                int totalWidthAvailable = parent.ClientSize.Width;
                // Get padding
                int padLeft = parent.Padding.Left;
                int padRight = parent.Padding.Right;
                // Get remaining space after padding applied.
                int remainingWidth = totalWidthAvailable - (padLeft + padRight);
                Control followerControl;
                int followerRightMargin = rightBorder(parent, out followerControl);
                // The maximum is set before Width so the old maximum cannot clip the new width.
                followerControl.MaximumSize = new Size(Math.Max(borderSize, remainingWidth - followerRightMargin), followerControl.MaximumSize.Height);
                followerControl.Width = followerControl.MaximumSize.Width;
            }
        }

        // Resize the sibling control to take up the maximum remaining amount of free space (height).
        public static void FitLastChildHeight(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Height >= minSize)
            {
                // Compute total width available (in parent client zone).
                int totalHeightAvailable = parent.ClientSize.Height;
                // Get padding
                int padTop = parent.Padding.Top;
                int padBottom = parent.Padding.Bottom;
                // Get remaining space after padding applied.
                int remainingHeight = totalHeightAvailable - (padTop + padBottom);
                Control followerControl;
                int followerBottomMargin = bottomBorder(parent, out followerControl);
                // Unlike FitLastChildWidth, a non-positive remainder is still applied here and
                // becomes the 1 px floor.
                int newFollowerHeight = remainingHeight - followerBottomMargin;
                followerControl.Height = Math.Max(borderSize, newFollowerHeight);
            }
        }

        public static void FitLastChildMinimumHeight(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Height >= minSize)
            {
                // Compute total width available (in parent client zone).
                int totalHeightAvailable = parent.ClientSize.Height;
                // Get padding
                int padTop = parent.Padding.Top;
                int padBottom = parent.Padding.Bottom;
                // Get remaining space after padding applied.
                int remainingHeight = totalHeightAvailable - (padTop + padBottom);
                Control followerControl;
                int followerBottomMargin = bottomBorder(parent, out followerControl);
                int newFollowerHeight = remainingHeight - followerBottomMargin;
                followerControl.MinimumSize = new Size(followerControl.MinimumSize.Width, Math.Max(borderSize, newFollowerHeight));
                followerControl.Height = followerControl.MinimumSize.Height;
            }
        }

        public static void FitLastChildMaximumHeight(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Height >= minSize)
            {
                // Compute total width available (in parent client zone).
                int totalHeightAvailable = parent.ClientSize.Height;
                // Get padding
                int padTop = parent.Padding.Top;
                int padBottom = parent.Padding.Bottom;
                // Get remaining space after padding applied.
                int remainingHeight = totalHeightAvailable - (padTop + padBottom);
                Control followerControl;
                int followerBottomMargin = bottomBorder(parent, out followerControl);
                int newFollowerHeight = remainingHeight - followerBottomMargin;
                followerControl.MaximumSize = new Size(followerControl.MaximumSize.Width, Math.Max(borderSize, newFollowerHeight));
                followerControl.Height = followerControl.MaximumSize.Height;
            }
        }

        // Compute the margin between the right-most control and the right border of the parent.
        // Compute the right-most control as well.
        // When parent is a flow layout panel we also take the margins of the components into account.
        private static int rightBorder(Control parent, out Control rightMostControl)
        {
            int curLeft = -100;
            int nbControls = 0;
            int nbControlsParent = parent.Controls.Count;
            int rightMargin = 0;
            // In a flow panel the last control in Controls is the follower. Only LeftToRight flow
            // adds the visible predecessors' widths and margins, so other directions count just
            // the follower's own margins.
            if (parent.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel))
            {
                // This needs at least one control; with none the index would be -1 and throw.
                // Every caller here passes a parent with at least one child.
                rightMostControl = parent.Controls[nbControlsParent - 1];
                var flow = ((System.Windows.Forms.FlowLayoutPanel)parent);
                var flowDirection = flow.FlowDirection;
                for (int i = 0; i < nbControlsParent - 1; i++)
                {
                    Control child = parent.Controls[i];
                    // Hidden controls take no room in a flow layout, so they are left out of the
                    // offset.
                    if (child.Visible && flowDirection == System.Windows.Forms.FlowDirection.LeftToRight)
                        rightMargin +=
                            child.Margin.Left +
                            child.Margin.Right +
                            child.Width;
                }
                rightMargin += rightMostControl.Margin.Left + rightMostControl.Margin.Right;
            }
            else
            {
                // This is only a placeholder. The nbControls == 0 test replaces it with the first
                // child, so the starting curLeft of -100 never decides anything.
                rightMostControl = new Control();
                foreach (Control curChild in parent.Controls)
                {
                    // Using >= lets a later child with the same Left win the tie.
                    if (nbControls == 0 || curChild.Left >= curLeft)
                    {
                        curLeft = curChild.Left;
                        rightMostControl = curChild;
                    }
                    nbControls++;
                }
                // Outside a flow panel the offset is the follower's Left plus both of its margins.
                // The widths of the other children are not counted.
                rightMargin = rightMostControl.Margin.Left +
                    rightMostControl.Margin.Right +
                    rightMostControl.Left;
            }
            return rightMargin;
        }

        // Compute the margin between the bottom-most control and the bottom border of the parent.
        // Compute the bottom-most control as well.
        // When parent is a flow layout panel we also take the margins of the components into account.
        private static int bottomBorder(Control parent, out Control bottomMostControl)
        {
            int curTop = -100;
            int nbControls = 0;
            int nbControlsParent = parent.Controls.Count;
            int bottomMargin = 0;
            // Same exact type test as rightBorder, but only TopDown flow adds the visible
            // predecessors' heights and margins.
            if (parent.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel))
            {
                bottomMostControl = parent.Controls[nbControlsParent - 1];
                var flow = ((System.Windows.Forms.FlowLayoutPanel)parent);
                var flowDirection = flow.FlowDirection;
                for (int i = 0; i < nbControlsParent - 1; i++)
                {
                    Control child = parent.Controls[i];
                    if (child.Visible && flowDirection == System.Windows.Forms.FlowDirection.TopDown)
                        bottomMargin +=
                            child.Margin.Top +
                            child.Margin.Bottom +
                            child.Height;
                }
                bottomMargin += bottomMostControl.Margin.Top + bottomMostControl.Margin.Bottom;
            }
            else
            {
                bottomMostControl = new Control();
                foreach (Control curChild in parent.Controls)
                {
                    // Using >= lets a later child with the same Top win the tie.
                    if (nbControls == 0 || curChild.Top >= curTop)
                    {
                        curTop = curChild.Top;
                        bottomMostControl = curChild;
                    }
                    nbControls++;
                }
                bottomMargin = bottomMostControl.Margin.Top +
                    bottomMostControl.Margin.Bottom +
                    bottomMostControl.Top;
            }
            return bottomMargin;
        }

        // Position the child in the middle horizontally.
        public static void CenterFirstChildHorizontally(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            // The test is Width >= 1 rather than minSize, so a 1 px container is still processed.
            if (parent.Controls.Count > 0 && parent.Width >= 1)
            {
                // Hypothesis: There is only one child, which occupies the entire horizontal space of the parent.
                Control child = parent.Controls[0];
                // Compute total width available (in parent client zone).
                int totalWidthAvailable = parent.ClientSize.Width;
                // Get padding
                int padLeft = parent.Padding.Left;
                int padRight = parent.Padding.Right;
                // Get remaining space after padding applied.
                int remainingWidth = totalWidthAvailable - (padLeft + padRight);
                // Position child on the left, such that it is in the middle, horizontally.
                child.Left = ((remainingWidth - (child.Width + child.Margin.Left + child.Margin.Right)) / 2);
            }
        }

        // Similar to CenterFirstChildHorizontally but vertically.
        public static void CenterFirstChildVertically(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Height >= 1)
            {
                // Hypothesis: There is only one child, which occupies the entire vertical space of the parent.
                Control child = parent.Controls[0];
                // Compute total height available (in parent client zone).
                int totalHeightAvailable = parent.ClientSize.Height;
                // Get padding
                int padTop = parent.Padding.Top;
                int padBottom = parent.Padding.Bottom;
                // Get remaining space after padding applied.
                int remainingHeight = totalHeightAvailable - (padTop + padBottom);
                // Position child on the top, such that it is in the middle, vertically.
                child.Top = ((remainingHeight - (child.Height + child.Margin.Top + child.Margin.Bottom)) / 2);
            }
        }

        public static void CenterChildrenVertically(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            int nbControls = parent.Controls.Count;
            if (nbControls > 0 && parent.Height >= 1)
            {
                // Each child is centred on its own, so several children share one vertical midline
                // rather than forming a centred block.
                foreach (Control child in parent.Controls)
                {
                    // Compute total height available (in parent client zone).
                    int totalHeightAvailable = parent.ClientSize.Height;
                    // Get padding
                    int padTop = parent.Padding.Top;
                    int padBottom = parent.Padding.Bottom;
                    // Get remaining space after padding applied.
                    int remainingHeight = totalHeightAvailable - (padTop + padBottom);
                    // Position child on the top, such that it is in the middle, vertically.
                    child.Top = ((remainingHeight - (child.Height + child.Margin.Top + child.Margin.Bottom)) / 2);
                }
            }
        }

        // Take an horizontal slice of the entire physical space, and place the child in that slice, so that is is in the middle.
        public static void ScaleFirstChildWidth(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            if (parent.Controls.Count > 0 && parent.Width > 0)
            {
                // Hypothesis: There is only one child, which occupies the entire horizontal space of the parent.
                Control child = parent.Controls[0];
                // Compute total width available (in parent client zone).
                int totalWidthAvailable = parent.ClientSize.Width;
                // Get padding
                int padLeft = parent.Padding.Left;
                int padRight = parent.Padding.Right;
                // Get remaining space after padding applied.
                int remainingWidth = totalWidthAvailable - (padLeft + padRight);
                // Keeps the ratio of the child's width to its slice, which is the width plus the
                // same gap on both sides. Example: space 400, width 100, Left 50 give a slice of
                // 200, a new width of 400·100/200 = 200 and a new Left of 100. Integer math
                // multiplies first and then truncates.
                int curLeft = child.Left;
                int totalWidth = child.Width + (2 * curLeft);
                // A zero slice would throw DivideByZeroException in integer division. In that case
                // the width is kept and the child is only recentred.
                if (totalWidth != 0)
                    child.Width = ((remainingWidth - (child.Margin.Left + child.Margin.Right)) * child.Width) / totalWidth;
                child.Left = ((remainingWidth - (child.Width + child.Margin.Left + child.Margin.Right)) / 2);
            }
        }

        // Similar to ScaleFirstChildWidth but for all the children.
        public static void ScaleChildrenWidths(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            int nbControls = parent.Controls.Count;
            if (nbControls > 0 && parent.Width > 0)
            {
                // Each child is scaled against its own Left and recentred independently, so all
                // children end up centred on the same midline.
                foreach (Control child in parent.Controls)
                {
                    // Compute total width available (in parent client zone).
                    int totalWidthAvailable = parent.ClientSize.Width;
                    // Get padding
                    int padLeft = parent.Padding.Left;
                    int padRight = parent.Padding.Right;
                    // Get remaining space after padding applied.
                    int remainingWidth = totalWidthAvailable - (padLeft + padRight);
                    int curLeft = child.Left;
                    int totalWidth = child.Width + (2 * curLeft);
                    if (totalWidth != 0)
                        child.Width = ((remainingWidth - (child.Margin.Left + child.Margin.Right)) * child.Width) / totalWidth;
                    child.Left = ((remainingWidth - (child.Width + child.Margin.Left + child.Margin.Right)) / 2);
                }
            }
        }

        // Move the last child so that its right border touches the right padding of the parent.
        public static void AlignLastChildToRight(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            int nbControls = parent.Controls.Count;
            if (nbControls > 0)
            {
                // This uses the last entry in Controls, not the right-most child.
                Control child = parent.Controls[nbControls - 1];
                int oldRight = child.Right;
                // Compute total width available (in parent client zone).
                int totalWidthAvailable = parent.ClientSize.Width;
                // Get padding
                int padLeft = parent.Padding.Left;
                int padRight = parent.Padding.Right;
                // Get remaining space after padding applied.
                int remainingWidth = totalWidthAvailable - (padLeft + padRight);
                // The shift equals client width minus right padding minus the old Right. Example:
                // client 300, padding 10 + 10 and Right 250 give a shift of 40 and a new Right of
                // 290.
                int decal = remainingWidth + padLeft - oldRight;
                child.Left = child.Left + decal;
            }
        }

        // Resize the height of the enclosing control to the lowest bottom border of the children.
        public static void FitParentHeightToChildren(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            int nbControls = parent.Controls.Count;
            // Because this starts at 0, children lying wholly above the client origin give the
            // parent height 0.
            int maxBottom = 0;
            if (nbControls > 0)
            {
                foreach (Control child in parent.Controls)
                {
                    maxBottom = Math.Max(child.Bottom, maxBottom);
                }
                parent.Height = maxBottom;
            }
        }

        public static void FitParentWidthToChildren(object sender, EventArgs e)
        {
            Control parent = (Control)sender;
            int nbControls = parent.Controls.Count;
            int maxRight = 0;
            if (nbControls > 0)
            {
                foreach (Control child in parent.Controls)
                {
                    maxRight = Math.Max(child.Right, maxRight);
                }
                parent.Width = maxRight;
            }
        }

        public static void FitParentHeight(object sender, EventArgs e)
        {
            // The sender is the child. Outside a flow panel the parent becomes as tall as the
            // child's Bottom. Inside one, bottomBorder's offset plus the child's client height is
            // used, which counts preceding controls only for TopDown flow.
            Control child = (Control)sender;
            if (child.Parent == null)
            {
                return;
            }
            int newHeight = child.Bottom;
            if (child.Parent.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel))
            {
                // Retrieve the bottom border of the bottom-most component of the flow layout.
                Control bottomMostComponent;
                newHeight = bottomBorder(child.Parent, out bottomMostComponent) + child.ClientSize.Height;
            }
            child.Parent.Height = newHeight;
        }

        public static void FitParentWidth(object sender, EventArgs e)
        {
            // The sender is the child. Inside a flow panel the parent width is rightBorder's
            // offset plus the child's client width, and preceding controls count only for
            // LeftToRight flow.
            Control child = (Control)sender;
            if (child.Parent == null)
            {
                return;
            }
            int newWidth = child.Right;
            if (child.Parent.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel))
            {
                // Retrieve the right border of the right-most component of the flow layout.
                Control rightMostComponent;
                newWidth = rightBorder(child.Parent, out rightMostComponent) + child.ClientSize.Width;
            }
            child.Parent.Width = newWidth;
        }

        public static void MatchParentWidth(object sender, EventArgs e)
        {
            Control child = (Control)sender;
            if (child.Parent == null)
            {
                return;
            }
            // Sets the child's minimum and actual width to the parent's client width, less the
            // flow offset from rightBorder. Padding and the child's own Left are not subtracted,
            // and the value is not floored.
            int newwidth = child.Parent.ClientSize.Width;
            if (child.Parent.GetType() == typeof(System.Windows.Forms.FlowLayoutPanel))
            {
                // Retrieve the right border of the right-most component of the flow layout.
                Control rightMostComponent;
                newwidth -= rightBorder(child.Parent, out rightMostComponent);
            }
            // The minimum is set before Width so the old minimum cannot hold the new width back.
            child.MinimumSize = new System.Drawing.Size(newwidth, child.MinimumSize.Height);
            child.Width = newwidth;
        }

        // Wait until the web view has completed loading to adjust its height to that of its content.
        public static void FitWebBrowserHeight(
            object sender,
            System.Windows.Forms.WebBrowserDocumentCompletedEventArgs eDoc)
        {
            System.Windows.Forms.WebBrowser wb = (System.Windows.Forms.WebBrowser)sender;
            // Default behavior of webview is to render an empty page.
            // Do not adjust the height of the webview in that case.
            if (String.IsNullOrEmpty(wb.DocumentText))
                return;
            // If the document object is not available, exit.
            if (wb.Document == null || wb.Document.Body == null)
                return;
            // Retrieve the height of the content.
            int newHeight = wb.Document.Body.ScrollRectangle.Height;

            // Do not set the height if it has not changed.
            if (newHeight == wb.Height)
                return;
            // Assign new height to the webview.
            wb.Height = newHeight;
        }

        // Arrange all children one after each other, with no space in between.
        // Adjust the width of the parent to the width of the content if specified.
        public static void StackChildrenHorizontally(Control parent, bool adjustHeight = true)
        {
            // Despite its name, adjustHeight governs the parent's Width here.
            if (parent.Controls.Count > 0)
            {
                // Each child's existing Left is read as the gap after the previous child, so
                // calling this twice spreads the children further apart. Example: three 20 px
                // children at Left 5 land at 5, 30 and 55, and the parent gets width 75 + 5 = 80.
                int acc = 0;
                // Loop on all controls.
                foreach (Control child in parent.Controls)
                {
                    // Because the control is positioned wrt to left, we adjust with the sum of all previous control positions.
                    child.Left = acc + child.Left;
                    // Retrieve the position of the right border of the current control.
                    // From now on, this is the left of next control, thus store it.
                    acc = child.Right;
                }
                // Finally we resize the width of the parent to fit all the children.
                if (adjustHeight)
                    parent.Width = acc + parent.Controls[0].Left;
            }
        }

        // Same as the function above, but heightwise.
        public static void StackChildrenVertically(Control parent, bool adjustHeight = true)
        {
            if (parent.Controls.Count > 0)
            {
                // Each child's Top is read as its gap below the previous child. adjustHeight sets
                // the parent's Height to the last Bottom plus the first child's Top.
                int acc = 0;
                foreach (Control child in parent.Controls)
                {
                    child.Top = acc + child.Top;
                    acc = child.Bottom;
                }
                if (adjustHeight)
                    parent.Height = acc + parent.Controls[0].Top;
            }
        }

        // This function will place the next sibling of the input control right after it.
        public static void PlaceNextSiblingAfter(object parent, EventArgs e)
        {
            // The sender is the child itself.
            Control child = parent as Control;
            if (child.Parent == null)
            {
                return;
            }
            Control containerParent = child.Parent;
            int nbControls = containerParent.Controls.Count;
            int indexOf = containerParent.Controls.IndexOf(child);
            // If it is the last sibling, do nothing.
            if (indexOf + 1 == nbControls)
                return;
            // Only the next entry in the parent's Controls moves. It is butted directly against
            // this child's Right with no gap, and its Top is kept.
            containerParent.Controls[indexOf + 1].Left = child.Right;
        }

        // Fits the button exactly around its content.
        public static void AutoSizeToText(object sender, EventArgs e)
        {
            Control ctl = (Control)sender;
            // rate is the padding added to both dimensions, and the width gets 5 px more.
            int rate = 10;
            SizeF szText;
            using (Graphics graphics = ctl.CreateGraphics())
                szText = graphics.MeasureString(ctl.Text, ctl.Font);
            // MeasureString returns fractional sizes, which are rounded to nearest. Example: text
            // measuring 42.6 × 15.2 gives 43 + 15 = 58 wide and 15 + 10 = 25 high.
            int width = System.Convert.ToInt32(szText.Width) + rate + 5;
            int height = System.Convert.ToInt32(szText.Height) + rate;
            ctl.Width = width;
            ctl.Height = height;
        }

        /// <summary>
        /// The Distribute, SetChild and FitLastChild handlers skip containers smaller than minSize
        /// in the tested dimension. borderSize is the floor they apply to computed sizes.
        /// </summary>
        private static int minSize = 2;
        private static int borderSize = 1;
    }
}
