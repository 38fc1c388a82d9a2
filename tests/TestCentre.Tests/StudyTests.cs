using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using App.Background;
using App.CaptureCrypto;
using App.Strings;
using Newtonsoft.Json;
using Shared;
using Xunit;
using ZenteVia;

namespace TestCentre.Tests
{
    [Collection("database")]
    public class StudyTests : IDisposable
    {
        internal const string Key = "0123456789abcdef0123456789abcdef";
        readonly TestSettings settings = new TestSettings();

        public StudyTests()
        {
            TestCentreContext.Open(Path.Combine(Path.GetTempPath(), "tc-study-" + Guid.NewGuid().ToString("N")));
        }

        public void Dispose()
        {
            settings.Dispose();
        }

        // Writes a class's lecture content the way the study window reads it: each file encrypted in its
        // topic's data folder, the collection file (topics and their items) encrypted in the config folder.
        internal static void WriteContent(string folder, string key, Dictionary<string, List<QuizItem>> topics, Dictionary<QuizItem, string> sources)
        {
            var collection = new TopicCollection(folder, key);
            var topicData = new List<Dictionary<string, object>>();
            foreach (var topic in topics)
            {
                foreach (var item in topic.Value.Where(sources.ContainsKey))
                {
                    Directory.CreateDirectory(item.ParentTopic.DataFolder);
                    CryptoUtilities.AesEncryptFile(sources[item], item.GetLocalFilePath(), key);
                }
                topicData.Add(new Dictionary<string, object>
                {
                    [StringTable.GetText506()] = topic.Key,
                    [DrillerConstants.ItemKey] = topic.Value.Select(p => p.ToDictionary()).ToList(),
                    [DrillerConstants.CurrentKey] = 0
                });
            }
            var data = new Dictionary<string, object> { [StringTable.GetText678()] = topicData.Count, [StringTable.GetText679()] = topicData };
            Directory.CreateDirectory(collection.GetConfigFilePath());
            File.WriteAllText(Path.Combine(collection.GetConfigFilePath(), StringTable.GetText676()),
                CryptoUtilities.AesEncryptToBase64(JsonConvert.SerializeObject(data), key));
        }

        internal static QuizItem FileItem(CatalogItem topic, string folder, string fileName, string type)
        {
            var item = new QuizItem(fileName, folder, QuizItem.FileTypeName, topic);
            item.LectureFile = new LectureFileAttribute { Filename = fileName, FileType = type, FileExtension = Path.GetExtension(fileName) };
            return item;
        }

        static string TempFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        // A topic of two text files and a test, written to a folder (a new one by default) and read back.
        static TopicCollection TwoFilesAndATest(string folder = null)
        {
            folder = folder ?? Path.Combine(Path.GetTempPath(), "tc-content-" + Guid.NewGuid().ToString("N"));
            var topic = new CatalogItem("Biology", new TopicCollection(folder, Key));
            var notes = FileItem(topic, "Cells", "notes.txt", LectureFileAttribute.TEXT_TYPE);
            var more = FileItem(topic, "Cells", "more.txt", LectureFileAttribute.TEXT_TYPE);
            var quiz = new QuizItem("Cells quiz", "Cells", QuizItem.TestTypeName, topic);
            quiz.TestInfo = new LectureTestAttribute { Subject = "Biology", Season = "2020", ObtainableMark = 10 };
            WriteContent(folder, Key, new Dictionary<string, List<QuizItem>> { ["Biology"] = new List<QuizItem> { notes, more, quiz } },
                new Dictionary<QuizItem, string> { [notes] = TempFile("Cells are small."), [more] = TempFile("More.") });
            return new TopicCollection(folder, Key);
        }

