/*
 * Builds the sidebar that shows the selected lecture item: previous and next buttons on top, and
 * below them a scrolling column with a header viewer and a slot for one content viewer. ShowItem
 * releases the current viewer, picks a viewer by the item's kind and creates each kind only on
 * first use, reusing it afterwards. It then loads and sizes that viewer and inserts its control.
 * Test items go to the study viewer, whose start handler builds a question bank and test view and
 * hides the content. Submitting and closing a test report progress and session state back to the
 * host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZenteVia;
using System.Windows.Forms;
using App.CaptureCrypto;
using App.Strings;
using App.Views;
using TestCentre.Properties;

namespace Shared
{
    class ContentPanel
    {
        /// <summary>
        /// Left margin of the navigation and content columns. Viewer widths subtract it on both
        /// sides plus 10 more, so an 800-pixel scroll panel gives viewers 800 - 40 - 10 = 750.
        /// </summary>
        const int SidePadding = 20;

        Panel sidebarPanel;
        TestHost host;
        FlowLayoutPanel navigationPanel;

        Panel scrollPanel;
        FlowLayoutPanel contentFlow;

        ImageButton previousButton;
        ImageButton nextButton;

        FlowLayoutPanel viewerPanel;

        HeaderViewer headerViewer;
        /// <summary>
        /// The viewer whose control sits in viewerPanel; ShowItem and ReleaseViewer call Release on
        /// it.
        /// </summary>
        ViewerBase currentViewer;

        PdfViewer pdfViewer;
        DownloadViewer downloadViewer;
        HtmlViewer htmlViewer;
        ImageViewer imageViewer;
        MediaViewer mediaViewer;

        TextPreviewPanel textViewer;
        RichTextViewer richTextViewer;

        StudyViewer studyViewer;

        ResultView testView;

        public Control GetSidebarPanel()
        {
            return sidebarPanel;
        }
        public ContentPanel(TestHost testHost)
        {
            host = testHost;
            studyViewer = new StudyViewer(testHost);

            // Lets the study viewer pass requests to start a test to StartTest in this class.
            studyViewer.StartTestHandler = StartTest;

            BuildControls();
        }

        void BuildControls()
        {
            sidebarPanel = new Panel {
                Width = 200
            };
            navigationPanel = new FlowLayoutPanel {
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                MinimumSize = new Size(100, 40),
                Left = SidePadding,
            };
            scrollPanel = new Panel {
                AutoScroll = true
            };
            sidebarPanel.Controls.Add(navigationPanel);
            sidebarPanel.Controls.Add(scrollPanel);
            // Set after navigationPanel is added. ResizeContent subtracts this Top from the height
            // given to the scroll panel.
            scrollPanel.Top = navigationPanel.Bottom;
            contentFlow = new FlowLayoutPanel {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Left = SidePadding,
                Padding = new Padding(0)
            };
            scrollPanel.Controls.Add(contentFlow);

            var buttonWidth = 120;
            var buttonHeight = 32;
            previousButton = FormFactory.CreateClickableLabel(StringTable.GetPreviousText(), buttonWidth, buttonHeight, 0, 0, ThemeColors.FocusColor, Resources.previous_arrow);
            previousButton.TextAlign = ContentAlignment.MiddleLeft;
            previousButton.SetImageOnLeft(true);
            previousButton.ImageAlign = ContentAlignment.MiddleLeft;
            nextButton = FormFactory.CreateClickableLabel(StringTable.GetNextText(), buttonWidth, buttonHeight, 0, 0, ThemeColors.WarningColor, Resources.next_arrow);
            nextButton.TextAlign = ContentAlignment.MiddleCenter;
            nextButton.SetImageOnLeft(false);
            nextButton.ImageAlign = ContentAlignment.MiddleRight;
            navigationPanel.Controls.Add(previousButton);
            navigationPanel.Controls.Add(nextButton);
            headerViewer = new HeaderViewer(host);
            contentFlow.Controls.Add(headerViewer.GetControl());

            viewerPanel = new FlowLayoutPanel {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };
            contentFlow.Controls.Add(viewerPanel);

            previousButton.Click += OnPreviousClick;
            nextButton.Click += OnNextClick;
        }

        public void UpdateNavigation()
        {
            var session = host.GetSessionManager();
            // Both buttons are disabled when the session has one activity or none, and each button
            // is also disabled at its own end of the list.
            previousButton.Enabled = !session.IsFirstActivity() && session.Activities.Count > 1;
            nextButton.Enabled = !session.IsLastActivity() && session.Activities.Count > 1;
        }

        void GoPrevious()
        {
            host.ShowPrevious();
        }
        void GoNext()
        {
            host.ShowNext();
        }
        /// <summary>
        /// The old viewer is released before the next Load because the same instance is reused for
        /// consecutive items of one kind. Releasing after Load would clear what Load just set, such
        /// as the item a DownloadViewer exports.
        /// </summary>
        public void ShowItem(QuizItem item)
        {
            headerViewer.Load(item);

            viewerPanel.Controls.Clear();
            if (currentViewer != null)
            {
                currentViewer.Release();
                currentViewer = null;
            }
            // The checks run in this order, so an item that matches several kinds gets the first
            // one. Anything unmatched falls back to the download viewer.
            if (item.IsTestItem())
            {
                currentViewer = studyViewer;
            }
            else if (item.LectureFile.IsPDF())
            {
                currentViewer = pdfViewer == null ? (pdfViewer = new PdfViewer(host)) : pdfViewer;
            }
            else if (item.LectureFile.IsMedia())
            {
                currentViewer = mediaViewer == null ? (mediaViewer = new MediaViewer(host)) : mediaViewer;
            }
            else if (item.LectureFile.IsImage())
            {
                currentViewer = imageViewer == null ? (imageViewer = new ImageViewer(host)) : imageViewer;
            }
            else if (item.LectureFile.IsHTML())
            {
                currentViewer = htmlViewer == null ? (htmlViewer = new HtmlViewer(host)) : htmlViewer;
            }
            else if (item.LectureFile.IsRichText())
            {
                currentViewer = richTextViewer == null ? (richTextViewer = new RichTextViewer(host)) : richTextViewer;
            }
            else if (item.LectureFile.IsText())
            {
                currentViewer = textViewer == null ? (textViewer = new TextPreviewPanel(host)) : textViewer;
            }
            else
            {
                currentViewer = downloadViewer == null ? (downloadViewer = new DownloadViewer(host)) : downloadViewer;
            }

            if (currentViewer != null)
            {
                currentViewer.Load(item);
                // Unlike ResizeContent, this passes the full scroll panel height without
                // subtracting the header.
                currentViewer.Resize(scrollPanel.Width - SidePadding * 2 - 10, scrollPanel.Height);
                viewerPanel.Controls.Add(currentViewer.GetControl());
            }
        }

        /// <summary>
        /// Called with the sidebar's new size. The header is resized before the viewer because the
        /// viewer's height is whatever remains below the header's Bottom, and viewers are resized
        /// only while one is showing.
        /// </summary>
        public void ResizeContent(int width, int height)
        {
            sidebarPanel.Width = width;

            sidebarPanel.Height = height;

            scrollPanel.Width = width;
            scrollPanel.Height = height - scrollPanel.Top;

            // A zero height means no height limit, so only the content column's width is capped,
            // at 40 pixels less than the sidebar.
            contentFlow.MaximumSize = new Size(width - SidePadding * 2, 0);
            if (currentViewer != null)
            {
                headerViewer.Resize(scrollPanel.Width - SidePadding * 2 - 10, scrollPanel.Height);

                currentViewer.Resize(scrollPanel.Width - SidePadding * 2 - 10, scrollPanel.Height - headerViewer.GetControl().Bottom);
            }
        }
        /// <summary>
        /// Starts the test described by the tree's selected item. Its objective flag picks the
        /// objective or subjective tab. A missing tab, subject section or season shows the same
        /// message dialog and stops.
        /// </summary>
        void StartTest()
        {
            var item = host.GetMainView().LectureTree.GetSelectedItem();

            var info = item.TestInfo;

            SubjectTab tab = null;
            if (info.IsObjective && host.GetMainView().HasObjectiveTests())
            {
                tab = host.GetMainView().ObjectiveTab;
            }
            else if (!info.IsObjective && host.GetMainView().HasSubjectiveTests())
            {
                tab = host.GetMainView().SubjectiveTab;
            }

            if (tab == null)
            {
                FormFactory.ShowMessageDialog(StringTable.GetCachedString815(), StringTable.GetCachedString816(), StringTable.GetText0(), null, null);
                return;
            }

            var section = tab.GetElement(info.Subject);
            if (section == null)
            {
                FormFactory.ShowMessageDialog(StringTable.GetCachedString815(), StringTable.GetCachedString816(), StringTable.GetText0(), null, null);
                return;
            }

            if (!section.Seasons.Contains(info.Season))
            {
                FormFactory.ShowMessageDialog(StringTable.GetCachedString815(), StringTable.GetCachedString816(), StringTable.GetText0(), null, null);
                return;
            }

            section.Choose(info.Season);
            int questionNumber;
            // A numeric question number also selects that question; any other text leaves only the
            // season chosen.
            if (int.TryParse(info.QuestionNumber, out questionNumber))
            {
                section.Choose(questionNumber);
            }

            // The comparison ignores case, so any casing of the all-questions text selects all
            // questions.
            var allQuestions = info.QuestionNumber.Equals(
                StringTable.GetAllQuestionsText(), StringComparison.OrdinalIgnoreCase);

            var paper = new SeasonPaper(section, info.ShuffleQuestion, info.ShuffleOption, 
                allQuestions, false);

            // Holds a single paper, with the test's duration and mode and the item's safe path.
            var bank = new QuestionBank(
                new List<SeasonPaper> { paper },
                info.Duration, info.Mode, item.GetSafePath());

            bank.SetPassMark(info.PassMark);
            bank.SetCandidateName(host.GetCandidate().Name);

            // The test is always timed, unlocked and without negative marking, whatever the item
            // info holds.
            var config = new ExamConfig();
            config.SetMode(info.Mode);
            config.SetMarking(info.ObtainableMark);
            config.SetTimed(true);
            config.SetLocked(false);
            config.SetNegativeMarking(false);

            testView = new ResultView(bank, ClientSettings.LoadPhoto(host.GetSessionManager().CandidateTable.Photo), config,
                OnTestSubmitted, OnTestClosed);

            testView.SetPageStatusHandler(OnPageStatusChanged);
            testView.Start();

            // Hides the lecture content while the test view runs; OnTestClosed restores it.
            host.HideContent();
        }

        void OnPageStatusChanged(PageStatus status)
        {
        }

        /// <summary>
        /// A cancelled bank is not submitted. In the callback, progress reaches 100 on a new best
        /// attempt that passes or has no pass mark, and also whenever the bank is cancelled or the
        /// current test is not objective. Only a new best attempt saves the bank as session state.
        /// </summary>
        void OnTestSubmitted(ResultView view, ResultStatus status)
        {
            var bank = view.GetQuestionBank();
            if (bank.IsCancelled())
                return;

            host.GetSessionManager().SubmitAttempt(
                status,
                null,
                (firstAttempt, newBest) =>
                {
                    var result = view.GetQuestionBank();
                    if (((result.HasPassMark() && result.IsPassed()) || !result.HasPassMark()) & newBest)
                    {
                        host.SetProgress(100);
                    }

                    if (result.IsCancelled() || !host.GetCurrentItem().TestInfo.IsObjective)
                    {
                        host.SetProgress(100);
                    }

                    if (newBest)
                    {
                        host.GetSessionManager().SaveState(view.GetQuestionBank(), host.GetCurrentItem());
                    }
                });
        }
        /// <summary>
        /// Study-mode and subjective tests count as complete when closed. The content is then
        /// restored and the current item opened again.
        /// </summary>
        void OnTestClosed()
        {
            var info = host.GetCurrentItem().TestInfo;
            if (info.IsStudyMode() || !info.IsObjective)
            {
                host.SetProgress(100);
            }
            host.RestoreContent();
            host.OpenItem(host.GetCurrentItem());
        }
        /// <summary>
        /// Releases the viewer without clearing currentViewer, so the next ShowItem releases it
        /// once more.
        /// </summary>
        public void ReleaseViewer()
        {

            if (currentViewer != null)
            {
                currentViewer.Release();
            }
        }
        void OnPreviousClick(object sender, EventArgs e)
        {
            GoPrevious();
        }
        void OnNextClick(object sender, EventArgs e)
        {
            GoNext();
        }
    }

}
