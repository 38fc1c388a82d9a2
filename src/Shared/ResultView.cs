using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.CaptureCrypto;
using App.Views;
using Img = TestCentre.Properties.Resources;

namespace Shared
{
    /// <summary>
    /// The exam runner: shows the questions of a QuestionBank one at a time with their options (ScoreTile),
    /// moves between them (the navigators), counts the time down, scores the papers on submission or time-out,
    /// hands a ResultStatus to its submit action and shows the result (SummaryData table, ReportBuilder page).
    /// </summary>
    class ResultView
    {
        private const int HeaderHeight = 64;
        private const int NavigatorWidth = 280;
        private const int FooterHeight = 56;
        private const int QuestionHeight = 120;
        private const int SidePadding = 20;

        private QuestionBank bank;
        private Image photo;
        private ExamConfig config;
        private Action<ResultView, ResultStatus> onSubmit;
        private Action onClose;
        private Action<PageStatus> pageStatusHandler;
        private ResultStatus status;

        private List<KeyValuePair<string, int>> pages = new List<KeyValuePair<string, int>>();
        private int current;
        private bool closed;
        private bool reviewSuspended;
        private bool closing;

        private Form form;
        private Label nameLabel;
        private Label clockLabel;
        private ImageButton submitButton;
        private ChartPanelBase navigator;
        private Panel questionPanel;
        private Label headingLabel;
        private WebBrowser questionBrowser;
        private FlowLayoutPanel optionsFlow;
        private TextBox answerBox;
        private Label correctionLabel;
        private List<ScoreTile> tiles = new List<ScoreTile>();
        private Panel footer;
        private Panel resultPanel;
        private Label resultSummary;
        private DataGridView resultGrid;
        private WebBrowser reportBrowser;
        private ImageButton correctionButton;
        private ImageButton closeButton;
        private Timer timer;

        public ResultView(QuestionBank bank, Image photo, ExamConfig config, Action<ResultView, ResultStatus> onSubmit, Action onClose)
        {
            this.bank = bank;
            this.photo = photo;
            this.config = config;
            this.onSubmit = onSubmit;
            this.onClose = onClose;
            foreach (string part in bank.Papers().Keys)
            {
                for (int i = 0; i < bank.Papers()[part].EntryCount(); i++)
                {
                    pages.Add(new KeyValuePair<string, int>(part, i));
                }
            }
            BuildLayout();
        }

        public QuestionBank GetQuestionBank() => bank;

        public void SetPageStatusHandler(Action<PageStatus> handler)
        {
            pageStatusHandler = handler;
        }