        [Fact]
        public void CatalogueIsReadFromTheEncryptedCollectionFile()
        {
            var collection = TwoFilesAndATest();

            var topic = Assert.Single(collection.Topics);
            Assert.Equal("Biology", topic.Name);
            Assert.Equal(3, topic.ItemCount);
            Assert.Equal(2, topic.MaterialCount);
            Assert.Equal(1, topic.TestCount);
            Assert.Same(topic.Items[0], topic.CurrentItem);
            Assert.True(topic.Items[2].IsTestItem());
            Assert.Equal(10, topic.Items[2].TestInfo.ObtainableMark);
            Assert.True(topic.Items[0].LectureFile.IsText());
            Assert.Equal("Cells are small.", topic.Items[0].GetTextContent());
        }

        [Fact]
        public void TextOfAFileItemIsSavedEncryptedWithItsEdits()
        {
            var collection = TwoFilesAndATest();
            var notes = collection.Topics[0].Items[0];
            var more = collection.Topics[0].Items[1];
            Assert.Equal("Cells are small.", notes.GetTextContent());
            notes.ToDictionary();
            more.SetTextContent("Cells divide.");
            Assert.Equal("Cells divide.", more.GetTextContent());
            more.ToDictionary();

            var saved = new TopicCollection(collection.FolderPath, Key).Topics[0];
            Assert.Equal("Cells are small.", saved.Items[0].GetTextContent());
            Assert.Equal("Cells divide.", saved.Items[1].GetTextContent());
        }

        [Fact]
        public void ContentCopiedAsTheImporterCopiesItOpensInStudyMaterial()
        {
            string extractPath = Path.Combine(Path.GetTempPath(), "tc-extract-" + Guid.NewGuid().ToString("N"));
            TwoFilesAndATest(Path.Combine(extractPath, Resource.history_logs_folder));
            AppUtilities.CopyDirectory(Path.Combine(extractPath, Resource.history_logs_folder), Path.Combine(ClientSettings.LogsFolder, "C7"));

            var collection = MainForm.ContentOf(new LectureTable { ContentCode = "C7", License = Key });

            Assert.Equal("Biology", Assert.Single(collection.Topics).Name);
            Assert.Equal("Cells are small.", collection.Topics[0].Items[0].GetTextContent());
        }

        [Fact]
        public void CatalogueWithTheWrongKeyIsEmpty()
        {
            var collection = TwoFilesAndATest();

            Assert.Empty(new TopicCollection(collection.FolderPath, "fedcba9876543210fedcba9876543210").Topics);
        }

        [Fact]
        public void ActivityTrackingWritesViewsTimeAndCompletion()
        {
            var topic = TwoFilesAndATest().Topics[0];
            var session = new LectureSessionManager(new CandidateTable { Regno = "REG/7" }, "C7", "reg/7c7");
            var records = DataTests.Wait<Dictionary<QuizItem, LectureActivityTable>>(done => session.LoadRecords(topic, done));
            Assert.Equal(3, records.Count);
            session.Activities = topic.Items;

            DataTests.Wait<bool>(done => session.RecordItemChange(null, () => done(true)));
            Thread.Sleep(1100);
            topic.CurrentItem = topic.Items[1];
            DataTests.Wait<bool>(done => session.RecordItemChange(topic.Items[0], () => done(true)));
            Assert.True(session.SetCompletionLevel(100));
            Assert.False(session.SetCompletionLevel(60));
            DataTests.Wait<bool>(done => session.SaveActivity(null, () => done(true)));

            var saved = LectureActivityRepository.SearchByLectureCode("reg/7c7").ToDictionary(p => p.MaterialCode);
            var first = saved[topic.Items[0].GetSearchKey()];
            var second = saved[topic.Items[1].GetSearchKey()];
            Assert.Equal(1, first.ViewCount);
            Assert.True(first.TimeSpent >= 1);
            Assert.Equal(0, first.CompletionLevel);
            Assert.Equal(1, second.ViewCount);
            Assert.Equal(100, second.CompletionLevel);
            Assert.Equal("REG/7", second.Regno);
            Assert.True(session.IsFirstActivity() == false && session.IsLastActivity() == false);
        }

