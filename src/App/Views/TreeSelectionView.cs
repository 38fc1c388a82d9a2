using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using App.CaptureCrypto;
using Shared;

namespace App.Views
{
    class TreeSelectionView : ChartPanelBase
    {
        private Label _titleLabel;
        private TreeView _tree;
        private List<StatusTreeNode> _questionNodes;
        private Dictionary<string, int> _chapters;
        private string _selectedPart;
        private StatusTreeNode _selected;
        private Dictionary<string, int> _partStartIndex;
        private int _questionsCount;
        private Image _rightImage;
        private Image _selectedRightImage;
        private Image _leftImage;
        private Image _selectedLeftImage;
        private Image _notVisitedRightImage;

        public TreeSelectionView(Dictionary<string, SeasonPaper> testPartsInfo, Image rightImage, Image selectedRightImage, Image uncheckedRightImage, Image leftImage, Image selectedLeftImage)
        {
            _selectedPart = StringTable.GetText0();
            _rightImage = rightImage;
            _selectedRightImage = selectedRightImage;
            _notVisitedRightImage = uncheckedRightImage;
            _leftImage = leftImage;
            _selectedLeftImage = selectedLeftImage;

            _chapters = new Dictionary<string, int>();
            _partStartIndex = new Dictionary<string, int>();
            _questionsCount = 0;
            foreach (var part in testPartsInfo.Keys)
            {
                _chapters[part] = testPartsInfo[part].EntryCount();
                _partStartIndex[part] = _questionsCount;
                _questionsCount += _chapters[part];
            }
            BuildLayout(testPartsInfo);
        }

        protected void BuildLayout(Dictionary<string, SeasonPaper> testPartsInfo)
        {
            contentPanel = new Panel() { Width = 100, Height = 200, AutoScroll = true };

            _titleLabel = FormFactory.CreateAutoLabel(StringTable.ProgressTitle(), 0, 0, 100, 0, AppFonts.BaseFontBold);
            _titleLabel.TextAlign = ContentAlignment.MiddleCenter;
            _titleLabel.Top = 40;
            _titleLabel.Left = 20;
            contentPanel.Controls.Add(_titleLabel);

            _tree = new TreeView();
            _tree.Width = 100;
            _tree.Height = 200;
            _tree.ItemHeight = 36;
            _tree.Font = AppFonts.BaseFont;
            _tree.ForeColor = ThemeColors.TextColor;
            _tree.Top = _titleLabel.Bottom;
            _tree.BorderStyle = BorderStyle.None;
            _tree.ShowPlusMinus = true;
            _tree.LabelEdit = false;
            _tree.Cursor = Cursors.Hand;
            var imageList = new ImageList();
            Size iconSize = new Size(32, 32);
            imageList.ImageSize = iconSize;
            imageList.Images.Add(ImageExtensions.ResizeImage(_rightImage, iconSize, true));
            imageList.Images.Add(ImageExtensions.TintImage(ImageExtensions.ResizeImage(_rightImage, iconSize, true), ThemeColors.FocusColor));
            imageList.Images.Add(ImageExtensions.ResizeImage(_selectedRightImage, iconSize, true));
            imageList.Images.Add(ImageExtensions.ResizeImage(_notVisitedRightImage, iconSize, true));
            imageList.Images.Add(ImageExtensions.TintImage(ImageExtensions.ResizeImage(_notVisitedRightImage, iconSize, true), ThemeColors.FocusColor));
            _tree.ImageList = imageList;
            _tree.ImageIndex = 0;
            _tree.NodeMouseClick += (o, e) =>
            { _Tree_NodeMouseClick(o, e); };
            _tree.AfterExpand += (o, e) =>
            { _Tree_AfterExpand(o, e); };
            _tree.AfterCollapse += (o, e) =>
            {  _Tree_AfterCollapse(o, e); };
            var extraImageList = new ImageList();
            extraImageList.ImageSize = iconSize;
            extraImageList.Images.Add(ImageExtensions.ResizeImage(_leftImage, iconSize, true));
            extraImageList.Images.Add(ImageExtensions.ResizeImage(_selectedLeftImage, iconSize, true));
            _tree.StateImageList = extraImageList;
            contentPanel.Controls.Add(_tree);



            _questionNodes = new List<StatusTreeNode>();
            foreach (var chapter in _chapters.Keys)
            {
                TreeNode chapterRootNode = new TreeNode(chapter);

                chapterRootNode.ImageIndex = 0;
                _tree.Nodes.Add(chapterRootNode);


                Dictionary<string, TreeNode> fileLookup = new Dictionary<string, TreeNode>();

                int chapterLength = _chapters[chapter];
                List<StatusTreeNode> chapterNodes = new List<StatusTreeNode>();

                for (int k = 0; k < chapterLength; k++)
                {
                    var fullName = testPartsInfo[chapter].Entries()[k].PathSegments(k);
                    var question = fullName[fullName.Length - 1];
                    TreeNode root = null;
                    if (fullName.Length == 1)
                    {
                        root = chapterRootNode;
                    } else
                    {
                        root = _CreatePath(chapterRootNode, (new List<string>(fullName)).GetRange(0, fullName.Length - 1), fileLookup);
                    }
                    var childNode = new StatusTreeNode();
                    childNode.Text = question;
                    childNode.ImageIndex = 0;
                    childNode.Tag = new KeyValuePair<string, int>(chapter, k + 1);
                    root.Nodes.Add(childNode);
                    chapterNodes.Add(childNode);
                }                
                _questionNodes.AddRange(chapterNodes);
            }
        }

