/*
 * Holds one recorded step of a model answer: its action, target program, window dimensions, typed
 * or spoken input, matching and timing settings, and the hints and suggestion shown to the
 * student.
 */
using System;

namespace AssessmentStudentTrack
{
    public class FileData
    {
        public int ActionNumber;
        public string Description;
        public string Action;
        public string ProgramName;
        public int ProgramData;
        public string ProgramFilePath;
        public string ApplicationVersion;
        public string check;
        public string Title;
        public string KBInput;
        public Dimensions Dimensions;
        public Boolean IsNecessary;
        public string Date;
        public string[] ModelAnswerText;
        public int? MatchingPercentage;
        public int? DictateStartInSecs;
        public string[] Hints;
        public string Suggestion;
    }
}
