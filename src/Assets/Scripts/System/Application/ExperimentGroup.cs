/*
 * Experiment cohorts; None is 0, the value of an unassigned field.
 */
namespace Assets.Scripts.System.Application
{
    public enum ExperimentGroup
    {
        None = 0,
        Baseline = 1,
        A = 2,
        Experiment = 3,
    }
}
