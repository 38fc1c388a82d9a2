using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using App.CaptureCrypto;
using App.Strings;

namespace Shared
{
    /// <summary>
    /// One subject of a SubjectTab: its season papers, the season chosen and how many questions to take.
    /// The subject node: &lt;subject name="..." [shuffle="true"]&gt; holding one &lt;paper&gt; per season;
    /// a paper holds the elements SeasonPaper reads (subject, season, group count, questions).
    /// </summary>
    class Subject
    {
        private const string NameAttribute = "name";
        private const string ShuffleAttribute = "shuffle";
        private const string PaperKey = "paper";

        public bool IsTheory;
        public string Name;
        public bool IsTimed;
        public bool IsMarked;
        public List<string> Seasons = new List<string>();

        private XElement node;
        private SubjectTab tab;
        private string season;
        private int count;
        private List<string> topics = new List<string>();

        public Subject(XElement node, SubjectTab tab)
        {
            this.node = node;
            this.tab = tab;
            Name = node.Attribute(NameAttribute).Value;
            foreach (XElement paper in node.Elements(PaperKey))
            {
                Seasons.Add(paper.Element(StringTable.gvp()).Value);
            }
            count = tab.QuestionCount();
        }

        public void Choose(string season)
        {
            this.season = season;
        }

        public void Choose(int count)
        {
            this.count = count;
        }

        public bool IsSelected()
        {
            return season != null;
        }

        public bool IsFlat()
        {
            return CurrentPaper().Element(StringTable.hal()) == null;
        }

        public bool IsShuffled()
        {
            XAttribute shuffle = node.Attribute(ShuffleAttribute);
            return shuffle != null && Convert.ToBoolean(shuffle.Value);
        }

        public XElement PaperFor(string key)
        {
            return node.Elements(PaperKey).FirstOrDefault((XElement paper) => paper.Element(StringTable.gvp()).Value.Equals(key));
        }

        public List<string> Topics()
        {
            return topics;
        }

        public int QuestionCount()
        {
            if (count > 0)
            {
                return count;
            }
            return CurrentPaper().Elements(StringTable.haj()).Count();
        }

        public XElement Node()
        {
            return node;
        }

        public XElement CurrentPaper()
        {
            return PaperFor(season ?? Seasons[0]);
        }

        public string[] SummaryRow()
        {
            return new string[] { Name, season ?? Seasons[0], QuestionCount().ToString() };
        }

        public string SourcePath()
        {
            return AppUtilities.JoinPaths(new string[] { tab.FullPath, Name, season ?? Seasons[0] });
        }
    }
}
