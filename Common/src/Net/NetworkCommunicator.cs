using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Common.DTO;
using Newtonsoft.Json;

namespace Common.Net
{
    /// <summary>
    /// Client of the asset, storage and tracking server. Each call returns at once: the request
    /// runs on a background task, at most Settings.MaxConcurrentRequests at a time, and ends in one
    /// Completed event carrying its Result or Exception. Paths are relative to Settings.BaseUri,
    /// which ends with "/": files/{storage}/{name}, objects/{storage}/{id}.json, reports/{type}/,
    /// system/{object}.json, products/{appId}/..., login. Over HTTP objects travel as JSON and the
    /// login token goes with every later request; over FTP a file is BaseUri + its name, and the
    /// user name and password go with every request.
    /// </summary>
    public class NetworkCommunicator : IDisposable
    {
        private static readonly Object oSyncLock = new Object();

        private static NetworkCommunicator oDefaultCommunicator;

        public static NetworkCommunicator DefaultCommunicator
        {
            get { return oDefaultCommunicator; }
        }

        /// <summary>
        /// Creates the communicator once; later calls do nothing until it is disposed.
        /// </summary>
        public static void InitializeDefaultCommunicator(NetworkCommunicationSettings settings)
        {
            lock (oSyncLock)
            {
                if (oDefaultCommunicator == null)
                {
                    oDefaultCommunicator = new NetworkCommunicator(settings);
                }
            }
        }

        public static void DisposeDefaultCommunicator()
        {
            NetworkCommunicator defaultCommunicator = null;
            lock (oSyncLock)
            {
                defaultCommunicator = oDefaultCommunicator;
                oDefaultCommunicator = null;
            }

            if (defaultCommunicator != null)
            {
                defaultCommunicator.Dispose();
            }
        }

        private readonly SemaphoreSlim requestSlots;
        private readonly object completedSync = new object();
        private CancellationTokenSource cancelSource = new CancellationTokenSource();
        private string authToken;

        public NetworkCommunicationSettings Settings { get; private set; }

        /// <summary>
        /// Raised once per request, on a background thread, whether it succeeded, failed or was
        /// cancelled; one call at a time, also when requests run concurrently.
        /// </summary>
        public event EventHandler<NetworkCommunicatorEventArgs> Completed;

        public NetworkCommunicator(NetworkCommunicationSettings settings)
        {
            Settings = settings;
            requestSlots = new SemaphoreSlim(settings.MaxConcurrentRequests);
        }

        private bool IsFtp
        {
            get { return Settings.Protocol == NetworkCommunicationProtocol.FTP; }
        }

        /// <summary>
        /// FTP sends the credentials with every request, so it needs no login.
        /// </summary>
        public bool IsAuthenticated()
        {
            return IsFtp || authToken != null;
        }

        /// <summary>
        /// Logs in with the settings' user name and password. Wrong credentials end in a
        /// WebException whose response is 401.
        /// </summary>
        public void AuthenticateAsync()
        {
            var args = Args(DUDOperation.Upload, RequestType.Login);
            args.UploadParameters.ObjectType = ObjectType.Authorization;
            Send(args, "login", "POST", () => ToJson(new { Settings.UserName, Settings.Password }), null,
                data => authToken = (string)FromJson(data, typeof(string)));
        }

        /// <summary>
        /// Aborts every running and waiting request; each ends in Completed with its exception.
        /// </summary>
        public void CancelAllDownloads()
        {
            Interlocked.Exchange(ref cancelSource, new CancellationTokenSource()).Cancel();
        }

        public void Dispose()
        {
            CancelAllDownloads();
        }

        #region Downloads

        public void DownloadFileResourceAsync(string name, StorageType storageType)
        {
            DownloadLargeFileResourceAsync(name, storageType, null);
        }

        /// <summary>
        /// The manifest is read as an AssetManifest, any other file as a FileResource. An empty
        /// name asks for the newest file of that storage (the current installer).
        /// </summary>
        public void DownloadLargeFileResourceAsync(string name, StorageType storageType, Action<float, byte[]> progress)
        {
            var args = Args(DUDOperation.Download, RequestType.File);
            args.DownloadParameters.AssetName = name;
            args.DownloadParameters.StorageType = storageType;
            args.DownloadParameters.ProgressAction = progress;
            Send(args, FilePath(storageType, name), "GET", null, progress, data => storageType == StorageType.Manifest
                ? new XmlSerializer(typeof(AssetManifest)).Deserialize(new MemoryStream(data))
                : new FileResource { FileType = storageType, FileBytes = data });
        }

