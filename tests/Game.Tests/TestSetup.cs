using Xunit;

// The engine stand-in is one static world (objects, time, PlayerPrefs, the game's own statics): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
