using System.Data.Entity;
using System.Data.SQLite;
using App.Strings;
using TestCentre;

namespace App.Background
{
    class TestCentreContext : DbContext
    {
        public TestCentreContext() : 
            base(new SQLiteConnection() { ConnectionString = new SQLiteConnectionStringBuilder { DataSource = DataSource }.ConnectionString }, true)
        { }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
            base.OnModelCreating(modelBuilder);
        }

        private DbSet<CandidateTable> _candidateTable;
        public DbSet<CandidateTable> CandidateTable
        {
            get { return _candidateTable; }
            set { _candidateTable = value; }
        }

        private DbSet<LectureActivityTable> _lectureActivityTable;
        public DbSet<LectureActivityTable> LectureActivityTable
        {
            get { return _lectureActivityTable; }
            set { _lectureActivityTable = value; }
        }

        private DbSet<LectureTestTable> _lectureTestTable;
        public DbSet<LectureTestTable> LectureTestTable
        {
            get { return _lectureTestTable; }
            set { _lectureTestTable = value; }
        }

        public static string DataSource = StringTable.GetText0();
    }
}
