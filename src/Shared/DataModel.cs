/*
 * Models a catalog of subjects grouped into tabs, the question paper built from one subject, and a
 * score summary of that paper. SubjectTab parses a tab's XML into parallel arrays of Subject
 * objects and their names, and answers lookups and queries about which subjects are selected or
 * marked. SeasonPaper picks PageStatus entries from a subject's current paper XML, keeps a cursor
 * over them, caches totals, and converts its state to and from dictionaries. PaperSummary copies
 * those cached totals, either from a paper or from stored values, and derives penalised and scaled
 * scores; ScoreRecord holds one name's score, weight and count. RecalculateTotals (or Refresh)
 * must run on a paper before ToSummary, because PaperSummary only copies the cached fields.
 */
using App.CaptureCrypto;
using App.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Shared
{
    /// <summary>
    /// Summed score, weight and entry count for one name; its array form is always [score, weight,
    /// count] in that order, the layout SeasonPaper.SumByName produces and PaperSummary.ToStorage
    /// writes.
    /// </summary>
    class ScoreRecord
    {
        private string label = StringTable.GetText0();
        private double score;
        private double weight;
        private int count;

        public string Label()
        {
            return label;
        }

        public double Score()
        {
            return score;
        }

        public double Weight()
        {
            return weight;
        }

        public int Count()
        {
            return count;
        }

        public ScoreRecord(string label, double score, double weight, int count)
        {
            this.label = label;
            this.score = score;
            this.weight = weight;
            this.count = count;
        }

        /// <summary>
        /// values needs at least three items. The count slot is a double and goes through
        /// Convert.ToInt32, which rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public ScoreRecord(string label, double[] values)
        {
            this.label = label;
            score = values[0];
            weight = values[1];
            count = Convert.ToInt32(values[2]);
        }

        /// <summary>
        /// Widens count to double so all three values fit one array; this is the inverse of the
        /// array constructor.
        /// </summary>
        public double[] ToValues()
        {
            return new double[] { score, weight, count };
        }

    }
    /// <summary>
    /// One tab of subjects parsed from XML. Elements and Names are parallel arrays, so Names[i] is
    /// always Elements[i].Name and index-based methods rely on that.
    /// </summary>
    class SubjectTab
    {
        private const string SubjectCountKey = "subjectcount";
        private const string TabNameKey = "tabname";
        private const string FolderNameKey = "foldername";
        private const string QuestionCountKey = "questioncount";

        public int ElementCount;
        public string TabName;
        private string folderName;
        public Subject[] Elements;
        public string[] Names;
        public bool IsActive;
        private int questionCount;
        public CatalogStore Source;
        private bool enabled;
        public string FullPath = StringTable.GetText0();
        public string Key = StringTable.GetText0();

        public int QuestionCount()
        {
            return questionCount;
        }

        public bool IsEnabled()
        {
            return enabled;
        }

        public bool IsDisabled()
        {
            return !enabled;
        }

        /// <summary>
        /// Every child element read here must exist, otherwise root.Element returns null and .Value
        /// throws. The arrays are sized from the count element, not from the number of subject
        /// nodes: more nodes than that count throw IndexOutOfRangeException at Elements[index], and
        /// fewer leave null slots that the loops below would dereference.
        /// </summary>
        public SubjectTab(string xml, string basePath, CatalogStore source, bool enabled, string key)
        {
            Source = source;
            this.enabled = enabled;
            Key = key;
            XElement root = XDocument.Parse(xml).Root;
            ElementCount = Convert.ToInt32(root.Element(XName.Get(StringTable.had())).Value);
            TabName = root.Element(XName.Get(StringTable.hae())).Value;
            folderName = root.Element(XName.Get(StringTable.haf())).Value;
            // FullPath is basePath joined with the folder name taken from the XML, not with
            // TabName.
            FullPath = AppUtilities.JoinPaths(new string[] { basePath, folderName });
            questionCount = Convert.ToInt32(root.Element(XName.Get(StringTable.gtu())).Value);
            Elements = new Subject[ElementCount];
            Names = new string[ElementCount];
            int index = 0;
            foreach (XElement node in root.Elements(XName.Get(StringTable.hag())))
            {
                Elements[index] = new Subject(node, this);
                // The test depends only on the tab's folder name, so either every subject in the
                // tab is flagged IsTheory or none is.
                if (folderName.Equals(StringTable.hah()))
                {
                    Elements[index].IsTheory = true;
                }
                Names[index] = Elements[index].Name;
                index++;
            }
        }

        /// <summary>
        /// Builds the full selected list only to test whether it is non-empty.
        /// </summary>
        public bool HasSelected()
        {
            return SelectedItems().Count > 0;
        }

        public List<Subject> SelectedItems()
        {
            List<Subject> list = new List<Subject>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsSelected())
                {
                    list.Add(subject);
                }
            }

            return list;
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        /// <summary>
        /// Lowercases both sides but trims only the query, so "  Maths " finds a stored "Maths",
        /// while a stored name with its own surrounding spaces never matches. Returns the first
        /// matching index, or -1.
        /// </summary>
        public int IndexOf(string name)
        {
            name = name.ToLower().Trim();
            for (int i = 0; i < Names.Length; i++)
            {
                if (Names[i].ToLower().Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public Subject GetElement(string name)
        {
            int index = IndexOf(name);
            if (index < 0)
            {
                return null;
            }
            return Elements[index];
        }

        /// <summary>
        /// Keyed by subject name; if two subjects share a name, the later one overwrites the
        /// earlier.
        /// </summary>
        public Dictionary<string, XElement> XmlByName()
        {
            Dictionary<string, XElement> dictionary = new Dictionary<string, XElement>();
            foreach (Subject subject in Elements)
            {
                dictionary[subject.Name] = subject.Node();
            }

            return dictionary;
        }

        /// <summary>
        /// Finds the index with GeneralExtensions.IndexOfItem on Names instead of the
        /// case-insensitive IndexOf, and uses the result on Elements without a range check.
        /// </summary>
        public XElement GetXml(string name)
        {
            return Elements[GeneralExtensions.IndexOfItem<string>(Names, name)].Node();
        }

        public XElement ElementFor(string name, string key)
        {
            return Elements[GeneralExtensions.IndexOfItem<string>(Names, name)].PaperFor(key);
        }

        /// <summary>
        /// Stops at the first marked subject.
        /// </summary>
        public bool HasMarked()
        {
            bool result = false;
            foreach (Subject subject in Elements)
            {
                if (subject.IsMarked)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// All the Marked* methods walk Elements in the same order with the same IsMarked filter,
        /// so their results line up by position: item i of MarkedFlags, MarkedXml, MarkedTitles,
        /// MarkedValues and MarkedRows describes the same subject. This one stores each subject's
        /// shuffle flag, not its marked flag.
        /// </summary>
        public bool[] MarkedFlags()
        {
            List<bool> list = new List<bool>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsMarked)
                {
                    list.Add(subject.IsShuffled());
                }
            }

            return list.ToArray();
        }

        public XElement[] MarkedXml()
        {
            List<XElement> list = new List<XElement>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsMarked)
                {
                    list.Add(subject.CurrentPaper());
                }
            }

            return list.ToArray();
        }

        public string[] MarkedTitles()
        {
            List<string> list = new List<string>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsMarked)
                {
                    list.Add(subject.SourcePath());
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Each name goes through IndexOf with no check, so an unknown name gives -1 and
        /// Elements[-1] throws IndexOutOfRangeException.
        /// </summary>
        public string[] TitlesFor(string[] names)
        {
            List<string> list = new List<string>();
            foreach (string name in names)
            {
                list.Add(Elements[IndexOf(name)].SourcePath());
            }
            return list.ToArray();
        }

        public int[] MarkedValues()
        {
            List<int> list = new List<int>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsMarked)
                {
                    list.Add(subject.QuestionCount());
                }
            }

            return list.ToArray();
        }

        public List<string[]> MarkedRows()
        {
            List<string[]> list = new List<string[]>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsMarked)
                {
                    list.Add(subject.SummaryRow());
                }
            }
            return list;
        }

        public List<Subject> MarkedElements()
        {
            List<Subject> list = new List<Subject>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsMarked)
                {
                    list.Add(subject);
                }
            }
            return list;
        }


        /// <summary>
        /// Rewrites each node's group attribute into consecutive numbers from 1. A new number
        /// starts whenever the original group value or the folder changes from the previous node;
        /// for example, groups 3,3,7 in folder A followed by 7 in folder B become 1,1,2,3, and 3 is
        /// returned. Nodes of one group must be adjacent, since a group split apart receives two
        /// numbers.
        /// </summary>
        private int RenumberGroups(XElement[] nodes)
        {
            int visited = 0;
            int group = 1;
            int previousGroup = 0;
            string previousFolder = StringTable.GetText0();
            foreach (XElement node in nodes)
            {
                // The original value is kept in previousGroup before being overwritten, so later
                // comparisons use the old numbering, not the new one.
                int nodeGroup = Convert.ToInt32(node.Attribute(StringTable.gxa()).Value.Trim());
                // The folder is the second backslash-separated segment of the path attribute; an
                // attribute with no backslash throws IndexOutOfRangeException.
                string folder = node.Attribute(StringTable.gvi()).Value.Split('\\')[1];
                // The visited check keeps the first node at group 1 whatever its values.
                if (visited != 0 && (nodeGroup != previousGroup || !folder.Equals(previousFolder)))
                {
                    group++;
                }

                node.SetAttributeValue(StringTable.gxa(), group);
                previousGroup = nodeGroup;
                previousFolder = folder;
                visited++;
            }

            return group;
        }

        public List<string> TimedNames()
        {
            List<string> list = new List<string>();
            foreach (Subject subject in Elements)
            {
                if (subject.IsTimed)
                {
                    list.Add(subject.Name);
                }
            }
            return list;
        }

        /// <summary>
        /// Indexes Names by the same i as Elements, relying on the parallel arrays, and stops at
        /// ElementCount.
        /// </summary>
        public List<string> SelectedNames()
        {
            List<string> list = new List<string>();
            for (int i = 0; i < ElementCount; i++)
            {
                if (Elements[i].IsSelected())
                {
                    list.Add(Names[i]);
                }
            }

            return list;
        }
    }
    /// <summary>
    /// One subject's paper as an ordered list of PageStatus entries with a cursor (currentIndex)
    /// and cached totals. Flat papers list question nodes directly; grouped papers nest them under
    /// group nodes and are loaded recursively.
    /// </summary>
    class SeasonPaper
    {
        public string Season = StringTable.GetText0();

        public const string SubjectKey = "subject";

        public const string SeasonKey = "season";

        public const string TotalQuestionsKey = "totalque";

        public const string TotalGroupsKey = "totalgrp";

        public const string TotalSubQuestionsKey = "totalsubque";

        public const string QuestionNodesKey = "qnodes";

        public string Path;

        public string Subject;
        public string Note;

        /// <summary>
        /// Replaced wholesale by the constructors; RestoreFrom and TryRestore update the existing
        /// items in place by position.
        /// </summary>
        private List<PageStatus> entries;

        private bool flat = true;

        /// <summary>
        /// These totals are only correct after RecalculateTotals has run over the current entries.
        /// </summary>
        private int correctCount;

        private int answeredCount;

        private int unansweredCount;

        private int positiveCount;

        private double totalScore;

        private double totalWeight;
        private int subTotal;
        private bool finished;
        private int currentIndex;
        /// <summary>
        /// Set when selection yields no entries; entries is then an empty list, not null.
        /// </summary>
        public bool HasNoEntries;


        public List<PageStatus> Entries()
        {
            return entries;
        }

        public bool IsFlat()
        {
            return flat;
        }

        public bool IsGrouped()
        {
            return !flat;
        }

        public int CurrentIndex()
        {
            return currentIndex;
        }

        /// <summary>
        /// Only the upper bound is checked: with 5 entries, SetCurrentIndex(7) leaves currentIndex
        /// as it was.
        /// </summary>
        public void SetCurrentIndex(int index)
        {
            if (index > EntryCount() - 1)
            {
                return;
            }

            currentIndex = index;
        }

        /// <summary>
        /// Throws on an empty list, so callers should check HasEntries first.
        /// </summary>
        public PageStatus CurrentEntry()
        {
            return entries[currentIndex];
        }

        public bool HasEntries()
        {
            return !HasNoEntries;
        }

        public int EntryCount()
        {
            return entries.Count;
        }

        /// <summary>
        /// Also true for an empty list, because 0 &gt;= -1.
        /// </summary>
        public bool IsLast()
        {
            return currentIndex >= entries.Count - 1;
        }

        public bool IsFirst()
        {
            return currentIndex == 0;
        }

        public bool IsFinished()
        {
            return finished;
        }

        public int CorrectCount()
        {
            return correctCount;
        }

        public double TotalScore()
        {
            return totalScore;
        }

        public double TotalWeight()
        {
            return totalWeight;
        }

        public int AnsweredCount()
        {
            return answeredCount;
        }

        public int PositiveCount()
        {
            return positiveCount;
        }

        public int SubTotal()
        {
            return subTotal;
        }


        /// <summary>
        /// Flat papers can be filled three ways. With keepOrder false and a subject that is not
        /// shuffled, entries follow document order. A shuffled subject uses a random permutation of
        /// node positions. With keepOrder true and a subject that is not shuffled, whole groups are
        /// shuffled and each group's nodes keep document order. Each way stops at limit entries.
        /// Grouped papers hand off to LoadGroups instead.
        /// </summary>
        public SeasonPaper(Subject subject, bool keepOrder = false, bool shuffleOptions = true, bool takeAll = false, bool limitGroups = false)
        {
            Season = StringTable.GetText0();
            flat = true;
            XElement root = subject.CurrentPaper();
            Subject = root.Element(XName.Get(StringTable.hag())).Value;
            Season = root.Element(XName.Get(StringTable.gvp())).Value;
            flat = subject.IsFlat();
            entries = new List<PageStatus>();
            Path = AppUtilities.JoinPaths(new string[] { Subject, Season });
            if (!flat)
            {
                LoadGroups(subject, takeAll, limitGroups);
                return;
            }

            // groupCount comes from the XML before topic filtering and sets the range of group
            // numbers that the group-shuffle branch visits.
            int groupCount = Convert.ToInt32(root.Element(XName.Get(StringTable.hai())).Value);
            IEnumerable<XElement> nodes = root.Elements(XName.Get(StringTable.haj()));
            List<string> filter = subject.Topics();
            if (filter != null && filter.Count > 0)
            {
                XName nameKey = XName.Get(StringTable.gwv());
                // Where is lazy, so every later Count() or ElementAt() re-runs this filter over
                // the paper. Each node must have the topic child element, or .Value throws.
                nodes = nodes.Where((XElement node) => filter.Contains(node.Element(nameKey).Value));
            }

            // If the subject asks for 10 questions and the filter leaves 6 nodes, limit is 6; with
            // takeAll it is 6 as well. A limit of 0 marks the paper empty.
            int limit = (takeAll ? nodes.Count() : Math.Min(subject.QuestionCount(), nodes.Count()));
            if (limit == 0)
            {
                HasNoEntries = true;
                return;
            }

            entries = new List<PageStatus>();
            string sourcePath = subject.SourcePath();
            // Document-order branch: takes the first limit nodes and returns.
            if (!keepOrder && !subject.IsShuffled())
            {
                int added = 0;
                foreach (XElement node in nodes)
                {
                    entries.Add(new PageStatus(node, flat, shuffleOptions, sourcePath, StringTable.GetText0()));
                    added++;
                    if (added == limit)
                    {
                        return;
                    }
                }

                return;
            }

            if (subject.IsShuffled())
            {
                // Each value in the shuffled sequence from GeneralExtensions.ToRange and Shuffle
                // is used as a position in the filtered nodes. ElementAt rescans the lazy sequence
                // from the start on each call.
                int[] order = GeneralExtensions.Shuffle<int>(GeneralExtensions.ToRange(nodes.Count() - 1, 0), 0).ToArray();
                int added = 0;
                foreach (int position in order)
                {
                    XElement xElement = nodes.ElementAt(position);
                    entries.Add(new PageStatus(xElement, flat, shuffleOptions, sourcePath, StringTable.GetText0()));
                    added++;
                    if (added == limit)
                    {
                        break;
                    }
                }

                return;
            }

            // Visits group numbers from ToRange(groupCount, 1) in shuffled order and adds the
            // nodes whose trimmed group attribute text equals that number. A number with no
            // matching nodes adds nothing.
            int[] groups = GeneralExtensions.Shuffle<int>(GeneralExtensions.ToRange(groupCount, 1), 0).ToArray();
            int count = 0;
            XName attName = XName.Get(StringTable.gxa());
            foreach (int group in groups)
            {
                string text = group.ToString();
                foreach (XElement item in nodes.Where((XElement node) => node.Attribute(attName).Value.Trim().Equals(text)))
                {
                    entries.Add(new PageStatus(item, flat, shuffleOptions, sourcePath, StringTable.GetText0()));
                    count++;
                    if (count == limit)
                    {
                        break;
                    }
                }

                // The inner break leaves only the per-group loop; this second check stops the
                // outer loop once limit is reached.
                if (count == limit)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Takes only the top-level children named by StringTable.hal(), and hands each of their
        /// children to CollectEntries with an empty prefix. The limit comes from the paper's own
        /// element, not from the subject's question count.
        /// </summary>
        private void LoadGroups(Subject subject, bool takeAll = true, bool limitGroups = false)
        {
            XElement paper = subject.CurrentPaper();
            List<string> list = subject.Topics();
            string sourcePath = subject.SourcePath();
            int limit = Convert.ToInt32(paper.Element(StringTable.hak()).Value);
            IEnumerable<XElement> groupNodes = from node in paper.Elements()
                                               where node.Name.ToString().Equals(StringTable.hal())
                                               select node;
            foreach (XElement item in groupNodes)
            {
                IEnumerable<XElement> children = item.Elements();
                foreach (XElement child in children)
                {
                    CollectEntries(child, list, StringTable.GetText0(), sourcePath, limit, takeAll, limitGroups);
                }
            }

            if (entries.Count == 0)
            {
                HasNoEntries = true;
            }
        }

        /// <summary>
        /// Builds a label by joining prefix and the node's gwz() attribute with
        /// StringTable.GetText14(); the separator is added only when prefix is non-empty, so labels
        /// nest one level per call. Every node visited, leaf or not, must carry that attribute.
        /// Leaves named by StringTable.haj() become entries with options never shuffled. Other
        /// nodes recurse into their non-empty children.
        /// </summary>
        private void CollectEntries(XElement node, List<string> filter, string prefix, string sourcePath, int limit, bool takeAll = true, bool limitGroups = false)
        {
            string text = prefix + ((prefix.Length > 0) ? StringTable.GetText14() : StringTable.GetText0()) + node.Attribute(StringTable.gwz()).Value;
            if (node.Name.ToString().Equals(StringTable.haj()))
            {
                if (filter == null || filter.Count == 0 || filter.Contains(node.Element(StringTable.gwv()).Value))
                {
                    PageStatus item = new PageStatus(node, flat, false, sourcePath, text);
                    // entries.Count spans all groups, so once limit is reached, later leaves are
                    // skipped while the traversal still runs to the end.
                    if (takeAll || entries.Count < limit)
                    {
                        entries.Add(item);
                    }
                }

                return;
            }

            foreach (XElement child in node.Elements())
            {
                if (child != null && !child.IsEmpty)
                {
                    CollectEntries(child, filter, text, sourcePath, limit, takeAll, limitGroups);
                }
            }
        }




        /// <summary>
        /// Reads the keys that ToStorage writes. Totals and HasNoEntries are not restored, so
        /// totals stay zero until RecalculateTotals is called.
        /// </summary>
        public SeasonPaper(Dictionary<string, object> values)
        {
            Subject = values[StringTable.gva()].ToString();
            Path = values[StringTable.gvi()].ToString();
            Season = values[StringTable.gvp()].ToString();
            currentIndex = Convert.ToInt32(values[StringTable.ham()]);
            flat = (bool)values[StringTable.gxf()];
            List<Dictionary<string, object>> stored = JsonHelper.GetList<Dictionary<string, object>>(values, StringTable.han());
            List<PageStatus> restored = new List<PageStatus>();
            foreach (Dictionary<string, object> item in stored)
            {
                restored.Add(new PageStatus(item, flat));
            }

            entries = restored;
        }

        /// <summary>
        /// Any negative index, including the default -1, means the current entry.
        /// </summary>
        public void CheckEntry(int index = -1)
        {
            index = ((index >= 0) ? index : currentIndex);
            entries[index].SetChecked();
        }

        public void FinishEntry(int index = -1)
        {
            index = ((index >= 0) ? index : currentIndex);
            entries[index].Finish();
            // Marks the paper finished as soon as any entry is finished.
            finished = true;
        }

        public void SetEntryValue(int index = -1, int value = 0)
        {
            index = ((index >= 0) ? index : currentIndex);
            // The value is stored as its decimal string, for example 3 becomes "3".
            entries[index].SetGivenAnswer(Convert.ToString(value));
        }

        /// <summary>
        /// Recomputes every cached total from scratch. For entries with scores 2, 0 and -1 and
        /// marks of 2 each: totalScore 1, totalWeight 6, positiveCount 1. correctCount counts
        /// entries with at least one correct answer, not the number of correct answers.
        /// </summary>
        public void RecalculateTotals()
        {
            double score = 0.0;
            double weight = 0.0;
            correctCount = 0;
            subTotal = 0;
            positiveCount = 0;
            answeredCount = 0;
            unansweredCount = 0;
            foreach (PageStatus item in entries)
            {
                answeredCount += (item.IsAnswered() ? 1 : 0);
                unansweredCount += ((!item.IsAnswered()) ? 1 : 0);
                double entryScore = item.Score();
                score += entryScore;
                weight += item.Mark;
                if (entryScore > 0.0)
                {
                    positiveCount++;
                }

                subTotal += item.Seconds();
                correctCount += ((item.CorrectCount() > 0) ? 1 : 0);
            }

            totalScore = score;
            totalWeight = weight;
        }

        public void Refresh()
        {
            RecalculateTotals();
        }

        /// <summary>
        /// Sums score, mark and count per topic, skipping entries whose topic is empty. It then
        /// orders by score descending, breaking ties by weight ascending. For example, A(3,5),
        /// B(3,4) and C(4,10) come out as C, B, A.
        /// </summary>
        public Dictionary<string, double[]> SumByName()
        {
            Dictionary<string, double[]> dictionary = new Dictionary<string, double[]>();
            foreach (PageStatus item in entries)
            {
                string name = item.Topic;
                if (name.Length == 0)
                {
                    continue;
                }

                if (dictionary.ContainsKey(name))
                {
                    dictionary[name][0] += item.Score();
                    dictionary[name][1] += item.Mark;
                    dictionary[name][2] += 1.0;
                }
                else
                {
                    dictionary[name] = new double[3]
                    {
                    item.Score(),
                    item.Mark,
                    1.0
                    };
                }
            }

            List<KeyValuePair<string, double[]>> list = dictionary.ToList();
            list.Sort((KeyValuePair<string, double[]> first, KeyValuePair<string, double[]> second) => (!first.Value[0].Equals(second.Value[0])) ? ((-1) * first.Value[0].CompareTo(second.Value[0])) : first.Value[1].CompareTo(second.Value[1]));
            dictionary = list.ToDictionary((KeyValuePair<string, double[]> pair) => pair.Key, (KeyValuePair<string, double[]> pair) => pair.Value);
            if (dictionary.Count == 1 && string.IsNullOrEmpty(dictionary.Keys.ElementAt(0)))
            {
                dictionary = new Dictionary<string, double[]>();
            }

            return dictionary;
        }

        /// <summary>
        /// Writes the same keys that the dictionary constructor reads, so its output can rebuild a
        /// SeasonPaper; full is passed on to each entry.
        /// </summary>
        public Dictionary<string, object> ToStorage(bool full = false)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (PageStatus item in entries)
            {
                list.Add(item.ToStorage(full));
            }

            dictionary[StringTable.han()] = list;
            dictionary[StringTable.gxf()] = flat;
            dictionary[StringTable.gva()] = Subject;
            dictionary[StringTable.gvi()] = Path;
            dictionary[StringTable.ham()] = currentIndex;
            dictionary[StringTable.gvp()] = Season;
            return dictionary;
        }

        /// <summary>
        /// Unlike ToStorage, this omits the flat key, so its output can feed RestoreFrom or
        /// TryRestore, which do not read that key, but not the dictionary constructor.
        /// </summary>
        public Dictionary<string, object> ToPersistable()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (PageStatus item in entries)
            {
                list.Add(item.ToPersistable());
            }

            dictionary[StringTable.han()] = list;
            dictionary[StringTable.gva()] = Subject;
            dictionary[StringTable.gvi()] = Path;
            dictionary[StringTable.gvp()] = Season;
            dictionary[StringTable.ham()] = currentIndex;
            return dictionary;
        }

        /// <summary>
        /// Updates the existing entries by position, so the stored list must have no more items
        /// than entries; extra items throw ArgumentOutOfRangeException.
        /// </summary>
        public void RestoreFrom(Dictionary<string, object> values)
        {
            Subject = values[StringTable.gva()].ToString();
            Path = values[StringTable.gvi()].ToString();
            Season = values[StringTable.gvp()].ToString();
            currentIndex = Convert.ToInt32(values[StringTable.ham()]);
            List<Dictionary<string, object>> list = JsonHelper.GetList<Dictionary<string, object>>(values, StringTable.han());
            int index = 0;
            foreach (Dictionary<string, object> item in list)
            {
                entries[index].RestoreFrom(item);
                index++;
            }
        }

        /// <summary>
        /// Refuses data whose Path or Subject differ. currentIndex is set before the entries are
        /// checked, so a false return partway through leaves currentIndex and the earlier entries
        /// already changed.
        /// </summary>
        public bool TryRestore(Dictionary<string, object> values)
        {
            if (Path != values[StringTable.gvi()].ToString() || Subject != values[StringTable.gva()].ToString())
            {
                return false;
            }

            currentIndex = Convert.ToInt32(values[StringTable.ham()]);
            List<Dictionary<string, object>> list = JsonHelper.GetList<Dictionary<string, object>>(values, StringTable.han());
            int index = 0;
            foreach (Dictionary<string, object> item in list)
            {
                if (!entries[index].TryRestore(item))
                {
                    return false;
                }

                index++;
            }

            return true;
        }

        public Dictionary<string, object> ToEntryList(bool full)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (PageStatus item in entries)
            {
                list.Add(item.ToResultEntry(full));
            }

            dictionary[StringTable.han()] = list;
            return dictionary;
        }

        public PaperSummary ToSummary()
        {
            return new PaperSummary(this);
        }

        /// <summary>
        /// Scores every entry with MatchScore and keeps those at or above minimum; the default 0
        /// drops only negative matches. Results are sorted by match, highest first. List.Sort is
        /// not stable, so equal matches may change order.
        /// </summary>
        public List<KeyValuePair<PageStatus, double>> RankEntries(string text, double minimum = 0.0)
        {
            List<KeyValuePair<PageStatus, double>> list = new List<KeyValuePair<PageStatus, double>>();
            foreach (PageStatus item in entries)
            {
                double match = item.MatchScore(text, true);
                if (match >= minimum)
                {
                    list.Add(new KeyValuePair<PageStatus, double>(item, match));
                }
            }

            list.Sort((KeyValuePair<PageStatus, double> first, KeyValuePair<PageStatus, double> second) => (-1) * first.Value.CompareTo(second.Value));
            return list;
        }

        /// <summary>
        /// Compares ids case-insensitively with ordinal rules and returns the first match, or null;
        /// a null id throws.
        /// </summary>
        public PageStatus FindEntry(string id)
        {
            foreach (PageStatus item in entries)
            {
                if (id.Equals(item.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }

            return null;
        }


    }
    /// <summary>
    /// Snapshot of a paper's totals plus per-topic ScoreRecords. The adjusted score and weight
    /// start equal to the raw ones and change only through the Scale methods or ResetAdjusted.
    /// </summary>
    class PaperSummary
    {
        private int entryCount;

        private int correctCount;

        private int answered;

        private int positive;
        private double score;

        private double weight;

        private int subTotal;

        private double adjustedWeight;

        private double adjustedScore;
        private bool flat = true;


        public string Subject;

        public string Season = StringTable.GetText0();

        public string Remark;

        private Dictionary<string, ScoreRecord> scores = new Dictionary<string, ScoreRecord>();
        public bool IsFlat()
        {
            return flat;
        }

        public bool IsGrouped()
        {
            return !flat;
        }

        public int EntryCount()
        {
            return entryCount;
        }

        public bool HasCorrect()
        {
            return correctCount > 0;
        }

        public int CorrectCount()
        {
            return correctCount;
        }

        public double AdjustedScore()
        {
            return adjustedScore;
        }

        public double AdjustedWeight()
        {
            return adjustedWeight;
        }

        public int Answered()
        {
            return answered;
        }

        public int Positive()
        {
            return positive;
        }

        public int SubTotal()
        {
            return subTotal;
        }

        public Dictionary<string, ScoreRecord> ScoreByName()
        {
            return scores;
        }

        /// <summary>
        /// Copies the paper's cached totals, so the paper must have run RecalculateTotals first or
        /// the values here are zero or stale. flat is not copied and keeps its initializer.
        /// </summary>
        public PaperSummary(SeasonPaper paper)
        {
            Subject = paper.Subject;
            Season = paper.Season;
            entryCount = paper.EntryCount();
            correctCount = paper.CorrectCount();
            answered = paper.AnsweredCount();
            positive = paper.PositiveCount();
            score = paper.TotalScore();
            weight = paper.TotalWeight();
            subTotal = paper.SubTotal();
            scores = new Dictionary<string, ScoreRecord>();
            Dictionary<string, double[]> dictionary = paper.SumByName();
            foreach (string item in dictionary.Keys)
            {
                scores[item] = new ScoreRecord(item, dictionary[item]);
            }

            ResetAdjusted();
        }

        /// <summary>
        /// Reads the keys that ToStorage writes; a missing key throws KeyNotFoundException. Season
        /// is read only when its stored value is non-null; otherwise the initializer stays.
        /// </summary>
        public PaperSummary(Dictionary<string, object> values)
        {
            entryCount = Convert.ToInt32(values[StringTable.gzd()]);
            Subject = values[StringTable.gva()].ToString();
            if (values[StringTable.gvp()] != null)
            {
                Season = values[StringTable.gvp()].ToString();
            }

            subTotal = Convert.ToInt32(values[StringTable.gvx()]);
            answered = Convert.ToInt32(values[StringTable.gze()]);
            positive = Convert.ToInt32(values[StringTable.gzf()]);
            flat = Convert.ToBoolean(values[StringTable.gxf()]);
            score = Convert.ToDouble(values[StringTable.gza()]);
            weight = Convert.ToDouble(values[StringTable.gzc()]);
            correctCount = Convert.ToInt32(values[StringTable.hao()]);
            Dictionary<string, double[]> dictionary = JsonHelper.GetValueOrDefault<Dictionary<string, double[]>>(values, StringTable.gvj());
            scores = new Dictionary<string, ScoreRecord>();
            foreach (string item in dictionary.Keys)
            {
                scores[item] = new ScoreRecord(item, dictionary[item]);
            }

            ResetAdjusted();
        }

        public void ResetAdjusted()
        {
            adjustedScore = score;
            adjustedWeight = weight;
        }

        /// <summary>
        /// With adjusted true, the adjusted score and weight are written under the plain score and
        /// weight keys, so a summary rebuilt from that dictionary treats them as raw values.
        /// </summary>
        public Dictionary<string, object> ToStorage(bool adjusted = false)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary[StringTable.gzd()] = entryCount;
            dictionary[StringTable.gva()] = Subject;
            dictionary[StringTable.gvp()] = Season;
            dictionary[StringTable.gvx()] = subTotal;
            dictionary[StringTable.gze()] = answered;
            dictionary[StringTable.gzf()] = positive;
            dictionary[StringTable.gxf()] = flat;
            dictionary[StringTable.gza()] = ((!adjusted) ? score : adjustedScore);
            dictionary[StringTable.gzc()] = ((!adjusted) ? weight : adjustedWeight);
            dictionary[StringTable.hao()] = correctCount;
            Dictionary<string, double[]> scoreValues = new Dictionary<string, double[]>();
            foreach (string item in scores.Keys)
            {
                scoreValues[item] = scores[item].ToValues();
            }

            dictionary[StringTable.gvj()] = scoreValues;
            return dictionary;
        }

        /// <summary>
        /// Answers per minute from subTotal, the sum of the entries' Seconds(). For example, 30
        /// answered in 1200 gives 60*30/1200 = 1.5; no recorded time gives 0.
        /// </summary>
        public double SpeedPerMinute()
        {
            if (subTotal == 0)
            {
                return 0.0;
            }

            return Math.Round(60.0 * answered / subTotal, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Charges the penalty for each answered entry that did not score positively: 20 answered,
        /// 15 positive and a penalty of 0.25 gives 1.25.
        /// </summary>
        public double PenaltyFor(double penalty)
        {
            return (answered - positive) * penalty;
        }

        /// <summary>
        /// Floors the penalised score at 0, then scales both values by target/total with
        /// Math.Round, which rounds half to even. Score 40, penalty 2, weight 50, target 100 and
        /// total 80 give a net score of 38, so adjustedScore = 47.5 rounded to 48, and
        /// adjustedWeight = 62.5 rounded to 62.
        /// </summary>
        public void ScaleWithPenalty(int target, double total, double penalty)
        {
            double netScore = Math.Max(0.0, score - PenaltyFor(penalty));
            adjustedScore = (int)Math.Round(netScore * target / total);
            adjustedWeight = (int)Math.Round(weight * target / total);
        }

        /// <summary>
        /// Scales the penalised score so the full weight maps to target, and sets adjustedWeight to
        /// target. Weight 50, net score 30 and target 100 give 60; a zero weight gives 0 instead of
        /// dividing.
        /// </summary>
        public void ScaleOnly(int target, double penalty)
        {
            double netScore = Math.Max(0.0, score - PenaltyFor(penalty));
            adjustedScore = (weight > 0.0) ? (int)Math.Round(netScore * target / weight) : 0;
            adjustedWeight = target;
        }
    }
}