        private void _Tree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.SelectedImageIndex = 2;
            e.Node.ImageIndex = 2;
        }

        private TreeNode _CreatePath(TreeNode root, List<string> names, Dictionary<string, TreeNode> lookup)
        {
            if (names.Count == 0) { return root; }
            string pathKey = string.Join(StringTable.GetText14(), names);
            if (lookup.ContainsKey(pathKey))
            {
                return lookup[pathKey];
            } else
            {
                var res = new TreeNode(names[names.Count - 1]);
                res.ImageIndex = 0;
                lookup[pathKey] = res;
                if (names.Count == 1)
                {
                    root.Nodes.Add(res);
                } else
                {
                    _CreatePath(root, names.GetRange(0, names.Count - 1), lookup).Nodes.Add(res);
                }
                return res;
            }
        }

        private void _Tree_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.SelectedImageIndex = 0;
            e.Node.ImageIndex = 0;
        }

        private void _Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var questionNode = e.Node as StatusTreeNode;
            if (questionNode==null)
            {
                e.Node.Toggle();
                return;
            }
            var page = (KeyValuePair < string, int >)questionNode.Tag;
            OnNodeClick(questionNode, page.Key, page.Value);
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
        private void OnNodeClick(StatusTreeNode node, string chapter, int number)
        {
            if (!(RowFilter?.Invoke(chapter, number) ?? false))
            {
                return;
            }

            SetCurrentKey(chapter);

            if (_selected != null)
            {
                _selected.SetCurrent(false);
            }
            node.SetCurrent(true);
            _selected = node;
        }
        public override void ResizeLayout(Size size)
        {
            contentPanel.Width = size.Width;
            contentPanel.Height = size.Height;
            var panelSize = new Size(size.Width - 20, size.Height);
            _titleLabel.Width = panelSize.Width - _titleLabel.Left;
            _titleLabel.Invalidate();
            _tree.Width = panelSize.Width;
            _tree.Height = panelSize.Height - _tree.Top - 20;
        }
        protected void SetCurrentKey(string part)
        {
            _selectedPart = part;
        }
        public override void SelectPage(string part, int number)
        {
            if (_selected != null)
            {
                _selected.SetCurrent(false);
            }
            SetCurrentKey(part);
            var i = GlobalPageNumber(number);
            _questionNodes[i - 1].SetCurrent(true);
            _selected = _questionNodes[i - 1];
        }
        public override void SelectPage(int number)
        {
            if (String.IsNullOrEmpty(_selectedPart)) { return; }
            if (_selected != null)
            {
                _selected.SetCurrent(false);
            }
            var i = GlobalPageNumber(number);
            _questionNodes[i - 1].SetCurrent(true);
            _selected = _questionNodes[i - 1];
        }
        public override void SetPageFlag(int number, bool yes)
        {
            var i = GlobalPageNumber(number);
            _questionNodes[i - 1].SetAnswered(yes);
            Reset();
        }
        public override void ApplyPageStatus(string part, int number, PageStatus level, bool value)
        {
            var i = GlobalPageNumber(part, number);
            var b = _questionNodes[i - 1];
            b.ShowResult(value);
            if (value)
            {
                b.SetFraction((float)level.Progress());
            }
            b.SetAnswered(level.IsPassed());
            Reset();
        }
        public override void UpdateSummary()
        {
            if (String.IsNullOrEmpty(_selectedPart)) { return; }
            int count = _questionNodes.Count;
            int completed = 0;
            foreach (var q in _questionNodes)
            {
                completed += q.IsAnswered() ? 1 : 0;
            }
            _titleLabel.Text = string.Format(StringTable.ProgressFormat(), completed, count);
            _titleLabel.Invalidate();
        }
        public override void RefreshPageStatus(string part, int number, PageStatus level, bool value)
        {
            var i = GlobalPageNumber(part, number);
            var b = _questionNodes[i - 1];
            b.ShowResult(value);
            if (value)
            {
                b.SetFraction((float)level.Progress());
                b.SetGrade(level.Grade());
            }
            b.SetAnswered(level.IsPassed());
            b.Refresh();
        }
    }
}
