// Mono's System.Configuration is not safe when two threads load a section for the first time (the WCF bindings, appSettings):
// test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
