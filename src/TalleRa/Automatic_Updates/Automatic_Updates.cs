/*
 * Checks an FTP server for a newer version of the running program, fetches its revision notes, and
 * downloads an updater and a list of setup files before starting the updater. Every transfer goes
 * through getFileWebClient, which asks the server for the file size and then starts an
 * asynchronous WebClient download guarded by a 2-second inactivity timer. When a download
 * finishes, webClient_DownloadFileCompleted reads the shared state field to pick the next step:
 * parse the version file, read the revision log, or start the next setup file.
 * checkifUpdateIsAvailable must report an update before startUpdate does anything, and
 * installUpdate expects the downloaded files to be in place. Results reach callers through
 * eUpdateEvent or, when it has no subscribers, through eUpdateMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Net;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;



namespace TalleRa.Automatic_Updates
{
    /// <summary>
    /// All transfers share one WebClient, one timer and the state field, and getFileWebClient waits
    /// for the client to be idle, so downloads run one after another.
    /// </summary>
    public class Automatic_Updates
    {
        //communicationStates
        public const int TIMEOUT = -1;
        /// <summary>
        /// These values travel as communicationState in the events; VERSION_READED and the private
        /// DEFAULT are both 0 but belong to different fields.
        /// </summary>
        public const int VERSION_READED = 0;
        public const int STATUS_INFO = 1;
        public const int PROGRESS_INFO = 2;
        public const int REVISIONS_LOG_DOWNLOADED = 3;
        public const int DOWNLOAD_COMPLETE = 4;
        /// <summary>
        /// Raised only through eUpdateMessage, never through eUpdateEvent.
        /// </summary>
        public const int UPDATE_AVAILABLE = 5;

        //attributes
        private string ftp_adress = "ftp://updates.example/public/software/";
        /// <summary>
        /// Matched as a substring against each line of the version file in doSchedulerCheckUpdates.
        /// </summary>
        private string ProgrammName = "";
        /// <summary>
        /// Server subfolder for the revision log and the setup files, with "/" appended on use; the
        /// version file and the updater come from the server root instead.
        /// </summary>
        private string ProgrammDirectory = "";
        private string RevisionslogName = "";
        /// <summary>
        /// Replaced in the constructor by a fixed file name, which is also the local name the
        /// download is saved under.
        /// </summary>
        private string f_Version = "";
        /// <summary>
        /// Updater file: downloaded first by startUpdate and later started from the local folder by
        /// installUpdate.
        /// </summary>
        private string f_eUpdater = "";
        /// <summary>
        /// Downloaded in array order by downloadFiles; installUpdate passes entry 1 to the updater,
        /// so installing needs at least two entries.
        /// </summary>
        private string[] f_setup = { "" };
        /// <summary>
        /// Index of the next f_setup entry; downloadFiles raises it right after starting a
        /// download, so it equals f_setup.Length once the last file has started.
        /// </summary>
        private int f_position = 0;
        /// <summary>
        /// Folder of the executing assembly, ending in a separator; every download is saved here
        /// and read back from here.
        /// </summary>
        private string path;
        private Assembly ass;
        private List<string> revisionsLog;
        private WebClient webClient;
        private string programmTitle;
        private string productCode = "";
        /// <summary>
        /// Result of the last checkifUpdateIsAvailable call; startUpdate does nothing while it is
        /// false.
        /// </summary>
        private bool localisUpdate;
        /// <summary>
        /// Until a version line is read this equals serverUnkown, which checkifUpdateIsAvailable
        /// treats as no server version.
        /// </summary>
        private string serverVersion = "unkown";
        private string serverUnkown = "unkown";
        /// <summary>
        /// Length from the FTP SIZE reply for the current file; sent as data2 with each
        /// PROGRESS_INFO event.
        /// </summary>
        private long fileLength;
        /// <summary>
        /// Polled every second by checkforUpdate; clearing it ends the background loop.
        /// </summary>
        private bool doCheckForUpdates;
        /// <summary>
        /// Caller-supplied texts: message1 on timeout, message2 as the log when the revision file
        /// can't be read, message3 before each setup file, message4 after the last one, message5 on
        /// a failed transfer.
        /// </summary>
        private string message1 = "";
        private string message2 = "";
        private string message3 = "";
        private string message4 = "";
        private string message5 = "";
        private string unknown = "";
        // DEFAULT means nothing to do
        private const int DEFAULT = 0;
        // CHECKUPDATES make a versioncheck
        private const int CHECKUPDATES = 1;
        // UPDATEPROGRAMM download and install new programm version
        private const int UPDATEPROGRAMM = 2;
        // LOADREVISIONSLOG
        private const int LOADREVISIONSLOG = 3;
        //status
        private int state;
        /// <summary>
        /// Restarted by every progress event, so it elapses only after 2 s without progress and
        /// then cancels the transfer.
        /// </summary>
        private System.Timers.Timer tiTimout;
        private Thread updateThread;

        /// <summary>
        /// The meaning of data1 and data2 depends on communicationState: STATUS_INFO carries text
        /// in data1, PROGRESS_INFO carries the progress args and the boxed fileLength, and
        /// DOWNLOAD_COMPLETE carries a fixed string.
        /// </summary>
        public delegate void eAutomatic_Updates(object sender, int communicationState, object data1, object data2);
        public event eAutomatic_Updates eUpdateEvent;
        public delegate void eUpdateAvailable(object sender, int communicationState);
        /// <summary>
        /// Raised only when eUpdateEvent has no subscribers; doSchedulerCheckUpdates then compares
        /// the versions itself.
        /// </summary>
        public event eUpdateAvailable eUpdateMessage;      

        /// <summary>
        /// Stores the settings, wires the client and the timer, and then starts a first version
        /// check; that check's FTP SIZE request runs synchronously here and can block for up to its
        /// 1500 ms timeout.
        /// </summary>
        public Automatic_Updates(String programmTitle,
                                 String message1,
                                 String message2,
                                 String message3,
                                 String message4,
                                 String message5,
                                 String revisionsfile,
                                 String updater,
                                 String programName,
                                 String programFolder,
                                 String ftpAdress,
                                 String[] downloadFiles,
                                 String productCode,
                                 String unknown)
        {
            this.ftp_adress = ftpAdress;
            ProgrammName = programName;
            ProgrammDirectory = programFolder;
            RevisionslogName = revisionsfile;
            f_Version = "versions_info.txt";
            f_eUpdater = updater;
            f_setup = downloadFiles;
            this.programmTitle = programmTitle;            
            state = DEFAULT;
            ass = Assembly.GetExecutingAssembly();
            webClient = new WebClient();
            // A null proxy makes the client connect directly instead of going through the system
            // proxy settings.
            webClient.Proxy = null;
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
            webClient.Encoding = Encoding.UTF8;
            revisionsLog = new List<string>();
            path = Assembly.GetExecutingAssembly().Location;
            // Removing the module file name leaves the folder with its trailing separator, e.g.
            // C:\Tools\Tool.exe becomes C:\Tools\.
            path = path.Replace(Assembly.GetExecutingAssembly().ManifestModule.Name, "");
            tiTimout = new System.Timers.Timer(2000);
            tiTimout.Elapsed += new ElapsedEventHandler(tiTimout_Elapsed);
            doCheckForUpdates = false;    

            this.message1 = message1;
            this.message2 = message2;
            this.message3 = message3;
            this.message4 = message4;
            this.message5 = message5;
            this.unknown = unknown;
            // Both start as the caller's unknown text, so serverVersion differs from serverUnkown
            // only after a version line has been read.
            serverVersion = this.unknown;
            serverUnkown = this.unknown;
            this.productCode = productCode;

            // The result of this first check arrives through the events once its download
            // completes.
            startSchedulerCheckUpdates();
        }

        // timeout tiTimout_Elapsed
        private void tiTimout_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps the timer from firing again; CancelAsync then raises
            // DownloadFileCompleted with Cancelled set, which resets state.
            tiTimout.Stop();
            webClient.CancelAsync();
            // Timeout
            if (eUpdateEvent != null)
            {
                // Keeps the index in range, since it equals f_setup.Length after the last setup
                // file has started.
                if (f_position < f_setup.Length)
                    eUpdateEvent(this, STATUS_INFO, message1 + " " + f_setup[f_position], null);
            }
        }
        
        /// <summary>
        /// download is complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void webClient_DownloadFileCompleted(Object sender, AsyncCompletedEventArgs e)
        {
            // Stopping the timer here keeps a late timeout from cancelling the next download. On
            // success the handler continues by state: UPDATEPROGRAMM goes to downloadFiles,
            // CHECKUPDATES reads the version file, LOADREVISIONSLOG reads the revision log, and
            // DEFAULT does nothing.
            tiTimout.Stop();

            // download cancelled or failed, stop the current sequence
            if (e.Cancelled || e.Error != null)
            {
                // Resetting state ends any chain of downloads; a timeout already sent message1, so
                // only a real error sends message5 here.
                state = DEFAULT;
                if (e.Error != null && eUpdateEvent != null)
                    eUpdateEvent(this, STATUS_INFO, message5, null);
                return;
            }

            // download programm, install download files
            if (state == UPDATEPROGRAMM)
                downloadFiles();
            // get connection and version information
            else if (state == CHECKUPDATES)
                doSchedulerCheckUpdates();
            // load revisions log
            else if (state == LOADREVISIONSLOG)
                doLoadRevisionsLog();
        }

        /// <summary>
        /// during download
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void webClient_DownloadProgressChanged(Object sender, DownloadProgressChangedEventArgs e)
        {
            // download is progressing, restart timeout
            tiTimout.Stop();
            tiTimout.Start();
            // Sends the progress args with the server-reported size, so a receiver can show
            // progress against that length.
            if (eUpdateEvent != null)
                eUpdateEvent(this, PROGRESS_INFO, e, fileLength);
        }
        /// <summary>
        /// get Version of programm running
        /// </summary>
        /// <returns>version of programm running</returns>
        public string getProgrammVersion()
        {
            // Version of the assembly containing this class, as four-part text such as 1.2.3.4.
            return ass.GetName().Version.ToString();
        }

        /// <summary>
        /// Version on the update server
        /// </summary>
        /// <returns>version on the update server</returns>
        public string getServerVersion()
        {
            return serverVersion;
        }

        public string getPath()
        {
            return path;
        }

        /// <summary>
        /// Check if online update
        /// </summary>
        /// <returns></returns>
        public bool checkifUpdateIsAvailable()
        {
            Boolean flag = false;

            // A parse failure lands in the empty catch and leaves the result false, for example
            // when serverVersion still holds the unknown text or has only one part.
            try
            {
                // convert version information server
                Version serVersion = new Version(serverVersion.Trim());
                // convert version information local
                Version verVersion = new Version(getProgrammVersion());
                // is install new version available
                if (!serverVersion.Equals(serverUnkown))
                {
                    if (verVersion > serVersion)
                    {
                        flag = false;
                    }
                    else if (verVersion < serVersion) // local lower version
                    {
                        flag = true;
                        // Sets state to LOADREVISIONSLOG, so every positive check is followed by a
                        // REVISIONS_LOG_DOWNLOADED event.
                        startloadRevisionsLog(); //load revisions_info.txt
                    }
                    else if (verVersion == serVersion)
                        flag = false;
                }
            }
            catch
            {
            }
            // startUpdate reads this flag.
            localisUpdate = flag;
            return flag;
        }

        public List<string> getRevisionsLog()
        {
            // doLoadRevisionsLog swaps in a new list rather than changing this one, so a list
            // already returned keeps its old lines.
            return revisionsLog;
        }
        /// <summary>
        /// start load revisions logfile from server to local dive
        /// </summary>
        private void startloadRevisionsLog()
        {
            // The file is saved under the same name in path and read back when the completion
            // handler sees this state.
            state = LOADREVISIONSLOG;
            getFileWebClient(ftp_adress,ProgrammDirectory + "/", RevisionslogName, path);
        }

        /// <summary>
        /// load the revisions_info_xx.txt file
        /// </summary>
        private void doLoadRevisionsLog()
        {
            // Cleared first so that the next completed download is not taken for a revision log.
            state = DEFAULT;
            List<String> newValues = new List<String>();
            StreamReader sr = null;
            try
            {
                // Each line becomes one entry, so an empty file gives an empty list.
                sr = File.OpenText(path + RevisionslogName);
                while (sr.Peek() >= 0)
                {
                    string Value = sr.ReadLine();
                        newValues.Add(Value);
                }
                sr.Close();
            }
            catch
            {
                if (sr != null)
                    sr.Close();
                // On a read failure the list holds the single line message2, so the receiver still
                // has text to show.
                newValues.Add(message2);
            }
            revisionsLog = newValues;
            if (eUpdateEvent != null)
                eUpdateEvent(this, REVISIONS_LOG_DOWNLOADED, null, null);
        }

        /// <summary>
        /// start version_info.txt download from server to local dive
        /// </summary>
        public void startSchedulerCheckUpdates()
        {
            // do not interrupt a running update download
            if (state == UPDATEPROGRAMM)
                return;
            state = CHECKUPDATES;
            // The version file comes from the server root (empty folder).
            getFileWebClient(ftp_adress, "", f_Version, path);
        }

        /// <summary>
        /// load version_info.txt from server to local dive
        /// </summary>
        public void doSchedulerCheckUpdates()
        {
            try
            {
                // Cleared before reading, so a failure below doesn't leave the check state behind.
                state = DEFAULT;
                StreamReader sr = File.OpenText(path + f_Version);
                while (sr.Peek() >= 0)
                {
                    String line = sr.ReadLine();
                    // Substring match: the name Tool matches both Tool=1.2 and ToolPro=3.0, and
                    // because reading continues, the last matching line sets serverVersion.
                    if (line.Contains(ProgrammName))
                    {
                        // The text between the first and second '=' becomes the version; a
                        // matching line without '=' throws, and the catch ends reading.
                        String[] verLine = line.Split('=');
                        serverVersion = verLine[1];
                        // With an eUpdateEvent subscriber, only VERSION_READED is sent and the
                        // comparison is left to the caller.
                        if (eUpdateEvent != null)
                        {
                            //for debugging
                            eUpdateEvent(this, VERSION_READED, null, null);
                        }
                        else if (eUpdateMessage != null)
                        {
                            if (checkifUpdateIsAvailable())
                                eUpdateMessage(this, UPDATE_AVAILABLE);
                        }
                    }
                }
                sr.Close();
            }
            catch
            {
                // all errors discard                       
            }
        }

        /// <summary>
        /// start update download programm (list f_setup)
        /// </summary>
        /// <returns>return if update available</returns>
        public bool startUpdate()
        {
            // update available ?
            if (localisUpdate)
            {
                // download files
                state = UPDATEPROGRAMM;
                // Each update run starts again at the first setup file.
                f_position = 0;
                // The updater is fetched from the server root; its completion reaches
                // downloadFiles through the UPDATEPROGRAMM state.
                getFileWebClient(ftp_adress, "", f_eUpdater, path);
            }
            return localisUpdate;
        }

        /// <summary>
        /// download all files in list f_setup
        /// </summary>
        private void downloadFiles()
        {
            // Each completion calls this again. With two entries: after the updater, entry 0
            // starts and f_position becomes 1; then entry 1 starts and it becomes 2; the next
            // completion finds 2 not below 2 and reports the end.
            if (f_position < f_setup.Length)
            {
                if (eUpdateEvent != null)
                    eUpdateEvent(this, STATUS_INFO, message3 + " \"" + f_setup[f_position] + "\"", null);
                getFileWebClient(ftp_adress, ProgrammDirectory + "/", f_setup[f_position], path);
                f_position++;
            }
            else
            {
                state = DEFAULT;
                if (eUpdateEvent != null)
                {
                    eUpdateEvent(this, STATUS_INFO, message4, null);
                    // DOWNLOAD_COMPLETE carries the fixed text "test" as data1.
                    eUpdateEvent(this, DOWNLOAD_COMPLETE, "test", null);
                }
            }
        }

        /// <summary>
        /// update programm install
        /// </summary>
        /// <param name="assemblyname">actual programm version number</param>
        public void installUpdate(String assemblyname)
        {
            String title = programmTitle;
            String version = serverVersion;
            // Entry 1 from the local folder is the file handed to the updater; with fewer than two
            // entries this line throws.
            String fileUpdate = path + f_setup[1];

            Process process1 = new Process();
            process1.StartInfo.FileName = path + f_eUpdater;

            // Each value is escaped and then wrapped in quotes, giving five arguments in this
            // order: assembly name, title, product code, server version and file path. A title My
            // "Tool" is passed as "My \"Tool\"".
            process1.StartInfo.Arguments = "\"" + quoteArgument(assemblyname) +
                                           "\" \"" + quoteArgument(title) +
                                           "\" \"" + quoteArgument(productCode) +
                                           "\" \"" + quoteArgument(version) +
                                           "\" \"" + quoteArgument(fileUpdate) + "\"";
            // Start returns without waiting for the updater to exit.
            process1.Start();
        }

        /// <summary>
        /// escapes a value for use inside a quoted command line argument
        /// </summary>
        /// <param name="value">argument value</param>
        /// <returns>escaped value</returns>
        private static string quoteArgument(String value)
        {
            // A null value becomes an empty quoted argument.
            if (value == null)
                return "";
            StringBuilder sb = new StringBuilder();
            // Counts the backslashes just written, because their meaning changes when a quote
            // follows.
            int backslashes = 0;
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    sb.Append(ch);
                }
                else if (ch == '"')
                {
                    // Before a quote, the backslash run is doubled and one more is added so the
                    // quote stays literal: a\"b becomes a\\\"b, which parses back as a\"b.
                    sb.Append('\\', backslashes + 1);
                    sb.Append(ch);
                    backslashes = 0;
                }
                else
                {
                    backslashes = 0;
                    sb.Append(ch);
                }
            }
            // Trailing backslashes are doubled because the closing quote added by installUpdate
            // follows them: C:\dir\ becomes C:\dir\\ and parses back as C:\dir\.
            sb.Append('\\', backslashes);
            return sb.ToString();
        }

        /// <summary>
        /// webclient for downloads
        /// </summary>
        /// <param name="serverAdress">ftp adress</param>
        /// <param name="folder">folder on ftp server</param>
        /// <param name="fileName">file name server</param>
        /// <param name="localPath">local dive path without the file</param>
        private void getFileWebClient(String serverAdress, String folder, String fileName, String localPath)
        {
            // On any failure no download starts, so no completion event arrives and the caller's
            // state stays as set; only message5 is reported.
            try
            {
                // Get the size of the file
                System.Net.FtpWebRequest request = WebRequest.Create(serverAdress + folder + fileName) as System.Net.FtpWebRequest;
                // The URL is built by plain concatenation, so serverAdress must end in "/", as in
                // ftp_adress + "Prog/" + "file.txt".
                request.Credentials = new System.Net.NetworkCredential("anonymous", "anonymous");
                request.UsePassive = true;
                request.Proxy = null;
                // SIZE only asks for the length, so a missing file fails here before any download
                // begins.
                request.Method = "SIZE";
                request.Timeout = 1500;
                System.Net.FtpWebResponse response = request.GetResponse() as System.Net.FtpWebResponse;
                fileLength = response.ContentLength;
                response.Close();       

                // methods can always asnyc run
                while (webClient.IsBusy)
                {
                    // Blocks the calling thread in 100 ms steps until the shared client finishes
                    // its previous transfer.
                    Thread.Sleep(100);
                }

                // start download
                System.Uri url = new Uri(serverAdress + folder + fileName);
                // The file is saved as localPath plus the same name, and the timer then cancels
                // the transfer after 2 s without progress.
                webClient.DownloadFileAsync(url, localPath + fileName);
                // start timeout
                tiTimout.Start();
            }
            catch
            {
                if (eUpdateEvent != null)
                    eUpdateEvent(this, STATUS_INFO, message5, null);
            }
        }

        /// <summary>
        /// start Thread for updates
        /// call this at the end of the constructor
        /// </summary>
        public void StartUpdateThread()
        {
            doCheckForUpdates = true;
            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // the flag is cleared.
            updateThread = new Thread(checkforUpdate);
            updateThread.Start();
        }

        /// <summary>
        /// stop Thread for updates
        /// </summary>
        /// <param name="kill"></param>
        public void StopUpdateThread(Boolean kill)
        {
            // Clearing the flag ends the loop within about a second; with kill, the thread is
            // aborted at once.
            doCheckForUpdates = false;
            if (kill && (updateThread != null))
                updateThread.Abort();
        }

        private void checkforUpdate()
        {
            // time for connect
            Thread.Sleep(1000);
            // Waits one second before the first check.
            startSchedulerCheckUpdates();
            while (doCheckForUpdates)
            {
                // wait 240 sec
                for (int i = 0; i <= 240; i++)
                {
                    // The inner loop runs i from 0 to 240, so checks come about 241 s apart, and
                    // the flag is tested every second so a stop takes effect quickly.
                    Thread.Sleep(1000);
                    // stop when required
                    if (!doCheckForUpdates)
                        break;
                }
                // check updates
                if (doCheckForUpdates)
                    startSchedulerCheckUpdates();
            }
        }
    }
}
