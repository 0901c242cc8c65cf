using System.Windows.Controls;

namespace BravoLio.View
{
    /// <summary>
    /// The progress bar of DownloadTestServiceDialog, set through MaxRange and Progress.
    /// </summary>
    public class DownloadTestServiceDialogProgress : ProgressBar
    {
        public double MaxRange
        {
            get { return Maximum; }
            set { Maximum = value; }
        }

        public double Progress
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
