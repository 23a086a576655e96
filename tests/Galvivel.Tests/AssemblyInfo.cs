using Xunit;

// The library keeps its state in singletons, static fields, the current directory and one native library.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
