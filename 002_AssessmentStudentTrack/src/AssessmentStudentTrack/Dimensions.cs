/*
 * The window dimensions recorded with a model-answer step. The steps only carry it along.
 */
namespace AssessmentStudentTrack
{
    public class Dimensions
    {
    }
}
