using App.Strings;
using App.CaptureCrypto;
using Shared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NiceViews;
using TestCentre;
using TestCentre.Properties;

namespace App.Background
{
    //入场
    class CandidateResultPanel
    {
        private const int RowHeight = 50;
        private const int InnerPadding = 4;
        private const int OuterMargin = 20;
        private const int MaxSnapshotSize = 1020;

        public TestInfo CurrentTest;
        public QuestionBank Session;
        public ExamConfig Config;
        public ResultView Runner;

        private Form ownerForm;
        private Panel rootPanel;
        private Panel leftPanel;
        private Panel centerPanel;
        private Panel rightPanel;
        private FlowLayoutPanel subjectList;
        private PictureBox photoBox;
        private Label nameLabel;
        private ImageButton startButton;
        private Label durationLabel;
        private Label timeLeftLabel;
        private ImageButton instructionsButton;
        private int panelWidth;
        private int panelHeight;

        public Action Shown;
        public Action Finished;
        public Action<ResultView, ResultStatus> ResultSubmitted;

        private bool isBusy;
        private bool isLocked;

        public Panel Root
        {
            get { return rootPanel; }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public CandidateResultPanel(int width, int height)
        {
            panelWidth = width;
            panelHeight = height;
            BuildLayout();
        }

        private void BuildLayout()
        {
            rootPanel = new Panel
            {
                Width = panelWidth,
                Height = panelHeight
            };

            var sideWidth = panelWidth / 3;
            leftPanel = new Panel
            {
                Width = sideWidth,
                Height = panelHeight,
                AutoScroll = true
            };
            rightPanel = new Panel
            {
                Width = sideWidth,
                Height = panelHeight,
                Left = panelWidth - sideWidth
            };
            centerPanel = new Panel
            {
                Width = panelWidth - 2 * sideWidth,
                Height = panelHeight,
                Left = sideWidth
            };

            rootPanel.Controls.Add(leftPanel);
            rootPanel.Controls.Add(centerPanel);
            rootPanel.Controls.Add(rightPanel);

            BuildCenterPanel();

            BuildInfoPanel();

            subjectList = new FlowLayoutPanel
            {
                Left = 20,
                Top = 20,
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(0)
            };
            leftPanel.Controls.Add(subjectList);
        }

        private void BuildCenterPanel()
        {
            var width = centerPanel.Width;
            var height = centerPanel.Height;

            photoBox = new PictureBox
            {
                Width = width - 8,
                Height = height / 2,
                Left = 4,
                Top = height / 4,
                Image = Resources.user,
                SizeMode = PictureBoxSizeMode.Zoom
            };
            centerPanel.Controls.Add(photoBox);

            nameLabel = new Label
            {
                Left = 4,
                Top = photoBox.Bottom + 4,
                Width = photoBox.Width,
                Height = 24,
                ForeColor = ThemeColors.SecondaryGreyHover,
                Font = AppFonts.BaseFont,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = StringTable.GetCachedString763()
            };
            centerPanel.Controls.Add(nameLabel);

            startButton = FormFactory.CreateClickableLabel(StringTable.GetCachedString1035(), 160, 32, 0, 0, null, Resources.play);
            startButton.TextAlign = ContentAlignment.MiddleCenter;
            startButton.SetHoverEffect(false);
            startButton.Left = (width - startButton.Width) / 2;
            startButton.Top = nameLabel.Bottom + 8;
            startButton.SetFillColor(ThemeColors.FocusColor);
            startButton.Click += OnStartClick;
            centerPanel.Controls.Add(startButton);
        }

        private void BuildInfoPanel()
        {
            var width = rightPanel.Width;

            durationLabel = CreateInfoRow(40, StringTable.GetCachedString1036());
            timeLeftLabel = CreateInfoRow(durationLabel.Bottom + 4, StringTable.GetCachedString1037());

            instructionsButton = FormFactory.CreateClickableLabel(StringTable.GetCachedString1038(), 160, 40, 0, 0, null, Resources.instruction);
            instructionsButton.Left = (width - instructionsButton.Width) / 2;
            instructionsButton.Top = 16 + timeLeftLabel.Bottom;
            instructionsButton.SetFillColor(ThemeColors.SuccessColor);
            instructionsButton.TextAlign = ContentAlignment.MiddleCenter;
            instructionsButton.SetHoverEffect(false);
            rightPanel.Controls.Add(instructionsButton);

            instructionsButton.Click += OnInstructionsClick;
        }

        private Label CreateInfoRow(int top, string title)
        {
            var width = rightPanel.Width;

            var divider = FormFactory.CreateDivider(title, width - 16, top, 8);
            divider.LineColor = ThemeColors.SecondaryGreyHover;
            divider.ForeColor = ThemeColors.SecondaryGreyHover;
            rightPanel.Controls.Add(divider);

            var valueLabel = new Label
            {
                Width = width - 8,
                Height = 20,
                ForeColor = ThemeColors.SecondaryGreyHover,
                Font = AppFonts.BaseFontBold,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = StringTable.GetCachedString1039(),
                Left = 4,
                Top = divider.Bottom + 4
            };

            rightPanel.Controls.Add(valueLabel);

            return valueLabel;
        }

        private void ShowInstructions()
        {
            var dialog = FormFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            dialog.AppendDisplayText(StringTable.GetCachedString1040(), false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.GetText0(), null);

            var keysPicture = new PictureBox
            {
                Image = Resources.nine_keys,
                SizeMode = PictureBoxSizeMode.Zoom,
                Height = 200
            };

            dialog.AppendDisplayControl(keysPicture, 1f, false, StringTable.GetText0());

            dialog.AppendDisplayText(StringTable.GetCachedString1041(), true, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.GetText0(), null);
            dialog.SetTitle(StringTable.GetCachedString1038());
            dialog.AppendCloseButton(StringTable.GetText25());

            dialog.ShowDialog(rootPanel.FindForm());
        }

        public void LoadTest(TestInfo test, QuestionBank session, ExamConfig config)
        {
            CurrentTest = test;
            Session = session;
            Config = config;
            IsLocked = false;

            nameLabel.Text = test.CandidateName;
            durationLabel.Text = TimeUtilities.ToClock(test.Duration);
            timeLeftLabel.Text = TimeUtilities.ToClock(session.Remaining());
            ShowSubjects(test.SubjectQuestionMap);

            try
            {
                if (string.IsNullOrEmpty(test.Photo))
                {
                    photoBox.Image = Resources.user;
                }
                else
                {
                    photoBox.Image = ImageExtensions.Base64ToImage(test.Photo);
                }
            }
            catch
            {
                photoBox.Image = Resources.user;
            }
        }

        private void ShowSubjects(Dictionary<string, int> subjectQuestions)
        {
            subjectList.Controls.Clear();
            var rowWidth = leftPanel.Width - 40;
            var lineHeight = 28;
            var rowHeight = lineHeight * 2 + 12;

            foreach (var subject in subjectQuestions.Keys)
            {
                var questionCount = subjectQuestions[subject];

                var row = new Panel
                {
                    Width = rowWidth,
                    Height = rowHeight,
                    BackColor = ThemeColors.SecondaryGrey,
                    Margin = new Padding(0, 0, 0, 4)
                };

                AddIconRow(row, 4, lineHeight, subject, Resources.content_title);
                AddIconRow(row, 4 + lineHeight, lineHeight, $"{questionCount}{StringTable.GetCachedString1042()}", Resources.number_hash);
                subjectList.Controls.Add(row);
            }
        }

        private void AddIconRow(Panel parent, int top, int size, string text, Image icon)
        {
            var iconBox = new PictureBox
            {
                Width = size,
                Height = size,
                Top = top,
                Left = 4,
                Image = ImageExtensions.TintImage(icon, ThemeColors.SecondaryGreyHover),
                SizeMode = PictureBoxSizeMode.Zoom
            };

            parent.Controls.Add(iconBox);
            var textLabel = new Label
            {
                Width = parent.Width - iconBox.Right - 8,
                Height = size,
                Font = AppFonts.BaseFont,
                Left = iconBox.Right + 4,
                Top = top,
                Text = text,
                ForeColor = ThemeColors.SecondaryGreyHover,
                TextAlign = ContentAlignment.MiddleLeft
            };
            parent.Controls.Add(textLabel);
        }

        private void StartTest()
        {
            if (Config.NeedsWebcam())
            {
                if (!WebcamCapture.GetInstance(true).HasDevices())
                {
                    FormFactory.ShowMessageDialog(StringTable.GetCachedString1043(), StringTable.GetCachedString816(), StringTable.GetText0(), null, null);
                    return;
                }
                FormFactory.ShowMessageDialog(StringTable.GetCachedString1044(), StringTable.GetCachedString816(), StringTable.GetCachedString892(), OnWebcamConfirmed, null);
            }
            else
            {
                BeginTest();
            }
        }

        private void BeginTest()
        {
            Image photo = null;
            if (!string.IsNullOrEmpty(CurrentTest.Photo))
            {
                try
                {
                    photo = ImageExtensions.Base64ToImage(CurrentTest.Photo);
                }
                catch
                {
                    Config.SetPhoto(false);
                }
            }
            else
            {
                Config.SetPhoto(false);
            }

            Session.SetCandidate(CurrentTest.CandidateName);
            Session.SetTitle(CurrentTest.ExamTitle);
            ownerForm = rootPanel.FindForm();
            ClientSettings.IsAdmin = true;
            Runner = new ResultView(Session, photo, Config, OnResult, OnClosed);
            Shown();

            if (!IsBusy && !Session.IsSubmitted() && !Session.IsTimeUp())
            {
                DeviceState.GetInstance().SetProvider(StringTable.GetCachedString976(), BuildSubmitData);
            }

            Runner.Open();
            ownerForm.Visible = false;
        }

        public Dictionary<string, object> BuildSubmitData()
        {
            var data = Session.ToSubmission();
            data[StringTable.GetCachedString975()] = CurrentTest.Code;
            data[StringTable.GetCachedString934()] = CurrentTest.Regno;
            AttachSnapshot(data);
            return data;
        }

        public bool HasActiveSession()
        {
            return Runner != null && !Runner.IsClosed();
        }

        public bool SuspendSession()
        {
            if (!HasActiveSession())
            {
                return false;
            }

            Runner.SuspendReview();
            return true;
        }

        public bool SubmitSession()
        {
            if (!HasActiveSession() || Session.IsSubmitted())
            {
                return false;
            }

            Runner.Close();
            if (Config.NeedsWebcam())
            {
                WebcamCapture.ReleaseInstance();
            }

            return true;
        }

        public bool CanSubmit()
        {
            return HasActiveSession() && !Session.IsSubmitted();
        }

        public void AttachSnapshot(Dictionary<string, object> data)
        {
            if (Config.NeedsWebcam())
            {
                var webcam = WebcamCapture.GetInstance(true);
                if (webcam.HasDevices())
                {
                    webcam.StartCapture();
                    if (webcam.GetLatestFrame() != null)
                    {
                        var frame = webcam.GetLatestFrame();
                        if (frame.Width > MaxSnapshotSize || frame.Height > MaxSnapshotSize)
                        {
                            data[StringTable.GetCachedString1011()] = ImageExtensions.ImageToBase64(ImageExtensions.ResizeImage(frame, new Size(MaxSnapshotSize, MaxSnapshotSize), true), false);
                        }
                        else
                        {
                            data[StringTable.GetCachedString1011()] = ImageExtensions.ImageToBase64(frame, false);
                        }

                        data[StringTable.GetCachedString934()] = CurrentTest.Regno;
                        data[StringTable.GetCachedString975()] = CurrentTest.Code;
                    }
                }
            }
        }

        private void OnStartClick(object sender, EventArgs e)
        {
            StartTest();
        }

        private void OnInstructionsClick(object sender, EventArgs e)
        {
            ShowInstructions();
        }

        private void OnWebcamConfirmed()
        {
            WebcamCapture.GetInstance(true);
            BeginTest();
        }

        private void OnResult(ResultView view, ResultStatus status)
        {
            ResultSubmitted?.Invoke(view, status);

            if (Config.NeedsWebcam())
            {
                WebcamCapture.ReleaseInstance();
            }
        }

        private void OnClosed()
        {
            if (Config.NeedsWebcam())
            {
                WebcamCapture.ReleaseInstance();
            }

            Finished?.Invoke();
        }
    }
}
