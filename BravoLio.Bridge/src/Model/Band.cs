namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The ten equaliser bands of a preset; each band holds its game, chat and mic level.
    /// </summary>
    public class Band
    {
        public Level band1 { get; set; } = new Level();
        public Level band2 { get; set; } = new Level();
        public Level band3 { get; set; } = new Level();
        public Level band4 { get; set; } = new Level();
        public Level band5 { get; set; } = new Level();
        public Level band6 { get; set; } = new Level();
        public Level band7 { get; set; } = new Level();
        public Level band8 { get; set; } = new Level();
        public Level band9 { get; set; } = new Level();
        public Level band10 { get; set; } = new Level();

        public class Level
        {
            public int game { get; set; }
            public int chat { get; set; }
            public int mic { get; set; }
        }
    }
}
