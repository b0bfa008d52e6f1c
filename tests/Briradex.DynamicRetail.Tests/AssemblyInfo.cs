using Xunit;

// The Windows Forms tests share one X display and its input focus, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
