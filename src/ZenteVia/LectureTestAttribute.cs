using System.Reflection;

namespace ZenteVia
{
    class LectureTestAttribute
    {
        public const int ExamMode = 0,
                         StudyMode = 1;

        public string Subject { get; set; } = "";
        public string Season { get; set; } = "";
        public string QuestionNumber { get; set; } = "";
        public bool IsObjective { get; set; } = true;
        public bool ShuffleQuestion { get; set; }
        public bool ShuffleOption { get; set; }
        public int Duration { get; set; }
        public int Mode { get; set; } = ExamMode;
        public int PassMark { get; set; }
        public int ObtainableMark { get; set; }

        public LectureTestAttribute()
        {
        }

        public bool IsStudyMode()
        {
            return this.Mode == StudyMode;
        }

        public LectureTestAttribute Clone()
        {
            LectureTestAttribute l_clone = new LectureTestAttribute();

            PropertyInfo[] properties = this.GetType().GetProperties(
                    BindingFlags.Public |
                    BindingFlags.Instance |
                    BindingFlags.IgnoreCase);

            foreach (PropertyInfo prop in properties)
            {
                if (prop != null)
                {
                    prop.SetValue(l_clone, prop.GetValue(this));
                }
            }

            return l_clone;
        }
    }
}
