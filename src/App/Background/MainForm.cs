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
        public MainForm()
        {
            Text = "TestCentre";
            ClientSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;

            var jobs = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(24) };
            jobs.Controls.Add(JobButton("Online Test", OpenOnlineTest));
            jobs.Controls.Add(JobButton("Study Material", OpenStudyMaterial));
            jobs.Controls.Add(JobButton("Import Lecture Content", ImportContent));
            Controls.Add(jobs);
        }

        static Button JobButton(string text, Action action)
        {
            var button = new Button { Text = text, Size = new Size(220, 64) };
            button.Click += (s, e) => action();
            return button;
        }

        // Issue 6: the online test.
        void OpenOnlineTest()
        {
        }

        // Issue 7: study material of a licensed class.
        void OpenStudyMaterial()
        {
        }

        // Issue 8: import of lecture content.
        void ImportContent()
        {
        }
    }
}