        private void BuildLayout()
        {
            form = new Form()
            {
                Text = bank.Title(),
                Width = 1200,
                Height = 780,
                BackColor = Color.White,
                StartPosition = FormStartPosition.CenterScreen,
                KeyPreview = true
            };
            if (config.IsLocked())
            {
                form.WindowState = FormWindowState.Maximized;
                form.ControlBox = false;
            }
            form.KeyDown += OnKeyDown;
            form.FormClosing += OnFormClosing;
            form.FormClosed += OnFormClosed;

            Panel header = new Panel() { Dock = DockStyle.Top, Height = HeaderHeight, BackColor = ThemeColors.HeaderBackColor };
            PictureBox photoBox = new PictureBox()
            {
                Left = 8,
                Top = 8,
                Width = HeaderHeight - 16,
                Height = HeaderHeight - 16,
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = photo ?? Img.user,
                Visible = config.HasPhoto()
            };
            header.Controls.Add(photoBox);
            nameLabel = new Label()
            {
                Left = photoBox.Right + 8,
                Top = 8,
                Width = 600,
                Height = HeaderHeight - 16,
                Font = AppFonts.LargeFontBold,
                ForeColor = Color.White,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = bank.CandidateName() + "   " + bank.Title()
            };
            header.Controls.Add(nameLabel);
            submitButton = FormFactory.CreateClickableLabel(UiText.SubmitButton, 120, 40, 0, 12, ThemeColors.FocusColor, null);
            submitButton.TextAlign = ContentAlignment.MiddleCenter;
            submitButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            submitButton.Click += (sender, e) => OnSubmitClick();
            header.Controls.Add(submitButton);
            clockLabel = new Label()
            {
                Top = 8,
                Width = 140,
                Height = HeaderHeight - 16,
                Font = AppFonts.LargeFontBold,
                ForeColor = Color.White,
                TextAlign = ContentAlignment.MiddleRight,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            header.Controls.Add(clockLabel);

            navigator = CreateNavigator();
            navigator.RowFilter = OnPageClick;
            Panel side = new Panel() { Dock = DockStyle.Left, Width = NavigatorWidth };
            navigator.ContentPanel.Dock = DockStyle.Fill;
            side.Controls.Add(navigator.ContentPanel);

            footer = new Panel() { Dock = DockStyle.Bottom, Height = FooterHeight };
            ImageButton previous = FormFactory.CreateClickableLabel(UiText.PreviousButton, 120, 40, SidePadding, 8, ThemeColors.SecondaryGrey, Img.previous_arrow);
            previous.Click += (sender, e) => ShowPage(current - 1);
            footer.Controls.Add(previous);
            ImageButton next = FormFactory.CreateClickableLabel(UiText.NextButton, 120, 40, previous.Right + SidePadding, 8, ThemeColors.SecondaryGrey, Img.next_arrow);
            next.Click += (sender, e) => ShowPage(current + 1);
            footer.Controls.Add(next);

            questionPanel = new Panel() { Dock = DockStyle.Fill, AutoScroll = true };
            headingLabel = new Label()
            {
                Left = SidePadding,
                Top = SidePadding,
                Width = 600,
                Height = 28,
                Font = AppFonts.BaseFontBold,
                ForeColor = ThemeColors.TextColor
            };
            questionPanel.Controls.Add(headingLabel);
            questionBrowser = FormFactory.CreateWebBrowser(SidePadding, 0, 600, QuestionHeight);
            questionBrowser.Top = headingLabel.Bottom + 8;
            questionPanel.Controls.Add(questionBrowser);
            optionsFlow = new FlowLayoutPanel()
            {
                Left = SidePadding,
                Top = questionBrowser.Bottom + 8,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            questionPanel.Controls.Add(optionsFlow);
            answerBox = new TextBox()
            {
                Multiline = true,
                Height = 100,
                Font = AppFonts.BaseFont,
                Margin = new Padding(0, 4, 0, 4)
            };
            answerBox.TextChanged += OnAnswerTyped;
            correctionLabel = new Label()
            {
                AutoSize = true,
                Font = AppFonts.BaseFont,
                ForeColor = ThemeColors.TextColor,
                Margin = new Padding(0, 8, 0, 0)
            };

            resultPanel = new Panel() { Dock = DockStyle.Fill, AutoScroll = true, Visible = false };
            Label resultTitle = new Label()
            {
                Left = SidePadding,
                Top = SidePadding,
                AutoSize = true,
                Font = AppFonts.LargeFontBold,
                ForeColor = ThemeColors.TextColor,
                Text = UiText.ResultLabel
            };
            resultPanel.Controls.Add(resultTitle);
            resultSummary = new Label()
            {
                Left = SidePadding,
                Top = resultTitle.Bottom + 8,
                Width = 800,
                Height = 28,
                Font = AppFonts.BaseFontBold,
                ForeColor = ThemeColors.TextColor
            };
            resultPanel.Controls.Add(resultSummary);
            resultGrid = FormFactory.CreateGridView(800, 200);
            resultGrid.Left = SidePadding;
            resultGrid.Top = resultSummary.Bottom + 8;
            resultGrid.RowHeadersVisible = false;
            resultPanel.Controls.Add(resultGrid);
            correctionButton = FormFactory.CreateClickableLabel(UiText.CorrectionLabel, 120, 40, SidePadding, resultGrid.Bottom + 12, ThemeColors.FocusColor, null);
            correctionButton.TextAlign = ContentAlignment.MiddleCenter;
            correctionButton.Click += (sender, e) => ShowResult(false);
            resultPanel.Controls.Add(correctionButton);
            closeButton = FormFactory.CreateClickableLabel(UiText.CloseButton, 120, 40, correctionButton.Right + SidePadding, correctionButton.Top, ThemeColors.SecondaryGrey, null);
            closeButton.TextAlign = ContentAlignment.MiddleCenter;
            closeButton.Click += (sender, e) => Close();
            resultPanel.Controls.Add(closeButton);
            reportBrowser = FormFactory.CreateWebBrowser(SidePadding, 0, 800, 300);
            reportBrowser.Top = correctionButton.Bottom + 12;
            resultPanel.Controls.Add(reportBrowser);

            form.Controls.Add(questionPanel);
            form.Controls.Add(resultPanel);
            form.Controls.Add(footer);
            form.Controls.Add(side);
            form.Controls.Add(header);
            form.Resize += (sender, e) => ResizeLayout();

            timer = new Timer() { Interval = 1000 };
            timer.Tick += (sender, e) => Tick();
        }

        private ChartPanelBase CreateNavigator()
        {
            if (bank.Papers().Values.Any((SeasonPaper paper) => paper.IsGrouped()))
            {
                return new TreeSelectionView(bank.Papers(), Img.arrow_right1, Img.arrow_down1, Img.arrow_right1, Img.previous_arrow, Img.next_arrow);
            }
            Dictionary<string, int> parts = bank.Papers().ToDictionary((KeyValuePair<string, SeasonPaper> pair) => pair.Key, (KeyValuePair<string, SeasonPaper> pair) => pair.Value.EntryCount());
            if (parts.Count > 1)
            {
                return new ButtonGridView(parts);
            }
            return new ButtonListView(parts);
        }

        private void ResizeLayout()
        {
            Size client = form.ClientSize;
            submitButton.Left = client.Width - submitButton.Width - SidePadding;
            clockLabel.Left = submitButton.Left - clockLabel.Width - SidePadding;
            navigator.ResizeLayout(new Size(NavigatorWidth, client.Height - HeaderHeight));
            int width = client.Width - NavigatorWidth - 2 * SidePadding - 20;
            headingLabel.Width = width;
            questionBrowser.Width = width;
            answerBox.Width = width;
            correctionLabel.MaximumSize = new Size(width, 0);
            foreach (ScoreTile tile in tiles)
            {
                tile.ResizeBrowser(new Size(width, 0));
            }
            resultGrid.Width = width;
            reportBrowser.Width = width;
            FitHeight(optionsFlow, width);
            foreach (FlowLayoutPanel flow in navigator.ContentPanel.Controls.OfType<FlowLayoutPanel>())
            {
                FitHeight(flow, NavigatorWidth - 20);
            }
        }

        // a wrapping FlowLayoutPanel as tall as its rows (Mono's AutoSize keeps it one row high)
        private static void FitHeight(FlowLayoutPanel flow, int width)
        {
            flow.AutoSize = false;
            flow.Width = width;
            flow.PerformLayout();
            flow.Height = flow.Controls.Cast<Control>().Where((Control control) => control.Visible).Select((Control control) => control.Bottom + control.Margin.Bottom).DefaultIfEmpty(0).Max();
        }

        // show the runner and start its clock
        public void Open()
        {
            form.Show();
            ResizeLayout();
            foreach (KeyValuePair<string, int> page in pages)
            {
                navigator.ApplyPageStatus(page.Key, page.Value + 1, Entry(page), false);
            }
            ShowPage(bank.Papers()[pages[0].Key].CurrentIndex());
            navigator.UpdateSummary();
            UpdateClock();
            if (bank.IsSubmitted())
            {
                ShowOutcome();
                return;
            }
            timer.Start();
        }

        public void Start() => Open();

        private SeasonPaper Paper(KeyValuePair<string, int> page) => bank.Papers()[page.Key];

        private PageStatus Entry(KeyValuePair<string, int> page) => Paper(page).Entries()[page.Value];

        public PageStatus CurrentEntry() => Entry(pages[current]);

        private bool OnPageClick(string part, int number)
        {
            int index = pages.FindIndex((KeyValuePair<string, int> page) => page.Key == part && page.Value == number - 1);
            ShowPage(index);
            return true;
        }

        public void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Count)
            {
                return;
            }
            current = index;
            KeyValuePair<string, int> page = pages[index];
            SeasonPaper paper = Paper(page);
            paper.SetCurrentIndex(page.Value);
            PageStatus entry = Entry(page);
            headingLabel.Text = page.Key + "  " + (page.Value + 1) + " / " + paper.EntryCount();
            questionBrowser.DocumentText = entry.QuestionHtml;
            optionsFlow.Controls.Clear();
            tiles.Clear();
            if (entry.OptionCount > 1)
            {
                for (int i = 0; i < entry.OptionCount; i++)
                {
                    ScoreTile tile = new ScoreTile(i + 1, OnTileClick);
                    tile.ShowHtml(entry.Options[i]);
                    tile.Panel.Margin = new Padding(0, 0, 0, 6);
                    tiles.Add(tile);
                    optionsFlow.Controls.Add(tile.Panel);
                }
            }
            else
            {
                answerBox.TextChanged -= OnAnswerTyped;
                answerBox.Text = entry.GivenAnswer();
                answerBox.TextChanged += OnAnswerTyped;
                answerBox.ReadOnly = bank.IsSubmitted();
                optionsFlow.Controls.Add(answerBox);
            }
            optionsFlow.Controls.Add(correctionLabel);
            ShowMarks();
            navigator.SelectPage(page.Key, page.Value + 1);
            ResizeLayout();
        }

