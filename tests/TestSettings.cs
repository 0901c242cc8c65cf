using Xunit;

// The tests share one simulated USB bus and the default managers and communicators: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