        /// <summary>
        /// Notifications come as objects; any other list is the file names of the storage.
        /// </summary>
        public void DownloadSystemListResourceAsync(ListType listType, StorageType storageType)
        {
            var args = Args(DUDOperation.Download, RequestType.List);
            args.DownloadParameters.ListType = listType;
            args.DownloadParameters.StorageType = storageType;
            if (listType == ListType.Notification)
            {
                Send(args, "objects/Notification/", "GET", null, null, data => FromJson(data, typeof(List<Notification>)));
            }
            else Send(args, FolderPath(storageType), "GET", null, null, data => IsFtp
                ? Encoding.UTF8.GetString(data).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList()
                : FromJson(data, typeof(List<string>)));
        }

        /// <summary>
        /// The system objects asked for (AppVersion, DriverVersion) are versions.
        /// </summary>
        public void DownloadSystemObjectResourceAsync(ObjectType objectType)
        {
            var args = Args(DUDOperation.Download, RequestType.System);
            args.DownloadParameters.ObjectType = objectType;
            Send(args, "system/" + objectType + ".json", "GET", null, null, data => FromJson(data, typeof(VersionInfo)));
        }

        public void DownloadNotificationObjectResourceAsync(string appVersion)
        {
            var args = Args(DUDOperation.Download, RequestType.System);
            args.DownloadParameters.ObjectType = ObjectType.Notification;
            args.DownloadParameters.AppVersion = appVersion;
            Send(args, "objects/Notification/" + appVersion + ".json", "GET", null, null, data => FromJson(data, typeof(Notification)));
        }

        public void DownloadProductObjectResourceAsync(ObjectType objectType, int applicationId)
        {
            var args = Args(DUDOperation.Download, RequestType.Object);
            args.DownloadParameters.ObjectType = objectType;
            var type = objectType == ObjectType.Support ? typeof(DeviceSupportInfo)
                : objectType == ObjectType.VoicePrompt ? typeof(VoicePromptInfo) : typeof(VersionInfo);
            Send(args, "products/" + applicationId + "/" + objectType + ".json", "GET", null, null, data => FromJson(data, type));
        }

        /// <summary>
        /// The folder of each preset type's list, by value: a fixed name, as .NET does not promise
        /// which name ToString gives an aliased value (Chat is also CHAT).
        /// </summary>
        private static readonly string[] presetFolders = { "", "Mode/", "Mic/", "Game/", "Chat/", "AUDIO/", "VOICES/" };

        public void DownloadProductListResourceAsync(ListType listType, int applicationId, PresetType presetType)
        {
            var args = Args(DUDOperation.Download, RequestType.List);
            args.DownloadParameters.ListType = listType;
            args.DownloadParameters.PresetType = presetType;
            var type = listType == ListType.Preset ? typeof(List<PresetInfo>) : typeof(List<VoicePromptInfo>);
            Send(args, "products/" + applicationId + "/" + listType + "/" + presetFolders[(int)presetType],
                "GET", null, null, data => FromJson(data, type));
        }

        public void DownloadAppVersionListResourceAsync(string platform)
        {
            var args = Args(DUDOperation.Download, RequestType.List);
            args.DownloadParameters.ListType = ListType.AppVersion;
            args.DownloadParameters.StorageType = StorageType.AppVersion;
            args.DownloadParameters.Platform = platform;
            Send(args, "objects/AppVersion/" + platform + "/", "GET", null, null, data => FromJson(data, typeof(List<VersionInfo>)));
        }

        #endregion

        #region Uploads and deletes

        /// <summary>
        /// An object of no storage (usage tracking, crash) is a report and needs no login; the
        /// result is the id the server stored the object under.
        /// </summary>
        public void UploadObjectAsync(object uploadObject, StorageType storageType = StorageType.Unknown)
        {
            var args = Args(DUDOperation.Upload, RequestType.Object);
            args.UploadParameters.UploadObject = uploadObject;
            args.UploadParameters.StorageType = storageType;
            Send(args, storageType == StorageType.Unknown ? "reports/" + uploadObject.GetType().Name + "/" : "objects/" + storageType + "/",
                "POST", () => ToJson(uploadObject), null, data => FromJson(data, typeof(int)));
        }

        /// <summary>
        /// Stores the local file under its own name; optional arguments go in the query.
        /// </summary>
        public void UploadFileAsync(string localFileName, StorageType storageType, string optionalArgs)
        {
            UploadFile(localFileName, storageType, optionalArgs, null);
        }

        public void UploadLargeFileResourceAsync(string localFileName, StorageType storageType, Action<float, byte[]> progress)
        {
            UploadFile(localFileName, storageType, null, progress);
        }

