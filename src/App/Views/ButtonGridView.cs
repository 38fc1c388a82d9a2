using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using Shared;

namespace App.Views
{
    class ButtonGridView : ChartPanelBase
    {
        private Label _titleLabel;
        private FlowLayoutPanel _buttonPanel;
        private List<CountBadge> _buttons;
        private Dictionary<string, int> _chapters;
        private string _selectedPart;
        private CountBadge _selected;
        private Dictionary<string, int> _partStartIndex;
        private int _questionsCount;

        public ButtonGridView(Dictionary<string, int> testPartsInfo)
        {
            _selectedPart = StringTable.GetText0();
            _chapters = testPartsInfo;
            _partStartIndex = new Dictionary<string, int>();
            _questionsCount = 0;
            foreach (var part in testPartsInfo.Keys)
            {
                _partStartIndex[part] = _questionsCount;
                _questionsCount += testPartsInfo[part];
            }
            BuildLayout();
        }

        protected void BuildLayout()
        {
            contentPanel = new Panel() { Width = 100, Height = 200, AutoScroll = true };

            _titleLabel = FormFactory.CreateAutoLabel(StringTable.ProgressTitle(), 0, 0, 100, 0, AppFonts.BaseFontBold);
            _titleLabel.TextAlign = ContentAlignment.MiddleCenter;
            _titleLabel.Top = 40;
            _titleLabel.Left = 20;
            contentPanel.Controls.Add(_titleLabel);


            _buttonPanel = new FlowLayoutPanel();
            _buttonPanel.FlowDirection = FlowDirection.LeftToRight;
            _buttonPanel.AutoSize = true;
            _buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _buttonPanel.Top = _titleLabel.Bottom;
            contentPanel.Controls.Add(_buttonPanel);

            _buttons = new List<CountBadge>();
            Padding buttonMargin = new Padding(4, 4, 0, 0);
            int questionCounter = 0;
            foreach (var chapter in _chapters.Keys)
            {
                int chapterLength = _chapters[chapter];
                List<CountBadge> chapterButtons = new List<CountBadge>();

                for (int k = 0; k < chapterLength; k++)
                {
                    questionCounter++;
                    var index = k;
                    var c = new CountBadge();
                    c.SetNumber(questionCounter);
                    c.Width = 60;
                    c.Height = 50;
                    c.SetSelectedColor(ThemeColors.FocusColor);
                    c.SetActiveColor(DefaultColor);
                    c.SetInactiveColor(Color.WhiteSmoke);
                    c.SetCornerRadius(6);
                    c.Margin = buttonMargin;
                    c.Cursor = Cursors.Hand;
                    c.Click += (object sender, EventArgs e) =>
                    {
                        OnButtonClick(c, chapter, index + 1);
                    };
                    chapterButtons.Add(c);
                }
                _buttons.AddRange(chapterButtons);
            }
            _buttonPanel.Controls.AddRange(_buttons.ToArray());
        }
        /// <summary>
        /// Конвертация
        /// </summary>
        /// <param name="number">Индекс в массиве типов контента</param>
        /// <returns>Индекс в группе кнопок</returns>
        public int GlobalPageNumber(int number)
        {
            return (_partStartIndex[_selectedPart]) + number;
        }

        public int GlobalPageNumber(string chapter, int number)
        {
            return (_partStartIndex[chapter]) + number;
        }
        /// <summary>
        /// Конвертация
        /// </summary>
        /// <param name="number">Индекс в группе кнопок</param>
        public KeyValuePair<string, int> FindKeyForPage(int number)
        {
            var foundPart = StringTable.GetText0();
            int skipped = 0;
            foreach (var part in _partStartIndex.Keys)
            {
                var partStart = _partStartIndex[part];
                if (partStart >= number)
                {
                    break;
                }
                foundPart = part;
                skipped = number - partStart;
            }
            return new KeyValuePair<string, int>(foundPart, skipped);
        }
        private void OnButtonClick(CountBadge button, string chapter, int number)
        {
            if (!(RowFilter?.Invoke(chapter, number) ?? false))
            {
                return;
            }

            SetCurrentKey(chapter);

            if (_selected != null)
            {
                _selected.SetSelected(false);
            }
            button.SetSelected(true);
            _selected = button;
        }
        public override void ResizeLayout(Size size)
        {
            contentPanel.Width = size.Width;
            contentPanel.Height = size.Height;
            var panelSize = new Size(size.Width - 20, size.Height);
            _titleLabel.Width = panelSize.Width - _titleLabel.Left;
            _titleLabel.Invalidate();
            _buttonPanel.MaximumSize = new Size(panelSize.Width, 0);
        }
        protected void SetCurrentKey(string part)
        {
            _selectedPart = part;
        }
        public override void SelectPage(string part, int number)
        {
            if (_selected != null)
            {
                _selected.SetSelected(false);
            }
            SetCurrentKey(part);
            var i = GlobalPageNumber(number);
            _buttons[i - 1].SetSelected(true);
            _selected = _buttons[i - 1];
        }
        public override void SelectPage(int number)
        {
            if (String.IsNullOrEmpty(_selectedPart)) { return; }
            if (_selected != null)
            {
                _selected.SetSelected(false);
            }
            var i = GlobalPageNumber(number);
            _buttons[i - 1].SetSelected(true);
            _selected = _buttons[i - 1];
        }
        public override void SetPageFlag(int number, bool yes)
        {
            var i = GlobalPageNumber(number);
            _buttons[i - 1].SetActive(yes);
            Reset();
        }
        public override void ApplyPageStatus(string part, int number, PageStatus level, bool value)
        {
            var i = GlobalPageNumber(part, number);
            var b = _buttons[i - 1];
            b.ShowShade(value);
            if (value)
            {
                b.SetProgress((float)level.Progress());
            }
            b.SetActive(level.IsPassed());
            Reset();
        }
        public override void UpdateSummary()
        {
            if (String.IsNullOrEmpty(_selectedPart)) { return; }
            int count = _buttons.Count;
            int completed = 0;
            foreach (var q in _buttons)
            {
                completed += q.IsActive() ? 1 : 0;
            }
            _titleLabel.Text = string.Format(StringTable.ProgressFormat(), completed, count);
            _titleLabel.Invalidate();
        }
        public override void RefreshPageStatus(string part, int number, PageStatus level, bool value)
        {
            var i = GlobalPageNumber(part, number);
            var b = _buttons[i - 1];
            b.ShowShade(value);
            if (value)
            {
                b.SetProgress((float)level.Progress());
                b.SetGrade(level.Grade());
            }
            b.SetActive(level.IsPassed());
            b.Invalidate();
        }
    }
}
