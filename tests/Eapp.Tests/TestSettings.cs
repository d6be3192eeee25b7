using Xunit;

// Mono's Windows Forms is not safe with forms made on several threads at once, and several tests
// change the current folder: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
