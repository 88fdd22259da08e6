/*
 * Holds a question's hint and suggestion thresholds and its ordered model-answer steps.
 */
using System.Collections.Generic;

namespace AssessmentStudentTrack
{
    public class QuestionDetails
    {
        public int hintThreshold { get; set; }
        public int suggestionThreshold { get; set; }
        public bool isThresholdRequired { get; set; }
        public List<FileData> modelAnswerStep { get; set; }

        /// <summary>
        /// The index is zero-based, and an out-of-range index throws.
        /// </summary>
        public FileData getModelAnswerForStep(int stepIndex) {
            return modelAnswerStep[stepIndex];
        }
    }
}
