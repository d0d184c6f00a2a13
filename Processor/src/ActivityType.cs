/*
 * Three values telling start, finish and ordinary activity kinds apart.
 */
namespace Processor {
    public enum ActivityType {
        Start,
        Finish,
        Activity
    }
}
