/*
 * Tracks a student's progress through a guided practical and decides whether it was passed.
 * PrepareEvaluationDetails copies each model-answer step into a per-step record and makes the
 * first one current. The caller then reads the current step, records attempts against it, and
 * moves to another step by index. Evaluate runs at the end and passes the practical only if every
 * step was answered correctly. The current step is a reference into the list, so attempt updates
 * must be given that step's own index.
 */
using System;
using System.Collections.Generic;

namespace AssessmentStudentTrack
{
    class GuidedPracticalEvaluationDetails
    {
        public bool isCorrect;
        public List<GuidedPracticalStepDetails> guidedPracticalStepDetails;

        private GuidedPracticalStepDetails currentGuidedPracticalStep =null;
        private bool isEvaluated;

        public void PrepareEvaluationDetails(List<FileData> modelAnswerStep)
        {
            guidedPracticalStepDetails = new List<GuidedPracticalStepDetails>();
            foreach (FileData step in modelAnswerStep)
            {
                GuidedPracticalStepDetails guidedPracticalStepDetail = new GuidedPracticalStepDetails();
                guidedPracticalStepDetail.ActionNumber = step.ActionNumber;
                guidedPracticalStepDetail.WrongAttemptCount = 0;
                guidedPracticalStepDetail.Action = step.Action;
                // Input steps carry their text after a fixed, case-sensitive phrase. For example,
                // "User typed Hello" gives KBInput "Hello" and a null Action, so the step is
                // matched on its input instead of an action. Description must not be null.
                if (step.Description.Contains("User selected"))
                {
                    guidedPracticalStepDetail.KBInput = step.Description.Replace("User selected", "").Trim();
                    guidedPracticalStepDetail.Action = null;
                }
                else if (step.Description.Contains("User typed"))
                {
                    guidedPracticalStepDetail.KBInput = step.Description.Replace("User typed", "").Trim();
                    guidedPracticalStepDetail.Action = null;
                }
                else if (step.Description.Contains("User spoke"))
                {
                    guidedPracticalStepDetail.KBInput = step.Description.Replace("User spoke", "").Trim();
                    guidedPracticalStepDetail.Action = null;
                }
                guidedPracticalStepDetail.isCorrect = false;
                guidedPracticalStepDetail.Dimensions = step.Dimensions;
                guidedPracticalStepDetail.Hints = step.Hints;
                guidedPracticalStepDetail.Suggestion = step.Suggestion;
                guidedPracticalStepDetail.ProgramName = step.ProgramName;
                guidedPracticalStepDetails.Add(guidedPracticalStepDetail);
            }
            // With an empty list the index check returns early, and no step becomes current.
            SetNextEvaluationStep(0);
        }


        public GuidedPracticalStepDetails getCurrentEvaluationStep()
        {
            try
            {
                // Falls back to the first step. If the list is empty or was never prepared, the
                // exception is caught and null is returned.
                if (currentGuidedPracticalStep == null)
                    currentGuidedPracticalStep = guidedPracticalStepDetails[0];
                    
                return currentGuidedPracticalStep;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
                return null;
            }
            
        }

        public void SetNextEvaluationStep(int stepIndex)
        {
            try
            {
                // An index past the end, such as one after the last step, leaves the current step
                // unchanged. A negative index throws and is only logged.
                if (stepIndex >= guidedPracticalStepDetails.Count)
                    return;
                currentGuidedPracticalStep = guidedPracticalStepDetails[stepIndex];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }

        public void UpdateCurrentEvaluationStepDetails(int index, int attemptCount, bool isCorrect)
        {

            try
            {
                if (index >= guidedPracticalStepDetails.Count)
                    return;
                currentGuidedPracticalStep.isCorrect = isCorrect;
                // Wrong attempts add up: passing 2 and then 1 gives 3. isCorrect and attemptedOn
                // are overwritten on each call, and attemptedOn is local time in the current
                // culture's format.
                currentGuidedPracticalStep.WrongAttemptCount += attemptCount;
                currentGuidedPracticalStep.attemptedOn = System.DateTime.Now.ToString();

                //Need to update in list as current gets over-written
                guidedPracticalStepDetails[index].isCorrect = currentGuidedPracticalStep.isCorrect;
                guidedPracticalStepDetails[index].WrongAttemptCount = currentGuidedPracticalStep.WrongAttemptCount;
                guidedPracticalStepDetails[index].attemptedOn = currentGuidedPracticalStep.attemptedOn;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
                
        }

        public void Evaluate()
        {
            // Runs only once, so later calls keep the first result even if the step records
            // change.
            if (isEvaluated)
                return;
            foreach (GuidedPracticalStepDetails detail in guidedPracticalStepDetails)
            {
                // For steps [correct, wrong, correct] this sets true, then false at the second
                // step, and stops. An empty list leaves isCorrect at its previous value.
                isCorrect = true;
                if (!detail.isCorrect)
                {
                    isCorrect = false;
                    break;
                }
            }
            isEvaluated = true;
        }
    }
}
