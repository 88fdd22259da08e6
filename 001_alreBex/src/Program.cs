using System;
using System.Windows.Forms;

namespace alreBex
{
    static class Program
    {

        [STAThread]
        static void Main()
        {

            using (Form1 frm1 = new Form1())
            {
                frm1.ShowDialog();
            }
        }
    }
}
