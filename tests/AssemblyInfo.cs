// The game keeps static state (storage, data, the engine's objects): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
