using App.Strings;

namespace TestCentre
{
    internal class CandidateTable
    {
        public int Id { get; set; } = 0;
        public string Regno { get; set; } = StringTable.GetText0();
        public string Name { get; set; } = StringTable.GetText0();
        public string Photo { get; set; } = StringTable.GetText0();
        public int EntryDate { get; set; }

        public void UpdateWith(CandidateTable otherTable)
        {
            Name = otherTable.Name;
            Photo = otherTable.Photo;
        }
    }
}
