using System;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace App.Views
{
    /// <summary>
    /// Shows a lecture test item: what the test holds, and the button that starts it (StartTestHandler).
    /// </summary>
    class StudyViewer : ViewerBase
    {
        public Action StartTestHandler;

        Panel panel;
        Label detailLabel;
        Button startButton;

        public StudyViewer(IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            panel = new Panel
            {
                Height = 260
            };
            detailLabel = new Label
            {
                AutoSize = true,
                Left = 10,
                Top = 10,
                Font = AppFonts.BaseFont
            };
            startButton = new Button
            {
                Text = UiText.StartTestButton,
                Width = 160,
                Height = 40,
                Left = 10
            };
            startButton.Click += OnStartClick;
            panel.Controls.Add(detailLabel);
            panel.Controls.Add(startButton);
        }

        public override void Release()
        {
        }

        public override Control GetControl()
        {
            return panel;
        }

        public override void Resize(int width, int height)
        {
            panel.Width = width;
            detailLabel.MaximumSize = new Size(width - detailLabel.Left * 2, 0);
        }

        public override void Load(QuizItem item)
        {
            var info = item.TestInfo;
            detailLabel.Text = item.Name + "\n\n"
                + UiText.SubjectLabel + ": " + info.Subject + "\n"
                + UiText.SeasonLabel + ": " + info.Season + "\n"
                + UiText.QuestionsLabel + ": " + info.QuestionNumber + "\n"
                + UiText.DurationLabel + ": " + info.Duration + "\n"
                + (info.IsObjective ? DrillerConstants.ObjectiveSectionName : DrillerConstants.TheorySectionName);
            startButton.Top = detailLabel.Bottom + 20;
        }

        void OnStartClick(object sender, EventArgs e)
        {
            StartTestHandler?.Invoke();
        }
    }
}
