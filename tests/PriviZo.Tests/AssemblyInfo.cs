using Xunit;

// The engine stand-in's loop, scenes and input are one global state, as in a Unity player.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
