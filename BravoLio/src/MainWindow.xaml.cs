/*
 * Hosts the application's main window, which is dragged by its header through Win32 messages and
 * forwards key presses to its data context when that context implements IKeyEventArgsHandler. When
 * the data context is set, IsAutoTimerStarted is bound one-way to
 * SelectedContent.StartAutoSplashTimer. Turning it on arms a 20-second DispatcherTimer whose tick
 * fades in DriverDownloadButton, and turning it off stops the timer and hides the button.
 * CheckLatestTestService compares a version file on the configured FTP server with the installed
 * version read from the registry uninstall entries. When the installed version is older or absent,
 * it downloads an MSI asynchronously behind a modal progress dialog, and Completed replaces that
 * dialog with a success or error dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using BravoLio.Bridge.Interfaces;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Common.Messaging;
using System.ServiceProcess;
using System.Linq;
using System.Security.Principal;
using System.Security.AccessControl;
using System.IO;
using BravoLio.View;
using Microsoft.Win32;
using BravoLio.Model;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.ComponentModel;

namespace BravoLio {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window {
		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();

		/// <summary>
		/// Sending WM_NCLBUTTONDOWN with the HT_CAPTION hit-test code makes Windows treat the click
		/// as a press on the title bar, so Windows runs its own window-move loop.
		/// </summary>
		private const Int32 WM_NCLBUTTONDOWN = 0xA1;
		private const Int32 HT_CAPTION = 0x2;

		// Using a DependencyProperty as the backing store for IsAutoTimerStarted.  This enables animation, styling, binding, etc...
		public static DependencyProperty IsAutoTimerStartedProperty = DependencyProperty.Register(
			"IsAutoTimerStarted", typeof(bool), typeof(MainWindow), 
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnIsAutoTimerStartedChanged));

		/// <summary>
		/// Driven by the one-way binding created in MainWindow_DataContextChanged; a local SetValue
		/// would replace that binding.
		/// </summary>
		public bool IsAutoTimerStarted {
			get { return (bool)GetValue(IsAutoTimerStartedProperty); }
			set { SetValue(IsAutoTimerStartedProperty, value); }
		}

		/// <summary>
		/// WPF calls this only when the value actually changes, so a repeated true does not restart
		/// the timer: true arms it through CheckStartTimer, false stops it and hides the button
		/// through CheckEndTimer.
		/// </summary>
		private static void OnIsAutoTimerStartedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			MainWindow main = (MainWindow)d;
			if (main.IsAutoTimerStarted) {
				main.CheckStartTimer();
			} else {
				main.CheckEndTimer();
			}
		}

		/// <summary>
		/// Created once in the constructor and reused for every download attempt, with this window
		/// set as Owner before each display.
		/// </summary>
		private DownloadTestServiceDialog downloadDialog;
		private ServiceDownloadComplete downloadCompleteDialog;
		private TestServiceDownloadError downloadErrorDialog;
		private TestServiceCommonError commonErrorDialog;

		protected DispatcherTimer mTimer;

		/// <summary>
		/// Null when the data context is null or does not implement IKeyEventArgsHandler;
		/// Window_KeyDown then ignores keys.
		/// </summary>
		private IKeyEventArgsHandler keyHandler;

		/// <summary>
		/// Static, so every MainWindow shares it. IsNetworkLikelyAvailable sets it to true, and
		/// only the NetworkAvailabilityChanged handler ever sets it back to false.
		/// </summary>
		private static bool networkIsAvailable = false;
		private bool isMinimized = false;

		public bool IsMinimized {
			get {
				return isMinimized;
			}
			set {
				if (value != isMinimized) {
					isMinimized = value;
				}
			}
		}
		private BackgroundWorker bw = new BackgroundWorker();
		/// <summary>
		/// Shared by the version check and the MSI download on the installed path; its Credentials
		/// are reassigned on each CheckLatestTestService call.
		/// </summary>
		private WebClient ftpClient = new WebClient();
		/// <summary>
		/// Handlers are attached before InitializeComponent and DataContext is assigned last, so
		/// DataContextChanged fires here and sets up keyHandler and the IsAutoTimerStarted binding.
		/// </summary>
		public MainWindow() {
			DataContextChanged += MainWindow_DataContextChanged;
			Loaded += MainWindow_Loaded;
			Unloaded += MainWindow_Unloaded;
			InitializeComponent();
			
			// Background priority delays ticks behind input and rendering work; mTimer_Tick
			// disables the timer on every tick, so it acts as a one-shot 20-second delay.
			mTimer = new DispatcherTimer(DispatcherPriority.Background);
			mTimer.Interval = TimeSpan.FromSeconds(20);
			mTimer.Tick += mTimer_Tick;
			downloadDialog = new DownloadTestServiceDialog(this);
			downloadCompleteDialog = new ServiceDownloadComplete(this);
			downloadErrorDialog = new TestServiceDownloadError(this);
			commonErrorDialog = new TestServiceCommonError(this);
			DataContext = ViewModel.RootViewModel.Current;
		}

		/// <summary>
		/// A null context clears only keyHandler and leaves any earlier binding in place.
		/// </summary>
		private void MainWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			if (e.NewValue != null) {
				keyHandler = e.NewValue as IKeyEventArgsHandler;
				Binding binding = new Binding();
				binding.Source = e.NewValue;
				binding.Path = new PropertyPath("SelectedContent.StartAutoSplashTimer");
				binding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(this, MainWindow.IsAutoTimerStartedProperty, binding);
			} else {
				keyHandler = null;
			}
		}

		/// <summary>
		/// Any sender other than MinimizeButton or CloseButton toggles between Maximized and
		/// Normal; CloseButton shuts down the whole application with exit code 0.
		/// </summary>
		private void Button_MouseDown(object sender, MouseButtonEventArgs e) {
			if (sender == MinimizeButton) {
				WindowState = WindowState.Minimized;
			} else if (sender == CloseButton){
				System.Windows.Application.Current.Shutdown(0);
			} else {
				if (this.WindowState == WindowState.Maximized) {
					WindowState = WindowState.Normal;
				} else { 
					WindowState = WindowState.Maximized;
				}
			}
		}

		private void Header_MouseDown(object sender, MouseButtonEventArgs e) {
			if (e.LeftButton != MouseButtonState.Pressed) return;
			// Mouse capture is released first so that the posted title-bar press can begin the
			// move.
			ReleaseCapture();
			SendMessage(new WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
		}

		/// <summary>
		/// Announces APP_CLOSING through the default messenger, if one exists; the close is never
		/// cancelled here.
		/// </summary>
		public void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			Messenger messenger = Messenger.DefaultMessenger;
			if (messenger != null) {
				messenger.Publish("APP_CLOSING", null, true);
			}
		}

		private void Window_KeyDown(object sender, KeyEventArgs e) {
			if (keyHandler != null) {
				keyHandler.HandleKeyEventArgs(sender, e);
			}
		}

		private void MainWindow_Unloaded(object sender, RoutedEventArgs e) {
			CheckEndTimer();
		}

		private void MainWindow_Loaded(object sender, RoutedEventArgs e) {
			// Created up front because both download paths write the MSI into this directory.
			string dir = @"C:\ProgramData\SelriMex\Downloads\";
			if (!Directory.Exists(dir)) {
				Directory.CreateDirectory(dir);
			}
			if (IsMinimized) {
				WindowState = WindowState.Normal;
			} else {
				WindowState = WindowState.Normal;
			}
			// If the bound value is already true at load, the timer is armed and the window starts
			// minimized.
			if (IsAutoTimerStarted) {
				CheckStartTimer();
				this.WindowState = WindowState.Minimized;
			}
			
		}

		/// <summary>
		/// Exceptions from the installed-path branch, such as Version.Parse on malformed text or a
		/// failed DownloadData, are not caught here and reach the caller; only the not-installed
		/// branch catches them and shows the error dialog.
		/// </summary>
		protected void CheckLatestTestService() {			
			string tsPath = @"C:\Program Files (x86)\SelriMex\Production Tools Test Service\PTTestServiceUIHidden.exe";
			if (System.IO.File.Exists(tsPath)) {
				ftpClient.Credentials = new NetworkCredential(BuildConfig.PrimaryFTPSettings.UserName, "<ftp-password>");
				string remoteTestServiceVersionFilePath = BuildConfig.PrimaryFTPSettings.Uri + "ReleaseTestServiceVersion.txt";
				if (this.IsNetworkLikelyAvailable()) {
					byte[] versionbytes = ftpClient.DownloadData(remoteTestServiceVersionFilePath);
					string recentVersion = ASCIIEncoding.UTF8.GetString(versionbytes);
					Version remoteTestServiceVersion = Version.Parse(recentVersion);
					Version localTestServiceVersion = null;
					RegistryKey localKey = Registry.LocalMachine;
					string uninstallKeyPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
					RegistryKey uninstallKey = localKey.OpenSubKey(uninstallKeyPath);
					string[] subkeyNames = uninstallKey.GetSubKeyNames();
					// Scans every uninstall entry; if several entries match the display name, the
					// last one's DisplayVersion wins.
					foreach (string subkeyName in subkeyNames) {
						var programKey = localKey.OpenSubKey(uninstallKeyPath + "\\" + subkeyName);
						var programName = (string)programKey.GetValue("DisplayName");
						if (programName == "Production Test Service") {
							localTestServiceVersion = Version.Parse((string)programKey.GetValue("DisplayVersion"));
						}
					}
					// Example: installed 1.2.0 and remote 1.3.0 starts a download, equal versions
					// show nothing, and a missing entry (null) always downloads.
					if (localTestServiceVersion == null || localTestServiceVersion < remoteTestServiceVersion) {
						if (this.IsNetworkLikelyAvailable()) {
							ftpClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
							ftpClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FTPDownloadProgressChanged);
							ftpClient.DownloadFileAsync(new Uri(BuildConfig.PrimaryFTPSettings.Uri + "ReleaseTestService.msi"), @"C:\ProgramData\SelriMex\Downloads\ReleaseTestService.msi");
							// ShowDialog blocks until Completed closes the dialog, so the window
							// stays disabled for the whole download while progress events update
							// the dialog.
							Dispatcher.Invoke(new Action(() =>
							{
								downloadDialog.Owner = this;
								this.IsEnabled = false;
								downloadDialog.ShowDialog();
								this.IsEnabled = true;
							}));
						} else {
							// Show is modeless and returns at once, so the window is re-enabled
							// immediately.
							Dispatcher.Invoke(new Action(() =>
							{
								downloadErrorDialog.Owner = this;
								this.IsEnabled = false;
								downloadErrorDialog.Show();
								this.IsEnabled = true;
							}));
						}
					}
				} else {
					Dispatcher.Invoke(new Action(() =>
					{
						commonErrorDialog.Owner = this;
						this.IsEnabled = false;
						commonErrorDialog.Show();
						this.IsEnabled = true;
					}));
				}
			} else {
				// The FTP GetFileSize request runs first, so a missing file or refused login
				// throws into the catch and shows the error dialog before any download starts.
				try {
					var client = new WebClient();
					client.Credentials = new NetworkCredential(BuildConfig.PrimaryFTPSettings.UserName, "<ftp-password>");
					if (this.IsNetworkLikelyAvailable()) {
						var request = (FtpWebRequest)WebRequest.Create(BuildConfig.PrimaryFTPSettings.Uri + "ReleaseTestService.msi");
						request.Credentials = new NetworkCredential(BuildConfig.PrimaryFTPSettings.UserName, "<ftp-password>");
						request.Method = WebRequestMethods.Ftp.GetFileSize;
						FtpWebResponse response = (FtpWebResponse)request.GetResponse();
						client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
						client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(FTPDownloadProgressChanged);
						client.DownloadFileAsync(new Uri(BuildConfig.PrimaryFTPSettings.Uri + "ReleaseTestService.msi"), @"C:\ProgramData\SelriMex\Downloads\ReleaseTestService.msi");
						Dispatcher.Invoke(new Action(() =>
						{
							downloadDialog.Owner = this;
							this.IsEnabled = false;
							downloadDialog.ShowDialog();
							this.IsEnabled = true;
						}));
					} else {
						Dispatcher.Invoke(new Action(() =>
						{
							downloadErrorDialog.Owner = this;
							this.IsEnabled = false;
							downloadErrorDialog.Show();
							this.IsEnabled = true;
						}));
					}
				} catch (Exception) {
					Dispatcher.Invoke(new Action(() =>
					{
						downloadErrorDialog.Owner = this;
						this.IsEnabled = false;
						downloadErrorDialog.Show();
						this.IsEnabled = true;
					}));
				}
			}
		}

		/// <summary>
		/// The running opacity animation is removed and the local value cleared before Opacity is
		/// set to 0, so the next fade-in starts from fully transparent.
		/// </summary>
		protected void CheckEndTimer() {
			if (this.mTimer.IsEnabled) {
				this.mTimer.IsEnabled = false;
			}

			this.DriverDownloadButton.Visibility = Visibility.Hidden;
			this.DriverDownloadButton.BeginAnimation(Button.OpacityProperty, null);
			this.DriverDownloadButton.ClearValue(Button.OpacityProperty);
			this.DriverDownloadButton.Opacity = 0;
		}

		/// <summary>
		/// Toggling the timer off and on restarts its interval, so the 20 seconds count from this
		/// call; the timer is not armed while the button is already visible.
		/// </summary>
		protected void CheckStartTimer() {
			if (this.mTimer.IsEnabled) {
				this.mTimer.IsEnabled = false;
			}

			if (this.DriverDownloadButton.Visibility != Visibility.Visible) {
				this.mTimer.IsEnabled = true;
			}
		}

		/// <summary>
		/// The timer is disabled before the fade, so each arming shows the button once.
		/// </summary>
		protected void mTimer_Tick(object sender, EventArgs e) {
			mTimer.IsEnabled= false;
			FadeInButton();
		}

		private void FadeInButton() {
			this.DriverDownloadButton.Visibility = Visibility.Visible;
			// Fades opacity from 0 to 1 over 0.24 seconds with a sine ease-out; the completion
			// handler does nothing.
			this.DriverDownloadButton.BeginAnimation(Button.OpacityProperty, CreateAnimation(0, 1, new SineEase { EasingMode = EasingMode.EaseOut },
				(s, e) => {
				}));
		}

		private AnimationTimeline CreateAnimation(double from, double to,
			IEasingFunction ease, EventHandler whenDone = null) {
			var duration = new Duration(TimeSpan.FromSeconds(0.24));
			var anim = new DoubleAnimation(from, to, duration) { EasingFunction = ease };
			if (whenDone != null)
				anim.Completed += whenDone;
			// Completed is attached before Freeze because a frozen animation can no longer be
			// modified.
			anim.Freeze();
			return anim;
		}

		/// <summary>
		/// The progress value is the bytes received divided by 100, using integer division, against
		/// a fixed maximum of 89579; for example, 4,000,000 bytes gives 40000.
		/// </summary>
		private void FTPDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
			downloadDialog.progress.MaxRange = 89579;
			downloadDialog.progress.Progress = e.BytesReceived/100;
		}

		/// <summary>
		/// A cancellation only shows a message box. An error or success closes downloadDialog,
		/// which ends its blocking ShowDialog in CheckLatestTestService before the result dialog
		/// appears.
		/// </summary>
		private void Completed(object sender, AsyncCompletedEventArgs e) {
			if (e.Cancelled) {
				System.Windows.MessageBox.Show("Download has been canceled.");
			} else if (e.Error != null) {
				Dispatcher.Invoke(new Action(() =>
				{
					downloadDialog.Close();
					downloadErrorDialog.Owner = this;
					this.IsEnabled = false;
					downloadErrorDialog.Show();
					this.IsEnabled = true;
				}));
			} else {
				Dispatcher.Invoke(new Action(() =>
				{
					downloadDialog.Close();
					downloadCompleteDialog.Owner = this;
					this.IsEnabled = false;
					downloadCompleteDialog.Show();
					this.IsEnabled = true;
				}));
			}
		}

		/// <summary>
		/// Returns true if any non-loopback, non-tunnel interface is up; otherwise returns the
		/// shared cached value, which may still be true from an earlier call.
		/// </summary>
		public bool IsNetworkLikelyAvailable() {
			NetworkInterface[] networkinterfaces = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface nic in networkinterfaces) {
				if ((nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel) &&
					nic.OperationalStatus == OperationalStatus.Up) {
					networkIsAvailable = true;
				}
			}
			NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);

			return networkIsAvailable;

		}
		private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e) {

			networkIsAvailable = e.IsAvailable;
		}
	}
}
