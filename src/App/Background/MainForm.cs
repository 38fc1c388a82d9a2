using System;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace App.Background
{
    /// <summary>
    /// The main window: the status strips and a way to each job of the program.
    /// </summary>
    class MainForm : Form
    {
        // the area between the title and the strips: the online test's pages are laid over it
        readonly Panel area = new Panel { Dock = DockStyle.Fill };

        public MainForm()
        {
            TestCentreContext.Open(ClientSettings.DataFolder);
            Text = "TestCentre";
            Icon = AppBranding.AppIcon;
            ClientSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;

            var jobs = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(24) };
            jobs.Controls.Add(JobButton("Online Test", OpenOnlineTest));
            jobs.Controls.Add(JobButton("Study Material", OpenStudyMaterial));
            jobs.Controls.Add(JobButton("Import Lecture Content", ImportContent));
            area.Controls.Add(jobs);
            Controls.Add(area);
            Controls.Add(new Label { Text = Text, Font = AppFonts.LargeFontBold, Dock = DockStyle.Top, Height = 48, Padding = new Padding(24, 16, 0, 0) });
            foreach (ItemList strip in new[] { ServerStatus.GetInstance().ItemList, StatusIndicator.GetInstance().ItemList })
            {
                strip.Dock = DockStyle.Bottom;
                Controls.Add(strip);
            }
        }

        static Button JobButton(string text, Action action)
        {
            var button = new Button { Text = text, Size = new Size(220, 64) };
            button.Click += (s, e) => action();
            return button;
        }

        void OpenOnlineTest()
        {
            var screen = ExamScreen.GetInstance() ?? new ExamScreen(area, new BlindsTransition(1), null);
            screen.Activate();
        }

        void OpenStudyMaterial()
        {
            // the classes imported for each candidate (ArchiveImporter keeps them in the reports store)
            var store = new LocalStore(ClientSettings.ReportsFolder);
            var classes = new System.Collections.Generic.List<Tuple<TestCentre.CandidateTable, TestCentre.LectureTable>>();
            foreach (var candidate in CandidateRepository.LoadCandidates())
            {
                string key = CandidateRepository.NormalizeKey(candidate.Regno);
                var record = store.Contains(key) ? store.Get(key).GetValue() as Newtonsoft.Json.Linq.JObject : null;
                if (record == null || record[FieldKeys.ClassesKey] == null)
                {
                    continue;
                }
                foreach (var row in record[FieldKeys.ClassesKey])
                {
                    classes.Add(Tuple.Create(candidate, row.ToObject<TestCentre.LectureTable>()));
                }
            }
            if (classes.Count == 0)
            {
                FormFactory.ShowMessageDialog(UiText.NoContentMessage, UiText.StudyMaterialLabel);
                return;
            }

            var list = new ListBox { Dock = DockStyle.Fill };
            foreach (var item in classes)
            {
                list.Items.Add(item.Item1.Regno + " - " + item.Item2.Subject);
            }
            list.SelectedIndex = 0;
            var proceed = new Button { Text = UiText.ProceedButton, Dock = DockStyle.Bottom, Height = 36, DialogResult = DialogResult.OK };
            var picker = new Form { Text = UiText.SelectClassPrompt, ClientSize = new Size(360, 260), StartPosition = FormStartPosition.CenterParent, AcceptButton = proceed };
            picker.Controls.Add(list);
            picker.Controls.Add(proceed);
            if (picker.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            var chosen = classes[list.SelectedIndex];
            if (!LicenseGenerator.IsSoftLicenseValid(chosen.Item2))
            {
                FormFactory.ShowMessageDialog(UiText.LectureSubjectNotLicensedMessage, UiText.StudyMaterialLabel);
                return;
            }

            var collection = ContentOf(chosen.Item2);
            if (collection.Count == 0)
            {
                FormFactory.ShowMessageDialog(UiText.ClassNoLectureMaterialsMessage, UiText.StudyMaterialLabel);
                return;
            }
            new TestHost(chosen.Item1, chosen.Item2, collection).Show(this);
        }

        // the importer copies a class's content folder under its content code; the class's licence opens it
        internal static TopicCollection ContentOf(TestCentre.LectureTable lecture)
        {
            return new TopicCollection(System.IO.Path.Combine(ClientSettings.LogsFolder, lecture.ContentCode, Resource.history_logs_folder), lecture.License);
        }

        void ImportContent()
        {
            new ArchiveImporter().ChooseAndImport();
        }
    }
}
