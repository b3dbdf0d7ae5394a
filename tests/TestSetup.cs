using Xunit;

// The engine stand-in keeps one scene in static state, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
