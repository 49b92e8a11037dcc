namespace Modules
{
    /// <summary>
    /// Three flags for three slots in order: bikes (Y15, R25, spare) or tracks (Malaysia,
    /// Indonesia, Japan), e.g. their locked or passed state.
    /// </summary>
    public class Options
    {
        public bool item1;
        public bool item2;
        public bool item3;

        public Options()
        {
            item1 = false;
            item2 = false;
            item3 = false;
        }

        public Options(bool item1, bool item2, bool item3)
        {
            this.item1 = item1;
            this.item2 = item2;
            this.item3 = item3;
        }
    }
}
