// The tests open forms and drive the one WinForms thread of Mono; they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
