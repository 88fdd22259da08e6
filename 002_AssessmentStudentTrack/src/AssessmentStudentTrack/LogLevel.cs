/*
 * Log severities, numbered from zero in the order listed.
 */
namespace AssessmentStudentTrack
{
    public enum LogLevel { Info=0, Warn, Debug, Error, Fatal }
}
