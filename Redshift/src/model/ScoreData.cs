namespace Redshift.model
{
    /// <summary>
    /// Data struct for a record.
    /// </summary>
    public struct ScoreData
    {
        /// <summary>
        /// A value type, so assigning or passing a record copies all three fields.
        /// </summary>
        public long Score;
        public string Name;
        public int Stage;

        public ScoreData(long score, string name, int stage)
        {
            Score = score;
            Name = name;
            Stage = stage;
        }
    }
}
