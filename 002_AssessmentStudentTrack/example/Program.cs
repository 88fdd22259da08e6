/*
 * Example of the library: evaluates a three-step guided practical and prints the result and the
 * step records as JSON, then opens a document through the Word interfaces and saves it under a
 * new name. Usage: AssessmentStudentTrack.Example.exe <document> <saveAsPath>
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;

namespace AssessmentStudentTrack
{
    static class Program
    {
        static void Main(string[] args)
        {
            QuestionDetails question = new QuestionDetails();
            question.modelAnswerStep = new List<FileData>
            {
                new FileData { ActionNumber = 1, Description = "Open Notepad", Action = "LeftClick", ProgramName = "notepad" },
                new FileData { ActionNumber = 2, Description = "User typed Hello", Action = "Type", ProgramName = "notepad" },
                new FileData { ActionNumber = 3, Description = "Save the file", Action = "LeftClick", ProgramName = "notepad" }
            };

            GuidedPracticalEvaluationDetails evaluation = new GuidedPracticalEvaluationDetails();
            evaluation.PrepareEvaluationDetails(question.modelAnswerStep);
            for (int index = 0; index < question.modelAnswerStep.Count; index++)
            {
                GuidedPracticalStepDetails step = evaluation.getCurrentEvaluationStep();
                Console.WriteLine("Step " + step.ActionNumber + ": " + (step.Action ?? "input " + step.KBInput));
                evaluation.UpdateCurrentEvaluationStepDetails(index, index == 1 ? 2 : 0, true);
                evaluation.SetNextEvaluationStep(index + 1);
            }
            evaluation.Evaluate();
            Console.WriteLine("Passed: " + evaluation.isCorrect);
            Console.WriteLine(JsonConvert.SerializeObject(evaluation.guidedPracticalStepDetails));

            _Application word = new WordStandIn.Application();
            object fileName = args[0];
            object saveAsName = args[1];
            object missing = Missing.Value;
            Document document = word.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            document.Activate();
            document.SaveAs(ref saveAsName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            word.Visible = false;
            Console.WriteLine(word.Name + " saved " + document.Name + ", visible: " + word.Visible);
            word.Quit(ref missing, ref missing, ref missing);
        }
    }
}
