using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xunit;

namespace AssessmentStudentTrack
{
    public class GuidedPracticalEvaluationTests
    {
        private static GuidedPracticalEvaluationDetails Prepare(params string[] descriptions)
        {
            List<FileData> steps = new List<FileData>();
            for (int i = 0; i < descriptions.Length; i++)
                steps.Add(new FileData { ActionNumber = i + 1, Description = descriptions[i], Action = "LeftClick", Hints = new[] { "hint" } });
            GuidedPracticalEvaluationDetails evaluation = new GuidedPracticalEvaluationDetails();
            evaluation.PrepareEvaluationDetails(steps);
            return evaluation;
        }

        [Fact]
        public void ExampleEvaluatesThePracticalAndSavesTheDocumentThroughWord()
        {
            string document = Path.GetTempFileName();
            string savedAs = document + ".saved.docx";
            File.WriteAllText(document, "evidence");
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(WordStandIn.Application).Assembly.EntryPoint.Invoke(null, new object[] { new[] { document, savedAs } });
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Step 2: input Hello", output.ToString());
            Assert.Contains("Passed: True", output.ToString());
            Assert.Contains("\"ActionNumber\":2,\"WrongAttemptCount\":2,\"isCorrect\":true", output.ToString());
            Assert.Equal("evidence", File.ReadAllText(savedAs));
        }

        [Fact]
        public void InputStepsAreMatchedOnTheTextAfterTheirPhrase()
        {
            GuidedPracticalEvaluationDetails evaluation = Prepare("Click Start", "User selected Bold", "User typed Hello", "User spoke Open file", "user typed lower");

            Assert.Same(evaluation.guidedPracticalStepDetails[0], evaluation.getCurrentEvaluationStep());
            Assert.Equal("LeftClick", evaluation.guidedPracticalStepDetails[0].Action);
            Assert.Equal(new[] { null, "Bold", "Hello", "Open file", null }, evaluation.guidedPracticalStepDetails.ConvertAll(s => s.KBInput));
            Assert.Null(evaluation.guidedPracticalStepDetails[2].Action);
            Assert.Equal("LeftClick", evaluation.guidedPracticalStepDetails[4].Action);
        }

        [Fact]
        public void WrongAttemptsAddUpAndAnIndexPastTheEndKeepsTheCurrentStep()
        {
            GuidedPracticalEvaluationDetails evaluation = Prepare("Click Start", "Click Save");

            evaluation.UpdateCurrentEvaluationStepDetails(0, 2, false);
            evaluation.UpdateCurrentEvaluationStepDetails(0, 1, true);
            evaluation.SetNextEvaluationStep(1);
            evaluation.SetNextEvaluationStep(2);

            Assert.Equal(3, evaluation.guidedPracticalStepDetails[0].WrongAttemptCount);
            Assert.True(evaluation.guidedPracticalStepDetails[0].isCorrect);
            Assert.Equal(2, evaluation.getCurrentEvaluationStep().ActionNumber);
        }

        [Fact]
        public void EvaluateFailsOnAnyWrongStepAndKeepsItsFirstResult()
        {
            GuidedPracticalEvaluationDetails evaluation = Prepare("Click Start", "Click Save", "Click Close");
            evaluation.UpdateCurrentEvaluationStepDetails(0, 0, true);
            evaluation.SetNextEvaluationStep(2);
            evaluation.UpdateCurrentEvaluationStepDetails(2, 0, true);

            evaluation.Evaluate();
            evaluation.guidedPracticalStepDetails[1].isCorrect = true;
            evaluation.Evaluate();

            Assert.False(evaluation.isCorrect);
            string json = JsonConvert.SerializeObject(evaluation.guidedPracticalStepDetails[0]);
            Assert.Contains("\"ActionNumber\":1", json);
            Assert.DoesNotContain("Action\"", json);
            Assert.DoesNotContain("Hints", json);
        }
    }
}
