using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.CaptureCrypto;
using App.Views;
using TestCentre;

namespace Shared
{
    /// <summary>
    /// The lecture tree of the study window: one expandable section per folder of the open topic,
    /// one progress card per lecture item.
    /// </summary>
    class LectureTree
    {
        private readonly Panel panel;
        private readonly Action<QuizItem> itemClicked;
        private SectionManager manager;
        private Dictionary<QuizItem, ActivityProgressCard> cards = new Dictionary<QuizItem, ActivityProgressCard>();
        private QuizItem selectedItem;
        private bool selecting;

        public LectureTree(Action<QuizItem> itemClicked)
        {
            this.itemClicked = itemClicked;
            panel = new Panel
            {
                AutoScroll = true
            };
        }

        public Control GetControl()
        {
            return panel;
        }

        public QuizItem GetSelectedItem()
        {
            return selectedItem;
        }

        public void Build(CatalogItem topic, Dictionary<QuizItem, LectureActivityTable> records)
        {
            cards = new Dictionary<QuizItem, ActivityProgressCard>();
            selectedItem = null;
            var sections = new List<Section>();
            foreach (var folder in topic.Items.GroupBy(p => p.Folder))
            {
                var items = new List<SectionItem>();
                foreach (var item in folder)
                {
                    var card = new ActivityProgressCard(item, records[item], OnCardClicked);
                    cards[item] = card;
                    items.Add(card);
                }
                sections.Add(new Section(new ExpandableTextCard(string.IsNullOrEmpty(folder.Key) ? topic.Name : folder.Key), items));
            }

            manager = new SectionManager(sections);
            panel.Controls.Clear();
            panel.Controls.Add(manager.GetPanel());
            KeepInOneLine(panel);
        }

        // Mono's AutoSize FlowLayoutPanel wraps a top-down flow into columns: keep each flow in one line
        public static void KeepInOneLine(Control control)
        {
            var flow = control as FlowLayoutPanel;
            if (flow != null)
            {
                flow.WrapContents = false;
            }
            foreach (Control child in control.Controls)
            {
                KeepInOneLine(child);
            }
        }

        public void Select(QuizItem item)
        {
            ActivityProgressCard card;
            if (item == null || !cards.TryGetValue(item, out card))
            {
                return;
            }

            selectedItem = item;
            selecting = true;
            if (!card.Section.IsExpanded)
            {
                card.Section.Toggle();
            }
            if (manager.SelectedItem != card)
            {
                card.IsSelected = true;
            }
            selecting = false;
        }

        public void RefreshItem(QuizItem item)
        {
            ActivityProgressCard card;
            if (item != null && cards.TryGetValue(item, out card))
            {
                card.Refresh();
            }
        }

        void OnCardClicked(QuizItem item)
        {
            selectedItem = item;
            if (!selecting)
            {
                itemClicked(item);
            }
        }
    }
}
