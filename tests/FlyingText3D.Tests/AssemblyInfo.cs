using Xunit;

// The engine stand-in, the fonts and the settings are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