        public void ShowNext() => ShowPage(current + 1);

        public void ShowPrevious() => ShowPage(current - 1);

        private void ShowMarks()
        {
            PageStatus entry = CurrentEntry();
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].SetTileSelected(entry.GivenOption() == i + 1);
                bool right = entry.CorrectOption() == i + 1;
                tiles[i].SetTileFlags(entry.IsChecked() && (right || entry.GivenOption() == i + 1), right);
            }
            correctionLabel.Visible = entry.IsChecked();
            if (entry.OptionCount > 1)
            {
                correctionLabel.Text = entry.Solution;
            }
            else if (entry.OptionCount == 1)
            {
                correctionLabel.Text = entry.Options[0] + Environment.NewLine + entry.Solution;
            }
            else
            {
                correctionLabel.Text = UiText.UngradableQuestionMessage + Environment.NewLine + entry.CorrectAnswer + Environment.NewLine + entry.Solution;
            }
        }

        private void OnTileClick(LetterButton button)
        {
            Pick(button.Index);
        }

        // pick option number `option` of the question shown; picking the picked one again takes it back
        public void Pick(int option)
        {
            PageStatus entry = CurrentEntry();
            if (bank.IsSubmitted() || option < 1 || option > entry.OptionCount)
            {
                return;
            }
            KeyValuePair<string, int> page = pages[current];
            Paper(page).SetEntryValue(page.Value, (entry.GivenOption() == option) ? 0 : option);
            ShowMarks();
            AnswerChanged(entry);
        }

        private void OnAnswerTyped(object sender, EventArgs e)
        {
            if (bank.IsSubmitted())
            {
                return;
            }
            PageStatus entry = CurrentEntry();
            entry.SetGivenAnswer(answerBox.Text);
            AnswerChanged(entry);
        }

        private void AnswerChanged(PageStatus entry)
        {
            navigator.SetPageFlag(pages[current].Value + 1, entry.IsAnswered());
            pageStatusHandler?.Invoke(entry);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (answerBox.Focused || resultPanel.Visible)
            {
                return;
            }
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.N)
            {
                ShowNext();
            }
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.P)
            {
                ShowPrevious();
            }
            else if (e.KeyCode == Keys.S)
            {
                OnSubmitClick();
            }
            else if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.I)
            {
                Pick(e.KeyCode - Keys.A + 1);
            }
            else if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9)
            {
                Pick(e.KeyCode - Keys.D1 + 1);
            }
        }

        private void Tick()
        {
            if (bank.IsSubmitted())
            {
                timer.Stop();
                return;
            }
            bank.AddSecond();
            CurrentEntry().AddSecond();
            UpdateClock();
            if (config.IsTimed() && bank.IsTimeUp())
            {
                Finish();
            }
        }

        private void UpdateClock()
        {
            clockLabel.Text = TimeUtilities.ToClock((bank.Duration() > 0) ? bank.Remaining() : bank.Elapsed());
        }

        private void OnSubmitClick()
        {
            if (bank.IsSubmitted())
            {
                ShowResult(true);
                return;
            }
            FormFactory.ShowMessageDialog(UiText.SubmitConfirmMessage, UiText.SubmitButton, UiText.SubmitButton, Finish, form);
        }

        // score the papers, hand the result to the submit action and show it
        public void Finish()
        {
            if (bank.IsSubmitted())
            {
                return;
            }
            timer.Stop();
            bank.Submit();
            ShowOutcome();
            onSubmit?.Invoke(this, status);
        }

        private void ShowOutcome()
        {
            status = new ResultStatus(bank, config.Mark(), config.Penalty());
            foreach (KeyValuePair<string, int> page in pages)
            {
                navigator.RefreshPageStatus(page.Key, page.Value + 1, Entry(page), true);
            }
            navigator.UpdateSummary();
            submitButton.Text = UiText.ResultLabel;
            answerBox.ReadOnly = true;
            ShowMarks();
            ShowResult(true);
        }

        // show the result (true) or the questions with their correction (false)
        public void ShowResult(bool show)
        {
            if (status == null)
            {
                return;
            }
            if (show)
            {
                FillResult();
            }
            bool result = show || reviewSuspended;
            resultPanel.Visible = result;
            questionPanel.Visible = !result;
            footer.Visible = !result;
            correctionButton.Visible = !reviewSuspended;
            resultGrid.ClearSelection();
            ResizeLayout();
        }

        private void FillResult()
        {
            SummaryData data = new SummaryData(status);
            resultSummary.Text = status.GetName() + "   " + status.GetSummaryText() + "   " + TimeUtilities.FormatShortSeconds(status.GetTimeSpent());
            resultGrid.Columns.Clear();
            resultGrid.Rows.Clear();
            resultGrid.Columns.Add("section", UiText.ResultLabel);
            for (int i = 0; i < data.RowNames.Length; i++)
            {
                resultGrid.Columns.Add("value" + i, data.RowNames[i]);
            }
            List<string> sections = status.GetSectionNames();
            for (int column = 0; column < sections.Count; column++)
            {
                resultGrid.Rows.Add(sections[column], data.Scores()[column], data.CorrectCounts()[column],
                    TimeUtilities.FormatShortSeconds(data.Times()[column].ToString()), data.Speeds()[column]);
            }
            resultGrid.Rows.Add("", data.ScoreTotal(), data.CorrectTotal(), data.TimeTotal(), data.SpeedTotal());
            resultGrid.Height = resultGrid.ColumnHeadersHeight + resultGrid.Rows.Cast<DataGridViewRow>().Sum((DataGridViewRow row) => row.Height) + 2;
            correctionButton.Top = resultGrid.Bottom + 12;
            closeButton.Top = correctionButton.Top;
            reportBrowser.Top = correctionButton.Bottom + 12;
            string report = new ReportBuilder(status, data).BuildReport(bank.Title());
            if (!reviewSuspended)
            {
                report += string.Concat(bank.Papers().Keys.Select((string key) => HtmlReportBuilder.BuildTable(bank, key)));
            }
            reportBrowser.DocumentText = report;
        }

        // no more review of the questions: the result stays
        public void SuspendReview()
        {
            reviewSuspended = true;
            ShowResult(true);
        }

        // close the runner
        public void Close()
        {
            closing = true;
            form.Close();
        }

        public bool IsClosed() => closed;

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!closing && config.IsLocked() && !bank.IsSubmitted())
            {
                e.Cancel = true;
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            timer.Stop();
            closed = true;
            if (!bank.IsSubmitted())
            {
                bank.Cancel();
            }
            onClose?.Invoke();
        }
    }
}
