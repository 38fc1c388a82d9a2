using System.Data.Entity;
using System.IO;
using System.Data.SQLite;
using App.Strings;
using TestCentre;

namespace App.Background
{
    /// <summary>
    /// Entity Framework context over the SQLite file named by DataSource. Each instance opens its
    /// own connection.
    /// </summary>
    class TestCentreContext : DbContext
    {
        /// <summary>
        /// The path is read at construction, so Open must set DataSource before the first context
        /// is created. The true argument makes the context dispose the connection.
        /// </summary>
        public TestCentreContext() : 
            base(new SQLiteConnection() { ConnectionString = new SQLiteConnectionStringBuilder { DataSource = DataSource }.ConnectionString }, true)
        { }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Keeps table names equal to the entity names, matching the CREATE TABLE statements in
            // Schema.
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

        /// <summary>
        /// Open replaces this with the full file path.
        /// </summary>
        public static string DataSource = StringTable.GetText0();

        public const string DatabaseFileName = "testcentre.db";

        // The tables of the entities above (SQLite creates no tables through Entity Framework).
        public const string Schema =
            "CREATE TABLE CandidateTable (Id INTEGER PRIMARY KEY AUTOINCREMENT, Regno TEXT, Name TEXT, Photo TEXT, EntryDate INTEGER NOT NULL);" +
            "CREATE TABLE LectureActivityTable (Id INTEGER PRIMARY KEY AUTOINCREMENT, Regno TEXT, Subject TEXT, LectureCode TEXT, ContentCode TEXT, " +
            "MaterialCode TEXT, MaterialType TEXT, TimeSpent INTEGER NOT NULL, ActiveTimeSpent INTEGER NOT NULL, ViewCount INTEGER NOT NULL, " +
            "CompletionLevel INTEGER NOT NULL, StateData TEXT, UpdateDate INTEGER NOT NULL, EntryDate INTEGER NOT NULL);" +
            "CREATE TABLE LectureTestTable (Id INTEGER PRIMARY KEY AUTOINCREMENT, Regno TEXT, LectureCode TEXT, ContentCode TEXT, MaterialCode TEXT, " +
            "AttemptCount INTEGER NOT NULL, FirstResult TEXT, FirstDate INTEGER NOT NULL, FirstScore INTEGER NOT NULL, FirstTimeSpent INTEGER NOT NULL, " +
            "BestResult TEXT, BestDate INTEGER NOT NULL, BestScore INTEGER NOT NULL, BestTimeSpent INTEGER NOT NULL, BestAttemptNumber INTEGER NOT NULL, " +
            "LastDate INTEGER NOT NULL, EntryDate INTEGER NOT NULL);";

        /// <summary>
        /// Points the database at its file in the data folder; a new file gets the tables.
        /// </summary>
        public static void Open(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            DataSource = Path.Combine(dataFolder, DatabaseFileName);
            // An existing file is used as is. Its tables are neither checked nor migrated.
            if (File.Exists(DataSource))
            {
                return;
            }
            using (SQLiteConnection connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = DataSource }.ConnectionString))
            {
                // Opening creates the missing file. All the schema's statements then run as one
                // command.
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(Schema, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
