using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Background;
using TestCentre;

namespace Shared
{
    /// <summary>
    /// The study window of a class: the lecture tree of the open topic on the left, the item open in its
    /// viewer (ContentPanel) on the right, and the class's progress summary. It keeps the session
    /// (time, views, completion, tests) of the candidate through LectureSessionManager.
    /// </summary>
    class TestHost : Form, IDisplayInfo
    {
        const int TreeWidth = 280;

        private readonly CandidateTable candidate;
        private readonly LectureTable lecture;
        private readonly TopicCollection collection;
        private readonly LectureSessionManager session;
        private readonly LectureView mainView;
        private readonly ContentPanel contentPanel;

        private Panel treePanel;
        private ComboBox topicList;
        private Label summaryLabel;

        private CatalogItem topic;
        private QuizItem currentItem;
        private bool recordsLoaded;

        public TestHost(CandidateTable candidate, LectureTable lecture, TopicCollection collection)
        {
            this.candidate = candidate;
            this.lecture = lecture;
            this.collection = collection;
            session = new LectureSessionManager(candidate, lecture.ContentCode, lecture.GetClassCode());
            mainView = new LectureView(new CatalogStore(collection.FolderPath, collection.EncryptionKey), OpenItem);
            contentPanel = new ContentPanel(this);

            BuildControls();
        }

        void BuildControls()
        {
            Text = GetTitle();
            ClientSize = new Size(1200, 760);
            StartPosition = FormStartPosition.CenterScreen;

            treePanel = new Panel
            {
                Dock = DockStyle.Left,
                Width = TreeWidth
            };
            topicList = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Top
            };
            topicList.Items.AddRange(collection.GetTopicNames().ToArray());
            topicList.SelectedIndexChanged += OnTopicChanged;
            summaryLabel = new Label
            {
                Dock = DockStyle.Bottom,
                Height = 190,
                Padding = new Padding(6)
            };
            var tree = mainView.GetControl();
            tree.Dock = DockStyle.Fill;
            treePanel.Controls.Add(tree);
            treePanel.Controls.Add(summaryLabel);
            treePanel.Controls.Add(topicList);

            var content = contentPanel.GetSidebarPanel();
            content.Dock = DockStyle.Fill;
            LectureTree.KeepInOneLine(content);
            Controls.Add(content);
            Controls.Add(treePanel);

            Resize += (s, e) => ResizeContent();
            Activated += (s, e) => { if (recordsLoaded) session.ResumeTracking(); };
            Deactivate += (s, e) => { if (recordsLoaded) session.PauseTracking(); };
            FormClosing += OnClosing;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ResizeContent();
            if (collection.Count > 0)
            {
                topicList.SelectedIndex = collection.CurrentIndex;
            }
        }

        void ResizeContent()
        {
            contentPanel.ResizeContent(ClientSize.Width - TreeWidth, ClientSize.Height);
        }

        void OnTopicChanged(object sender, EventArgs e)
        {
            OpenTopic(collection.Topics[topicList.SelectedIndex]);
        }

        public void OpenTopic(CatalogItem newTopic)
        {
            if (recordsLoaded)
            {
                session.SaveProgress();
            }
            recordsLoaded = false;
            currentItem = null;
            topic = newTopic;
            collection.SelectTopic(newTopic);
            session.LoadRecords(newTopic, records =>
            {
                session.Activities = newTopic.Items;
                mainView.LectureTree.Build(newTopic, records);
                recordsLoaded = true;
                OpenItem(newTopic.CurrentItem);
            });
        }

        public void OpenItem(QuizItem item)
        {
            if (item == null || !recordsLoaded)
            {
                return;
            }

            var previous = currentItem;
            currentItem = item;
            topic.CurrentItem = item;
            session.RecordItemChange(previous, RefreshSummary);
            contentPanel.ShowItem(item);
            contentPanel.UpdateNavigation();
            mainView.LectureTree.Select(item);
            Text = GetTitle() + " - " + GetCaption();
        }

        public void ShowPrevious()
        {
            int index = topic.Items.IndexOf(currentItem);
            if (index > 0)
            {
                OpenItem(topic.Items[index - 1]);
            }
        }

        public void ShowNext()
        {
            int index = topic.Items.IndexOf(currentItem);
            if (index >= 0 && index < topic.Items.Count - 1)
            {
                OpenItem(topic.Items[index + 1]);
            }
        }

        public void SetProgress(int value)
        {
            var item = currentItem;
            if (item == null || !session.SetCompletionLevel(value, item))
            {
                return;
            }
            session.SaveActivity(item, () =>
            {
                mainView.LectureTree.RefreshItem(item);
                RefreshSummary();
            });
        }

        public void ReportProgress(int value)
        {
            SetProgress(value);
        }

        public void HideContent()
        {
            session.PauseTracking();
            contentPanel.ReleaseViewer();
            Hide();
        }

        public void RestoreContent()
        {
            Show();
            session.ResumeTracking();
        }

        public void RefreshSummary()
        {
            if (!recordsLoaded)
            {
                return;
            }
            LectureSessionManager.BuildProgressSummary(session.CourseCode, topic.Items, session.LectureCode, session.ActivityRecords, ShowSummary);
        }

        void ShowSummary(ProgressSummary summary)
        {
            if (summary == null || IsDisposed)
            {
                return;
            }
            summaryLabel.Text = UiText.ProgressLabel + "\n"
                + UiText.CompletionLevelLabel + ": " + summary.TotalCompletion + "%\n"
                + UiText.TimeSpentLabel + ": " + Clock(summary.TotalTimeSpent) + "\n"
                + UiText.ActiveTimeSpentLabel + ": " + Clock(summary.TotalActiveTime) + "\n"
                + UiText.CompletedFilesLabel + ": " + summary.CompletedPageCount + " / " + summary.PageCount + "\n"
                + UiText.CompletedTestsLabel + ": " + summary.CompletedExerciseCount + " / " + summary.ExerciseCount + "\n"
                + UiText.FirstAttemptScoreLabel + ": " + summary.FirstScoreTotal + " / " + summary.ObtainableMarkTotal + "\n"
                + UiText.BestAttemptScoreLabel + ": " + summary.BestScoreTotal + " / " + summary.ObtainableMarkTotal + "\n"
                + UiText.PageViewCountLabel + ": " + summary.PageViewCount + "\n"
                + UiText.WatchTimeLabel + ": " + Clock(summary.WatchTime);
        }

        static string Clock(int seconds)
        {
            return TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm\:ss");
        }

        void OnClosing(object sender, FormClosingEventArgs e)
        {
            contentPanel.ReleaseViewer();
            if (recordsLoaded)
            {
                session.SaveProgress();
            }
        }

        public LectureSessionManager GetSessionManager()
        {
            return session;
        }

        public LectureSessionManager GetSession()
        {
            return session;
        }

        public LectureView GetMainView()
        {
            return mainView;
        }

        public CandidateTable GetCandidate()
        {
            return candidate;
        }

        public QuizItem GetCurrentItem()
        {
            return currentItem;
        }

        public string GetTitle()
        {
            return lecture.Subject;
        }

        public string GetSubtitle()
        {
            return topic == null ? "" : topic.Name;
        }

        public string GetCaption()
        {
            return currentItem == null ? "" : currentItem.Name;
        }
    }
}
