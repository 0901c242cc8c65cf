/*
 * Polls a service on a fixed timer and raises ConnectionAliveDidFail after a run of consecutive
 * failed checks. Each tick calls CheckConnection, which GETs the base URL plus "ServiceVersion"
 * with a 30-second timeout. A non-empty response body resets the shared failure counter, while an
 * empty body or any exception increments it. The counter is guarded by locking on this instance,
 * because timer ticks and public callers can run on different threads. ServiceAliveEnable must be
 * called to start polling.
 */
using Common;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;

namespace Common.Net
{
  public class ServiceAlive
  {
    // **************************************************************
    // **
    // **                    CONSTANTS
    // **************************************************************

    protected const int INTERVAL_TIMER_MILLIS = 120000;
    protected const int TIMEOUT_REQUEST_SECONDS = 30;
    /// <summary>
    /// The comparison is strict, so the event fires on the 15th consecutive failure; at one check
    /// per 2 minutes that is about 30 minutes.
    /// </summary>
    private const int MaxFailCnt = 14;
    
    // **************************************************************
    // **
    // **                    Properties
    // **************************************************************
    public event EventHandler<EventArgs> ConnectionAliveDidFail;

    // **************************************************************
    // **
    // **                    Members
    // **************************************************************

    Timer checkTimer;
    int failCnt;
    string requestServiceUrl;

    // **************************************************************
    // **
    // **                    Constructors
    // **************************************************************

    public ServiceAlive(string baseServiceUrl)
    {
      this.failCnt = 0;

      this.checkTimer = new Timer();
      this.checkTimer.Interval = ServiceAlive.INTERVAL_TIMER_MILLIS;
      this.checkTimer.Elapsed += new ElapsedEventHandler(TickEventHandler);

      // Plain concatenation, so the base URL must already end with a path separator.
      this.requestServiceUrl = baseServiceUrl + "ServiceVersion";
    }

    // **************************************************************
    // **
    // **                    Public Methods
    // **************************************************************

    public void ServiceAliveEnable()
    {
      lock (this) {
        // Clears failures counted before a previous disable, so a restart begins a fresh run.
        this.failCnt = 0;
      }

      this.checkTimer.Enabled = true;
    }

    public void ServiceAliveDisable()
    {
      this.checkTimer.Enabled = false;
    }

    // **************************************************************
    // **
    // **                    Private Methods
    // **************************************************************

    private void TickEventHandler(object sender, EventArgs e)
    {
      // The returned task is not awaited; CheckConnection catches its own request errors.
      CheckConnection();
    }

    private void IncrementFailedConnection() {
      bool shouldError = false;
      lock (this) {
        this.failCnt++;
        // For example, failCnt goes from 14 to 15, 14 < 15 is true, and the count returns to 0 so
        // the next alert needs another 15 failures.
        shouldError = ServiceAlive.MaxFailCnt < this.failCnt;
        if (shouldError) {
          this.failCnt = 0;
        }
      }

      // Raised after the lock is released, so handlers never run while holding it.
      if (shouldError) {
        this.ConnectionAliveDidFail.SafeInvoke(this, EventArgs.Empty);
      }
    }

    private void ResetFailCount() {
      lock (this) {
        this.failCnt = 0;
      }
    }

    public async Task<String> CheckConnection()
    {
      string contentString = null;
      // This is outside the try, so a malformed URL faults the returned task instead of counting
      // as a failure.
      Uri newUri = new Uri(this.requestServiceUrl, UriKind.Absolute);
      HttpClient getClient = new HttpClient();
      getClient.Timeout = TimeSpan.FromSeconds(TIMEOUT_REQUEST_SECONDS);
      try
      {
        HttpResponseMessage response = await getClient.GetAsync(newUri);
        contentString = await response.Content.ReadAsStringAsync();

        // Any non-empty body counts as alive; the HTTP status code is not checked.
        if ((contentString != null) && (contentString != ""))
        {
          ResetFailCount();
        }
        else {
          IncrementFailedConnection();
        }
      }
      catch (HttpRequestException httpEx)
      {
        IncrementFailedConnection();
        contentString = null;
        Logger.LogException(httpEx, null);
      }
      catch (Exception ex) {
        IncrementFailedConnection();
        contentString = null;
        Logger.LogException(ex, null);
      }

      return contentString;
    }
  }
}
