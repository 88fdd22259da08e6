/*
 * Holds one step's evaluation record. Only the action number, wrong-attempt count, result and
 * attempt time go into the JSON; the JsonIgnore fields carry model-answer data for use while the
 * program runs.
 */
using Newtonsoft.Json;

namespace AssessmentStudentTrack
{
    class GuidedPracticalStepDetails
    {
        public int ActionNumber;
        public int WrongAttemptCount;
        public bool isCorrect;
        public string attemptedOn;
        [JsonIgnore]
        public string Action;
        [JsonIgnore]
        public string KBInput;
        [JsonIgnore]
        public Dimensions Dimensions;
        [JsonIgnore]
        public string[] Hints;
        [JsonIgnore]
        public string Suggestion;
        [JsonIgnore]
        public string ProgramName;
    }
}
