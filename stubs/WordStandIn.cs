/*
 * Stand-in for the word processor's COM server, which this machine lacks. It implements the
 * _Application, Documents and Document interfaces in managed code: Open reads the file it is
 * given and SaveAs writes those bytes under the new name, or back in place. It lays out, shows
 * and converts nothing; Visible is only kept, and FileFormat and the other optional arguments
 * are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Word;

namespace WordStandIn
{
    public class Application : _Application
    {
        private readonly OpenDocuments documents = new OpenDocuments();

        public string Name { get { return "Word stand-in"; } }

        public Documents Documents { get { return documents; } }

        public bool Visible { get; set; }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            documents.Close();
        }
    }

    public class OpenDocuments : Documents
    {
        private readonly List<Document> opened = new List<Document>();

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            Document document = new FileDocument((string)FileName);
            opened.Add(document);
            return document;
        }

        public IEnumerator GetEnumerator()
        {
            return opened.GetEnumerator();
        }

        internal void Close()
        {
            opened.Clear();
        }
    }

    public class FileDocument : Document
    {
        private string path;
        private readonly byte[] content;

        public FileDocument(string path)
        {
            this.path = path;
            content = File.ReadAllBytes(path);
        }

        public string Name { get { return Path.GetFileName(path); } }

        // There is no window to bring forward.
        public void Activate()
        {
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            if (FileName is string)
                path = (string)FileName;
            File.WriteAllBytes(path, content);
        }
    }
}