        // A bank of one Biology paper of two one-mark questions, answered right `right` times, submitted.
        internal static ResultStatus Sitting(int right)
        {
            Func<string, string, XElement> question = (id, answer) => new XElement(StringTable.haj(), new XAttribute(DrillerConstants.IdKey, id),
                new XAttribute(StringTable.gxa(), "1"), new XElement(StringTable.gwv(), "cells"), new XElement(DrillerConstants.MarkKey, 1),
                new XElement(DrillerConstants.NodeTextKey, id), new XElement(DrillerConstants.AnswerKey, answer), new XElement("opt", "yes"), new XElement("opt", "no"));
            var root = new XElement("tab", new XElement(StringTable.had(), 1), new XElement(StringTable.hae(), "Objective"),
                new XElement(StringTable.haf(), "objective"), new XElement(StringTable.gtu(), 0),
                new XElement(StringTable.hag(), new XAttribute("name", "Biology"), new XElement("paper", new XElement(StringTable.hag(), "Biology"),
                    new XElement(StringTable.gvp(), "2020"), new XElement(StringTable.hai(), 1), question("q1", "1"), question("q2", "1"))));
            var subject = new SubjectTab(root.ToString(), "", null, true, "objective").GetElement("Biology");
            subject.Choose("2020");
            var paper = new SeasonPaper(subject, true, false, true, false);
            var bank = new QuestionBank(new List<SeasonPaper> { paper }, 600, LectureTestAttribute.ExamMode, "quiz");
            for (int i = 0; i < 2; i++)
            {
                paper.SetEntryValue(i, i < right ? 1 : 2);
            }
            bank.Submit();
            return new ResultStatus(bank, 0, 0.0);
        }

        [Fact]
        public void SubmitAttemptKeepsTheFirstAndTheBestScoreAndTheSummaryAddsThem()
        {
            var topic = TwoFilesAndATest().Topics[0];
            var quiz = topic.Items[2];
            var session = new LectureSessionManager(new CandidateTable { Regno = "REG/7" }, "C7", "reg/7c7");
            var records = DataTests.Wait<Dictionary<QuizItem, LectureActivityTable>>(done => session.LoadRecords(topic, done));
            Func<int, string> attempt = right => DataTests.Wait<string>(done => session.SubmitAttempt(Sitting(right), quiz, (first, best) => done(first + "/" + best)));

            Assert.Equal("True/True", attempt(1));
            Assert.Equal("False/True", attempt(2));
            Assert.Equal("False/False", attempt(0));

            var saved = LectureTestRepository.FindLectureTest("reg/7c7", quiz.GetSearchKey());
            Assert.Equal(3, saved.AttemptCount);
            Assert.Equal(1, saved.FirstScore);
            Assert.Equal(2, saved.BestScore);
            Assert.Equal(2, saved.BestAttemptNumber);
            var summary = DataTests.Wait<ProgressSummary>(done => LectureSessionManager.BuildProgressSummary(session.CourseCode, topic.Items, session.LectureCode, records, done));
            Assert.Equal(1, summary.FirstScoreTotal);
            Assert.Equal(2, summary.BestScoreTotal);
            Assert.Equal(10, summary.ObtainableMarkTotal);
            Assert.Equal(1, summary.ExerciseCount);
            Assert.Equal(2, summary.PageCount);
        }

        [Fact]
        public void LicenceCheckRefusesAWrongOrMissingSoftLicence()
        {
            var lecture = new LectureTable { Code = "BIO1", Regno = "REG/7", ContentCode = "C7", Subject = "Biology", License = Key, SoftLicense = "0123456789abcdef0123456789abcd" };
            Assert.False(LicenseGenerator.IsSoftLicenseValid(lecture));

            lecture.SoftLicense = "";
            Assert.False(LicenseGenerator.IsSoftLicenseValid(lecture));
        }
    }
}
