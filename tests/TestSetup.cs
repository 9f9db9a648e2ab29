using Xunit;

// The game keeps its state in singletons (Game.Instance, World.Instance) and reads one per-user
// folder, so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
