// The Lua state, the engine stand-in and the GameUtil statics are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
