using System;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// The main view of the study window: the lecture tree and the objective / subjective (theory)
    /// question tabs that lecture tests are drawn from.
    /// </summary>
    class LectureView
    {
        public LectureTree LectureTree;

        public SubjectTab ObjectiveTab;

        public SubjectTab SubjectiveTab;

        public LectureView(CatalogStore store, Action<QuizItem> itemClicked)
        {
            LectureTree = new LectureTree(itemClicked);
            ObjectiveTab = store.LoadTab(DrillerConstants.ObjectiveSectionName);
            SubjectiveTab = store.LoadTab(DrillerConstants.TheorySectionName);
        }

        public bool HasObjectiveTests()
        {
            return ObjectiveTab != null && ObjectiveTab.ElementCount > 0;
        }

        public bool HasSubjectiveTests()
        {
            return SubjectiveTab != null && SubjectiveTab.ElementCount > 0;
        }

        public Control GetControl()
        {
            return LectureTree.GetControl();
        }
    }
}
