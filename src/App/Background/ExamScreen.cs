using App.Strings;
using App.CaptureCrypto;
using Shared;
using Lib;
using Newtonsoft.Json.Linq;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TestCentre;
using static App.Strings.StringTable;
using Img = TestCentre.Properties.Resources;

namespace App.Background
{
    internal class ExamScreen
    {
        Control host;
        DocumentPanel panel;
        Transition openTransition;
        Transition slide;
        Action onClose;
        FlowLayoutPanel loginPanel;
        TextField usernameField;
        PasswordPrompt passwordPrompt;
        CandidateResultPanel resultPanel;
        int startTime;
        public Control Host
        {
            get => host;
            set => host = value;
        }
        string username = GetText0();
        string password = GetText0();
        public const string OnlineTestKey = "online_test";
        public ExamScreen(Control owner, Transition animation, Action onClose)
        {
            Host = owner;
            this.onClose = onClose;
            openTransition = animation;
            CreateModal();
            instance = this;
        }
        //Create modal
        void CreateModal()
        {
            var dialog = new DocumentPanel(Host, true, true, true, false);
            dialog.SetHeaderColor(ThemeColors.WarningColor);
            panel = dialog;
            slide = new SlideTransition(1, Transition.SlidePath.Horizontal, false);
            panel.TitleLabel().Text = GetCachedString906();
            panel.CloseHandler = OnClose;
            var padding = panel.Body().Width / 6;
            this.loginPanel = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };
            var width = panel.Body().Width - 2 * padding;
            var field = FieldFactory.CreateTextField(GetCachedString885(), width, 100, 4);
            usernameField = field;
            var margin = new Padding(0, 0, 0, 8);
            field.Width = width;
            field.TextEditor().Font = AppFonts.LargeFontBold;
            field.UnfocusedColor = ThemeColors.SecondaryGreyHover;
            field.FocusedColor = ThemeColors.SecondaryGreyHover;
            field.ErrorColor = ThemeColors.HeaderBackColor;
            field.Margin = margin;
            field.Visible = true;
            field.TextEditor().Text = username;
            var validator = ThemeProvider.UsernameValidator();
            field.Validator = validator;
            this.loginPanel.Controls.Add(field);
            var prompt = new PasswordPrompt(width, Exec);
            passwordPrompt = prompt;
            prompt.Frame.Margin = margin;
            this.loginPanel.Controls.Add(prompt.Frame);
            this.loginPanel.Left = padding;
            panel.Body().Controls.Add(this.loginPanel);
            this.loginPanel.Top = (panel.Body().Height - this.loginPanel.Height) / 2;
            var results = new CandidateResultPanel(panel.Body().Width, panel.Body().Height);
            results.IsBusy = true;
            resultPanel = results;
            resultPanel.Shown = OnShown;
            resultPanel.Finished = OnFinished;
            resultPanel.ResultSubmitted = OnResultSubmitted;
            panel.BackHandler = OnBack;
            panel.BackButton.Visible = false;
            field.TextEditor().Text = ClientSettings.DeviceToken;
        }
        bool ResultPanelShown()
        {
            return resultPanel.Root.Parent != null;
        }
        //Execute exam
        void Exec()
        {
            var field = usernameField;
            var prompt = passwordPrompt;
            if (!field.CheckValidity())
            {
                prompt.SetEnabled(true);
                return;
            }
            var username = field.DisplayText();
            var password = prompt.PasswordBox.Text;
            if (!prompt.Policy.Accepts(password))
            {
                return;
            }
            password = prompt.Policy.Normalize(password);
            this.username = username;
            this.password = username + gsm() + CryptoUtilities.Sha1Hex(password).Substring(0, 12);
            if (FastLogin())
            {
                LastData();
                if (resultPanel.Session.IsSubmitted())
                {
                    Upload();
                    return;
                }
                ShowTemplate();
                return;
            }
            prompt.Frame.Enabled = false;
            var client = new ApiClient();
            //LOADING
            var loadingId = StatusIndicator.GetInstance().AddItem(GetCachedString974(), Img.computer, ItemAlignment.Center, null);
            client.StartTest(password, username, WebcamCapture.GetInstance(true).HasDevices(), result =>
            {
                StatusIndicator.GetInstance().RemoveItem(loadingId);
                // ERROR
                if (!result.IsSuccess())
                {
                    prompt.Frame.Enabled = true;
                    FormFactory.ShowMessageDialog(result.GetMessage(), htb(), GetText0(), null, null);
                    return;
                }
                //SUCCESS
                var data = result.GetValueAs<Dictionary<string, object>>(gur());
                var testinfoData = ((JObject)data[GetCachedString980()]).ToObject<Dictionary<string, object>>();
                var candInfoData = ((JObject)data[GetCachedString981()]).ToObject<Dictionary<string, object>>();
                var testInfo = new TestInfo();
                testInfo.SetProperty(testinfoData);
                var candInfo = new ExamConfig(candInfoData);
                var answers = new AnswerSheet(testInfo.Code, ((JObject)data[GetCachedString982()]).ToObject<Dictionary<string, object>>());
                var transferId = StatusIndicator.GetInstance().AddItem(hth(), Img.data_transfer, ItemAlignment.Center, null);
                answers.Build(() =>
                {
                    prompt.Frame.Enabled = true;
                    StatusIndicator.GetInstance().RemoveItem(transferId);
                    if (!answers.Succeeded())
                    {
                        FormFactory.ShowMessageDialog(answers.ErrorMessage(), htb(), GetText0(), null, null);
                        return;
                    }
                    var template = new QuestionBank(answers.BankData());
                    panel.TitleLabel().Text = testInfo.ExamTitle;
                    resultPanel.LoadTest(testInfo, template, candInfo);
                    LastData();
                    ShowTemplate();
                });
            });
        }
        bool FastLogin()
        {
            var store = StoreFactory.GetStore();
            var key = password;
            if (!store.Contains(key))
            {
                return false;
            }
            try
            {
                var storage = JsonHelper.ToObjectOrDefault<Dictionary<string, object>>(store.Get(key).GetValue());
                var testInfoData = JsonHelper.ToObjectOrDefault<Dictionary<string, object>>(storage[GetCachedString980()]);
                var candInfoData = JsonHelper.GetValueOrDefault<Dictionary<string, object>>(storage, GetCachedString981());
                var templateData = JsonHelper.GetValueOrDefault<Dictionary<string, object>>(storage, GetCachedString982());
                var testInfo = new TestInfo();
                testInfo.SetProperty(testInfoData);
                var candInfo = new ExamConfig(candInfoData);
                var template = new QuestionBank(templateData);
                var savedAt = Convert.ToInt32(storage[gyy()]);
                if (template.IsSubmitted() == false && template.Duration() > 0)
                {
                    var elapsed = Convert.ToInt32(TimeUtilities.UnixNow() - savedAt);
                    if (elapsed < 0)
                    {
                        template.SetTimeUp();
                    }
                    else
                    {
                        elapsed = Math.Min(elapsed, template.Remaining());
                        for (int i = 0; i < elapsed; i++)
                        {
                            template.AddSecond();
                        }
                    }
                }
                panel.TitleLabel().Text = testInfo.ExamTitle;
                resultPanel.LoadTest(testInfo, template, candInfo);
                return true;

            }
            catch
            {
                return false;
            }
        }
        void SyncProgress()
        {
            if (resultPanel.CanSubmit())
            {
                LastData();
                if (resultPanel.Config.IsLive())
                {
                    ShowPost();
                }
            }

        }
        //Save exam progress
        void LastData()
        {
            if (resultPanel.Session.IsTimeUp() || resultPanel.IsLocked)
            {
                return;
            }
            var store = StoreFactory.GetStore();
            var data = new Dictionary<string, object>();
            data[GetCachedString980()] = resultPanel.CurrentTest;
            data[GetCachedString981()] = resultPanel.Config.ToDictionary();
            data[GetCachedString982()] = resultPanel.Session.ToStorage(true);
            data[gyy()] = TimeUtilities.UnixNow();
            var item = new SaveRequest(password, data, 0);
            store.Save(item);
        }
        //Clear exam progress
        void ClearProgress()
        {
            StoreFactory.GetStore().Remove(password);
        }
        void ShowTemplate()
        {
            slide.SetDirection(1);
            var animation = new TransitionRunner(panel.Body(), resultPanel.Root, slide, OnResultsShown, null);
            animation.Start();
        }
        void GoBack(bool isBackBtn = true)
        {
            DeviceState.GetInstance().Remove(GetCachedString983());
            ShowLogin(isBackBtn);
        }
        void ShowLogin(bool isBackBtn)
        {
            if (isBackBtn)
            {
                slide.SetDirection(-1);
                var animation = new TransitionRunner(panel.Body(), loginPanel, slide, ResetInput, null);
                animation.Start();
                return;
            }
            passwordPrompt.Frame.Enabled = true;
            panel.BackButton.Visible = false;
            panel.TitleLabel().Text = GetCachedString906();
            passwordPrompt.PasswordBox.Clear();
            panel.Body().Controls.Clear();
            panel.Body().Controls.Add(this.loginPanel);
        }
        void OnShown()
        {
            DeviceState.GetInstance().SetAction(GetCachedString983(), SyncProgress);
            if (startTime > 0 && resultPanel.Session.IsTimeUp() == false && resultPanel.Session.Duration() > 0)
            {
                int elapsed = (int)TimeUtilities.UnixNow() - startTime;
                elapsed = Math.Min(elapsed, resultPanel.Session.Remaining());
                for (int i = 0; i < elapsed; i++)
                {
                    resultPanel.Session.AddSecond();
                }
            }
            ShowPost();
            ShowLogin(false);
        }
        // Post exam results
        void ShowPost()
        {
            if (resultPanel.Config.NeedsWebcam())
            {
                var payload = new Dictionary<string, object>();
                resultPanel.AttachSnapshot(payload);
                BackgroundTaskRunner.RunAfterDelay(() =>
                {
                    resultPanel.AttachSnapshot(payload);
                    if (payload.Count == 0)
                    {
                        return;
                    }
                    payload[hti()] = resultPanel.CurrentTest.Code + gsm() + DateTime.Now.ToString(htj()) + GetText69();
                    var client = new ApiClient();
                    client.SendSnapshots(new List<Dictionary<string, object>>() { payload }, resultPanel.Config.IsLive(), username, response =>
                    {
                        if (response.IsSuccess() && response.HasKey(htf()))
                        {
                            FormFactory.ShowMessageDialog(response.GetValue(htf(), null).ToString(), htg(), GetText0(), null, null);
                        }
                    });
                }, 2000);
            }
        }
        void OnResultSubmitted(ResultView view, ResultStatus status)
        {
            DeviceState.GetInstance().Remove(GetCachedString983());
            ClientSettings.IsAdmin = false;
            LastData();
            Upload(() =>
            {
                view.ShowResult(true);
                if (resultPanel.Session.IsExamMode())
                {
                    resultPanel.SuspendSession();
                }
            });
            FormFactory.ShowMessageDialog(GetCachedString984(), GetCachedString985(), GetText0(), null, null);
        }
        void Upload(Action callback = null)
        {
            //LOADING
            var loadingId = StatusIndicator.GetInstance().AddItem(GetCachedString986(), Img.upload_to_the_cloud, ItemAlignment.Center, null);
            passwordPrompt.Frame.Enabled = false;
            var client = new ApiClient();
            //POST
            var result = resultPanel.Session.ToSubmission();
            result[GetCachedString975()] = resultPanel.CurrentTest.Code;
            var data = new Dictionary<string, object>();
            data[GetCachedString975()] = resultPanel.CurrentTest.Code;
            data[GetCachedString934()] = resultPanel.CurrentTest.Regno;
            data[GetCachedString976()] = result;
            resultPanel.AttachSnapshot(data);
            client.SubmitTest(data, username, reply =>
            {
                StatusIndicator.GetInstance().RemoveItem(loadingId);
                passwordPrompt.Frame.Enabled = true;
                //SUCCESS
                if (reply.IsSuccess())
                {
                    resultPanel.IsLocked = true;
                    ClearProgress();
                    FormFactory.ShowMessageDialog(reply.GetMessage(), htk(), GetText0(), null, null);
                    callback?.Invoke();
                    return;
                }
                var modal = FormFactory.CreateModal(ModalSize.MEDIUM, ModalSize.MEDIUM);
                modal.AppendDisplayText(reply.GetMessage(), false, ContentAlignment.MiddleCenter, 1f, 1f, false, GetText0(), default(Color?));
                modal.SetTitle(htk());
                modal.AllowClosing(false);
                modal.AppendDisplayButton(hta(), (Image)null, (sender, _) =>
                {
                    modal.Dismiss();
                    Upload(callback);
                }, GetText0(), GetText0());
                modal.ShowDialog();
            });
        }
        void OnFinished()
        {
            DeviceState.GetInstance().Remove(GetCachedString983());
            ClientSettings.IsAdmin = false;
            Host.FindForm().Visible = true;
            LastData();
        }
        public bool SuspendSession()
        {
            return resultPanel.SuspendSession();
        }
        public bool SubmitSession()
        {
            return resultPanel.SubmitSession();
        }
        public bool HasActiveSession()
        {
            return resultPanel.HasActiveSession();
        }
        public bool CanSubmit()
        {
            return resultPanel.CanSubmit();
        }

        public void Activate()
        {
            panel.ShowOverHost(openTransition);
            DeviceState.GetInstance().SetActive(true);
        }
        static ExamScreen instance;
        public static ExamScreen GetInstance() => instance;
        void OnClose(object sender, EventArgs _)
        {
            passwordPrompt.PasswordBox.Text = GetText0();
            usernameField.TextEditor().Clear();
            if (ResultPanelShown())
            {
                ShowLogin(false);
            }
            onClose?.Invoke();
        }
        void OnBack(object sender, EventArgs _)
        {
            GoBack(true);
        }
        void OnResultsShown(object sender, EventArgs _)
        {
            ClientSettings.DeviceToken = username;
            panel.BackButton.Visible = true;
            passwordPrompt.PasswordBox.Clear();
            if (resultPanel.Session.Duration() > 0)
            {
                startTime = (int)TimeUtilities.UnixNow();
                return;
            }
            startTime = 0;
        }
        void ResetInput(object sender, EventArgs _)
        {
            passwordPrompt.Frame.Enabled = true;
            panel.BackButton.Visible = false;
            panel.TitleLabel().Text = GetCachedString906();
            passwordPrompt.PasswordBox.Clear();
        }
    }
}
