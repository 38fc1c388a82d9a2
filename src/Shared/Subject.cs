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

        public bool bzn;
        public string bzo;
        public bool bzt;
        public bool cad;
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
            bzo = node.Attribute(NameAttribute).Value;
            foreach (XElement paper in node.Elements(PaperKey))
            {
                Seasons.Add(paper.Element(StringTable.gvp()).Value);
            }
            count = tab.Grade();
        }

        public void Choose(string season)
        {
            this.season = season;
        }

        public void Choose(int count)
        {
            this.count = count;
        }

        public bool cba()
        {
            return season != null;
        }

        public bool cbb()
        {
            return cbr().Element(StringTable.hal()) == null;
        }

        public bool cbd()
        {
            XAttribute shuffle = node.Attribute(ShuffleAttribute);
            return shuffle != null && Convert.ToBoolean(shuffle.Value);
        }

        public XElement cbd(string key)
        {
            return node.Elements(PaperKey).FirstOrDefault((XElement paper) => paper.Element(StringTable.gvp()).Value.Equals(key));
        }

        public List<string> cbf()
        {
            return topics;
        }

        public int cbj()
        {
            if (count > 0)
            {
                return count;
            }
            return cbr().Elements(StringTable.haj()).Count();
        }

        public XElement cbq()
        {
            return node;
        }

        public XElement cbr()
        {
            return cbd(season ?? Seasons[0]);
        }

        public string[] cbs()
        {
            return new string[] { bzo, season ?? Seasons[0], cbj().ToString() };
        }

        public string cbt()
        {
            return AppUtilities.JoinPaths(new string[] { tab.FullPath, bzo, season ?? Seasons[0] });
        }
    }
}
