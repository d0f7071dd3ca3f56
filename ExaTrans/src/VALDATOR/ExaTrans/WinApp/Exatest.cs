/*
 * On load, the form hides itself and starts a second thread that shows a splash screen. That
 * thread pumps messages until the shared splashDone flag is set. Meanwhile the load handler sleeps
 * ten seconds, then sets the flag, and the splash thread closes and disposes the screen.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using MetroFramework.Forms;
using MetroFramework.Controls;
using System.Resources;
using VALDATOR.ExaTrans.WinApp.Common;

namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTest : MetroForm
    {
        private SplashScreen splashScreen;
        private bool splashDone;

        public ExaTest()
        {
            InitializeComponent();
        }
        private void ExaTest_Load(object sender, EventArgs e)
        {
            Hide();
            splashScreen = new SplashScreen();
            Thread splashThread = new Thread(new ThreadStart(ShowSplashScreen));
            splashThread.Start();
            LoadStudy();
        }
        private void LoadStudy()
        {
            // This blocks the thread running the Load handler for 10,000 ms. The splash loop can
            // only end after this call sets splashDone.
            Thread.Sleep(10000);
            splashDone = true;
        }
        private void ShowSplashScreen()
        {
            splashScreen.Show();
            // Application.DoEvents keeps the splash window on this thread painting and responsive
            // while the loop waits for the flag.
            while (!splashDone)
            {
                Application.DoEvents();
            }
            splashScreen.Close();
            splashScreen.Dispose();
        }

        private void ExaTest_Layout(object sender, LayoutEventArgs e)
        {
            
        }
    }
}