        private void UploadFile(string localFileName, StorageType storageType, string optionalArgs, Action<float, byte[]> progress)
        {
            var args = Args(DUDOperation.Upload, RequestType.File);
            args.UploadParameters.LocalFileName = localFileName;
            args.UploadParameters.RemoteFileName = Path.GetFileName(localFileName);
            args.UploadParameters.StorageType = storageType;
            args.UploadParameters.OptionalArgs = optionalArgs;
            args.UploadParameters.ProgressAction = progress;
            Send(args, FilePath(storageType, args.UploadParameters.RemoteFileName) + (optionalArgs == null ? "" : "?" + optionalArgs),
                "POST", () => File.ReadAllBytes(localFileName), progress, null);
        }

        public void DeleteFileAsync(string remoteFileName, StorageType storageType)
        {
            var args = Args(DUDOperation.Delete, RequestType.File);
            args.DeleteParameters.RemoteFileName = remoteFileName;
            args.DeleteParameters.StorageType = storageType;
            Send(args, FilePath(storageType, remoteFileName), "DELETE", null, null, null);
        }

        public void DeleteObjectAsync(int id, StorageType storageType)
        {
            var args = Args(DUDOperation.Delete, RequestType.Object);
            args.DeleteParameters.id = id;
            args.DeleteParameters.StorageType = storageType;
            Send(args, "objects/" + storageType + "/" + id + ".json", "DELETE", null, null, null);
        }

        #endregion

        #region Requests

        private static NetworkCommunicatorEventArgs Args(DUDOperation operation, RequestType requestType)
        {
            return new NetworkCommunicatorEventArgs { OperationType = operation, RequestType = requestType };
        }

        private string FolderPath(StorageType storageType)
        {
            return IsFtp ? "" : "files/" + storageType + "/";
        }

        private string FilePath(StorageType storageType, string name)
        {
            return FolderPath(storageType) + (string.IsNullOrEmpty(name) ? "?latest" : name);
        }

        private static byte[] ToJson(object value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
        }

        private static object FromJson(byte[] data, Type type)
        {
            return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(data), type);
        }

        /// <summary>
        /// Queues the request on a background task and raises Completed with the converted
        /// response, or with the exception of any step.
        /// </summary>
        private void Send(NetworkCommunicatorEventArgs args, string path, string method, Func<byte[]> body,
            Action<float, byte[]> progress, Func<byte[], object> result)
        {
            var cancel = cancelSource.Token;
            Task.Run(() =>
            {
                try
                {
                    requestSlots.Wait(cancel);
                    try
                    {
                        var data = Request(args, path, method, body == null ? null : body(), progress, cancel);
                        if (result != null) args.Result = result(data);
                    }
                    finally
                    {
                        requestSlots.Release();
                    }
                }
                catch (Exception ex)
                {
                    args.Exception = ex;
                }
                lock (completedSync) Completed.SafeInvoke(this, args);
            });
        }

        private byte[] Request(NetworkCommunicatorEventArgs args, string path, string method, byte[] body,
            Action<float, byte[]> progress, CancellationToken cancel)
        {
            var request = WebRequest.Create(new Uri(new Uri(Settings.BaseUri), path));
            args.Uri = request.RequestUri;
            request.Method = !IsFtp ? method
                : method == "DELETE" ? WebRequestMethods.Ftp.DeleteFile
                : method == "POST" ? WebRequestMethods.Ftp.UploadFile
                : path == "" ? WebRequestMethods.Ftp.ListDirectory : WebRequestMethods.Ftp.DownloadFile;
            if (IsFtp) request.Credentials = new NetworkCredential(Settings.UserName, Settings.Password);
            else if (authToken != null) request.Headers[HttpRequestHeader.Authorization] = "Bearer " + authToken;

            using (cancel.Register(request.Abort))
            {
                if (body != null)
                {
                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream()) Copy(new MemoryStream(body), stream, body.Length, progress);
                }
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    var data = new MemoryStream();
                    Copy(stream, data, response.ContentLength, body == null ? progress : null);
                    return data.ToArray();
                }
            }
        }

        /// <summary>
        /// Copies in 64 KiB chunks and reports each chunk with the share done so far (0 while the
        /// total is unknown).
        /// </summary>
        private static void Copy(Stream from, Stream to, long total, Action<float, byte[]> progress)
        {
            var buffer = new byte[65536];
            long done = 0;
            int read;
            while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                to.Write(buffer, 0, read);
                done += read;
                if (progress != null) progress(total > 0 ? (float)done / total : 0f, buffer.Take(read).ToArray());
            }
        }

        #endregion
    }
}
